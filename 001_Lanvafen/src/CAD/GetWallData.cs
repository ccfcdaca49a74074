/*
 * Finds walls as pairs of neighbouring near-axis-aligned DXF lines. The constructor sorts lines
 * into two lists by whether their C10/C11 or C20/C21 values differ by under 5, and a line can land
 * in both. It records the gaps between consecutive lines of each list in the sorted wallWidth
 * table. CreatWalls then turns each consecutive pair whose gap is close to a recorded width into a
 * SingleWall lying midway between them. Lines are paired in input order; nothing sorts them by
 * position. With fewer than two lines in either list the constructor returns early and GetData
 * stays null.
 */
using DXFConvert;
using System.Collections.Generic;
using UnityEngine;

namespace CAD
{
    /// <summary>
    /// 获取墙体信息
    /// </summary>
    public class GetWallData
    {
        /// <summary>
        /// 用于存储墙体数组
        /// </summary>
        private List<SingleWall> walls;
        /// <summary>
        /// 垂直扫描时的误差最大值（考虑两端线垂直于墙体垂直方向）
        /// </summary>
        private int verticalErrorMaxLimit = 5;
        /// <summary>
        /// 两条直线间距离的最小值（小于该值不计入墙宽）
        /// </summary>
        private int wallWidthMinLimit = 30;
        /// <summary>
        /// 墙宽归类时的误差最大值
        /// </summary>
        private int wallWidthMaxErrorLimit = 5;
        /// <summary>
        /// 墙宽数组
        /// </summary>
        private float[,] wallWidth = new float[10, 2];

        /// <summary>
        /// 初始化墙体信息
        /// </summary>
        /// <param name="LINEList"></param>
        public GetWallData(List<LINE> LINEList)
        {
            // 直线两端坐标差小于误差值则视为水平或垂直线（跳过斜线）
            List<LINE> levelLINEList = new List<LINE>();
            List<LINE> vectLINEList = new List<LINE>();
            foreach (var line in LINEList)
            {
                // Lines kept here are later paired by their C10 gap and run along C20/C21; the
                // second list swaps these roles.
                if (System.Math.Abs(line.C10 - line.C11) < verticalErrorMaxLimit)
                {
                    levelLINEList.Add(line);
                }
                if (System.Math.Abs(line.C20 - line.C21) < verticalErrorMaxLimit)
                {
                    vectLINEList.Add(line);
                }
            }
            // Returning here leaves walls null, so GetData returns null rather than an empty list.
            if (levelLINEList.Count < 2 || vectLINEList.Count < 2)
            {
                return;// 墙体直线数量少于两条（除头尾则无公差）则不视为有效墙
            }

            // 公差数据取得
            for (int i = 0, length = levelLINEList.Count; i < length - 1; i++)
            {
                // Only consecutive entries are compared. For example, lines at C10 = 0, 240 and
                // 480 give gaps of 240 and 240, stored as one width of 240 with a count of 2.
                float distance = (float)Mathf.Abs((float)(levelLINEList[i].C10 - levelLINEList[i + 1].C10));
                if (distance < wallWidthMinLimit)
                {
                    continue;// 过滤掉公差小于墙宽最小限制的取值
                }
                SetWallWidthValue(distance);
            }
            for (int i = 0, length = vectLINEList.Count; i < length - 1; i++)
            {
                float distance = (float)Mathf.Abs((float)(vectLINEList[i].C20 - vectLINEList[i + 1].C20));
                if (distance < wallWidthMinLimit)
                {
                    continue;
                }
                SetWallWidthValue(distance);
            }

            // 墙体数据处理
            walls = new List<SingleWall>();
            // Widths are recorded from both lists before any pairing, so a pair in either list may
            // match a width found in the other.
            CreatWalls(levelLINEList, false);
            CreatWalls(vectLINEList, true);
        }
        /// <summary>
        /// 墙宽数据
        /// </summary>
        public float[,] GetWallWidth
        {
            // Returns the table itself, so a caller that writes to it changes what this instance
            // holds.
            get { return wallWidth; }
        }
        /// <summary>
        /// 墙体数据
        /// </summary>
        public List<SingleWall> GetData
        {
            get { return walls; }
        }
        /// <summary>
        /// 墙体数据处理
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="isLevel"></param>
        private void CreatWalls(List<LINE> lines, bool isLevel)
        {
            // 取得相邻线的同一方向取其CI坐标后的距离值为墙的距离(水平边界线，垂直边界线)
            float distance;
            float pos0, pos1, pos2, pos3;
            for (int i = 0, length = lines.Count; i < length - 1; i++)
            {
                // 获得两条相邻边界线的距离
                if (isLevel)
                {
                    // The distance is measured across C20 and the pairing below compares positions
                    // along C10/C11; the else branch swaps the two roles.
                    distance = (float)Mathf.Abs((float)(lines[i].C20 - lines[i + 1].C20));
                    pos0 = (float)lines[i].C10;
                    pos1 = (float)lines[i + 1].C10;
                    pos2 = (float)lines[i + 1].C11;
                }
                else
                {
                    distance = (float)Mathf.Abs((float)(lines[i].C10 - lines[i + 1].C10));
                    pos0 = (float)lines[i].C20;
                    pos1 = (float)lines[i + 1].C20;
                    pos2 = (float)lines[i + 1].C21;
                }
                // 是否在墙宽数据中找到该距离
                bool findWallWidth = false;
                // A pair becomes a wall only if its gap is within 5 of some recorded width; for
                // example, a gap of 243 matches a stored 240.
                for (int j = 0, length1 = wallWidth.GetLength(0); j < length1; j++)
                {
                    // 在墙宽数据记录中
                    if (Mathf.Abs(wallWidth[j, 0] - distance) < wallWidthMaxErrorLimit)
                    {
                        findWallWidth = true;
                        break;
                    }
                }
                if (findWallWidth)
                {
                    SingleWall wall = new SingleWall();
                    // The width is the raw gap of this pair, not the matched table value.
                    wall.width = distance;
                    // If the start of line i is nearer the start of line i+1, the lines run the
                    // same way and starts are paired. If it is nearer the end, start pairs with
                    // end. When both distances are equal, no wall is added.
                    if (Mathf.Abs(pos0 - pos1) < Mathf.Abs(pos0 - pos2))
                    {
                        // 以下方向为主
                        float pos3_1, pos3_2;
                        if (isLevel)
                        {
                            // 增加将数据向左或向下偏移方向
                            bool isPositiveDirection = lines[i].C10 < lines[i].C11 ? true : false;
                            if (isPositiveDirection)
                            {
                                // 向上或向右偏移
                                pos3_1 = lines[i].C10 <= lines[i + 1].C10 ? (float)lines[i].C10 : (float)lines[i + 1].C10;
                                pos3_2 = lines[i].C11 >= lines[i + 1].C11 ? (float)lines[i].C11 : (float)lines[i + 1].C11;
                            }
                            else
                            {
                                pos3_1 = lines[i].C10 >= lines[i + 1].C10 ? (float)lines[i].C10 : (float)lines[i + 1].C10;
                                pos3_2 = lines[i].C11 <= lines[i + 1].C11 ? (float)lines[i].C11 : (float)lines[i + 1].C11;
                            }
                            pos3 = (float)((lines[i].C20 + lines[i + 1].C20) / 2);
                            distance = Mathf.Abs(pos3 - pos3_2);
                        }
                        else
                        {
                            pos3_1 = pos3_2 = (float)((lines[i].C10 + lines[i + 1].C10) / 2);
                        }
                        // 线在数据偏移值1/2宽处
                        wall.startPos = new Vector2((float)lines[i].C10, (float)lines[i].C20) + new Vector2((float)lines[i + 1].C10, (float)lines[i + 1].C20);
                        wall.endPos = new Vector2((float)lines[i].C11, (float)lines[i].C21) + new Vector2((float)lines[i + 1].C11, (float)lines[i + 1].C21);
                        wall.startPos /= 2;// 线在数据偏移值1/2宽处
                        wall.endPos /= 2;// 线在数据偏移值1/2宽处
                    }
                    else if (Mathf.Abs(pos0 - pos1) > Mathf.Abs(pos0 - pos2))
                    {
                        // 以上方向为主
                        wall.startPos = new Vector2((float)lines[i].C10, (float)lines[i].C20) + new Vector2((float)lines[i + 1].C11, (float)lines[i + 1].C21);
                        wall.endPos = new Vector2((float)lines[i].C11, (float)lines[i].C21) + new Vector2((float)lines[i + 1].C10, (float)lines[i + 1].C20);
                        wall.startPos /= 2;// 线在数据偏移值1/2宽处
                        wall.endPos /= 2;// 线在数据偏移值1/2宽处
                    }
                    else
                    {
                        continue;
                    }
                    walls.Add(wall);
                }
            }
        }
        /// <summary>
        /// 设置墙宽的值
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="index"></param>
        private void SetWallWidthValue(float distance, int index = 0)
        {
            // Keeps up to 10 rows sorted ascending by width in column 0, with column 1 counting
            // exact repeats, and walks down the rows by recursing on index. A zero width marks an
            // empty row, so the first empty row reached takes the new value.
            if (index < wallWidth.GetLength(0) - 1)
            {
                if (wallWidth[index, 0] == 0 || distance < wallWidth[index, 0])
                {
                    // Inserting shifts every later row down by one and drops whatever sat in the
                    // last row. For example, rows 40 and 60 plus a new 50 become 40, 50, 60.
                    for (int k = wallWidth.GetLength(0) - 1; k > index; k--)
                    {
                        wallWidth[k, 0] = wallWidth[k - 1, 0];
                        wallWidth[k, 1] = wallWidth[k - 1, 1];
                    }
                    wallWidth[index, 0] = distance;
                    wallWidth[index, 1] = 1;
                }
                else if (distance == wallWidth[index, 0])
                {
                    // Only an exactly equal width is counted here; a value that differs by a
                    // fraction gets its own row.
                    wallWidth[index, 1] += 1;
                }
                else
                {
                    index++;
                    SetWallWidthValue(distance, index);
                }
            }
            else if (index == wallWidth.GetLength(0) - 1)
            {
                // In the last row a new width can only fill the row when it is empty or replace a
                // larger value. A width larger than all ten stored values is discarded.
                if (wallWidth[index, 0] == 0 || distance < wallWidth[index, 0])
                {
                    wallWidth[index, 0] = distance;
                    wallWidth[index, 1] = 1;
                }
                else if (distance == wallWidth[index, 0])
                {
                    wallWidth[index, 1] += 1;
                }
            }
        }
    }
}
