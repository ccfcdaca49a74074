/*
 * Computes where the 3D cameras start and serves the mini view's decorate buttons. Calcule frames
 * the plan's walls, and for the roaming camera it asks GetRoomCenter for a free spot in the room.
 * GetRoomCenter turns qualifying goods into floor rectangles and lets GetPositionR pick a cell of
 * Rectangle.Spilt clear of them, retrying with larger split counts. The instance side keeps one
 * copied plan and room for a single paste, and routes the one-key, rotate and clear actions
 * through the decorate controller, EventDispatcher and a confirm box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 迷你图model
/// </summary>
public partial class MiniModel
{
    /// <summary>
    /// 离地面的高度
    /// </summary>
    public static float navCameraOffset = 1f;

    /// <summary>
    /// positionR holds the last cell that GetPositionR returned, and debugboundG holds the last
    /// non-empty candidate list.
    /// </summary>
    public static Rectangle positionR;
    public static Rectangle[] debugboundG;

    public static Vector2 GetRoomCenter(string roomId)
    {
        Transform room = null;
        Transform rooms = GlobalValue.JZ.Find("Rooms");

        if (rooms)
        {
            room = rooms.Find(roomId);
        }
        // A missing Rooms node or room object yields GlobalValue.initVec2, which Calcule treats as
        // no spot found.
        if (!room)
        {
            Debug.Log("error");
            return GlobalValue.initVec2;
        }

        List<Renderer> list = new List<Renderer>();
        //堆放物
        List<Goods> decorates = HousePlanHelper.DecorateList(roomId);
        foreach (var item in decorates)
        {
            // Only goods meeting all three tests become obstacles. A room with none returns
            // initVec2 at once, and Calcule then falls back to the room middle.
            if (item.Layer == 10 && item.ResType == 11 && item.Size.Z > 1)
            {
                Transform trans = room.Find(item.Id);
                if (trans == null) continue;
                list.Add(trans.GetComponent<Renderer>());
            }
        }
        Renderer[] renderes = list.ToArray();

        if (renderes == null || renderes.Length == 0) return GlobalValue.initVec2;

        List<Rectangle> rectangle = new List<Rectangle>();
        for (int i = 0; i < renderes.Length; i++)
        {
            if (renderes[i] == null) continue;
            Bounds b = renderes[i].bounds;
            // Each obstacle is its renderer's world bounds flattened onto the floor: full width
            // along x, full depth along z, centred at (center.x, center.z).
            Rectangle rectangle2 = new Rectangle(b.extents.x * 2, b.extents.z * 2, new Vector2(b.center.x, b.center.z));
            rectangle.Add(rectangle2);
        }
        Lanvafen.MelvoVio.Models.Room hmroom = HousePlanHelper.Plan.Rooms.Find(m => m.Id == roomId);
        Rectangle src = new Rectangle(hmroom.Size.X, hmroom.Size.Y, hmroom.MidVert);
        var vec2s = Singleton<RoomManager>.Instance.GetRoomInner(hmroom).ToArray();
        float bgSize = hmroom.Size.X < hmroom.Size.Y ? hmroom.Size.X : hmroom.Size.Y;
        for (int i = 0; i < 3; i++)
        {
            // Up to three tries are made with a growing split count, truncated to int. For
            // example, bgSize 5 gives 5, then 6 (5/0.8 = 6.25), then 8 (5/0.6 ≈ 8.33). If all
            // three tries fail, positionR keeps the initVec2 centre.
            positionR = GetPositionR(vec2s, rectangle, src, (int)(bgSize / (1 - 0.2f * i)));
            if (positionR.center != GlobalValue.initVec2) break;
        }

        return positionR.center;
    }

    private static Vector3 GetEmptyLayoutSize()
    {
        Transform rooms = GlobalValue.JZ.Find("Rooms");
        Vector3 emptyLayout = Vector3.zero; if (rooms)
        {
            emptyLayout = CombineMeshes.GetBounds(rooms.gameObject).size;
        }
        // A zero size, from no Rooms node or from empty bounds, falls back to 4 by 3 with the
        // plan's floor height.
        if (emptyLayout == Vector3.zero)
        {
            return new Vector3(4, 3, HousePlanHelper.FloorHeight);
        }
        return emptyLayout;
    }

    /// <summary>
    /// Works out where the cameras start on the current plan. layoutCenter and layoutSize frame
    /// the plan's walls by their end points (width, depth, floor height), which exist before the
    /// 3D house is built: going to 3D fits the cameras first and builds the house 0.6 s later. A
    /// plan without walls keeps the centre at the origin and the size GetEmptyLayoutSize gives.
    /// The roaming camera stands at wanderCenter, a free spot of the selected room (the first
    /// room when none is selected) at navCameraOffset height, and faces roomCenter, the middle of
    /// that room. Plan points (x, y) become world (x, 0, y).
    /// </summary>
    public static void Calcule(ref Vector3 layoutCenter, ref Vector3 wanderCenter, ref Vector3 roomCenter, ref Vector3 layoutSize)
    {
        layoutCenter = Vector3.zero;
        if (HousePlanHelper.Plan == null || HousePlanHelper.Plan.Walls.Count == 0)
        {
            layoutSize = GetEmptyLayoutSize();
        }
        else
        {
            // The corners are seeded at the float extremes so the first wall end sets both. For
            // example, ends (0,0), (6,0), (6,4) and (0,4) give centre (3, 0, 2) and size (6, 4,
            // floor height).
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Wall wall in HousePlanHelper.Plan.Walls)
            {
                foreach (Vector2 end in new[] { HousePlanHelper.Plan.GetVertexData(wall.StartId), HousePlanHelper.Plan.GetVertexData(wall.EndId) })
                {
                    min = Vector2.Min(min, end);
                    max = Vector2.Max(max, end);
                }
            }
            layoutCenter = new Vector3((min.x + max.x) / 2, 0, (min.y + max.y) / 2);
            layoutSize = new Vector3(max.x - min.x, max.y - min.y, HousePlanHelper.FloorHeight);
        }

        Vector2 middle = new Vector2(layoutCenter.x, layoutCenter.z);
        Vector2 stand = middle;
        List<Lanvafen.MelvoVio.Models.Room> planRooms = HousePlanHelper.Plan == null ? null : HousePlanHelper.Plan.Rooms;
        if (planRooms != null && planRooms.Count > 0)
        {
            // Falls back to the first room when the selected id is empty or names no room of this
            // plan.
            Lanvafen.MelvoVio.Models.Room room = planRooms.Find(m => m.Id == DecorateMenuModel.curSelectRoomId) ?? planRooms[0];
            Vector2[] outline = Singleton<RoomManager>.Instance.GetRoomInner(room).ToArray();
            if (outline.Length > 0)
            {
                middle = MyMathf.CalMidVert(outline);
            }
            stand = GetRoomCenter(room.Id);
            if (stand == GlobalValue.initVec2)
            {
                // With no free spot the camera stands at the room middle, which triggers the +z
                // facing below.
                stand = middle;
            }
        }
        wanderCenter = new Vector3(stand.x, navCameraOffset, stand.y);
        // Standing on the middle itself would leave no direction to face, so the camera then
        // looks along +z.
        roomCenter = stand == middle ? new Vector3(middle.x, navCameraOffset, middle.y + 1f) : new Vector3(middle.x, navCameraOffset, middle.y);
    }

    private static Rectangle GetPositionR(Vector2[] polygon, List<Rectangle> rectangle, Rectangle src, int spiltNum)
    {
        Rectangle rec = new Rectangle(0, 0, GlobalValue.initVec2);
        Rectangle[] srcs = Rectangle.Spilt(src, spiltNum);


        List<Rectangle> recs = new List<Rectangle>();
        for (int i = 0; i < srcs.Length; i++)
        {
            // A cell qualifies when its centre is inside the room's inner outline and it overlaps
            // no obstacle rectangle; j only flags a hit.
            if (!MyMathf.PointInPolygon(srcs[i].center, polygon))
            {
                continue;
            }
            int j = 0;
            for (int k = 0; k < rectangle.Count; k++)
            {
                if (srcs[i].intersection(rectangle[k]))
                {
                    j++;
                    break;
                }
            }
            if (j == 0)
                recs.Add(srcs[i]);
        }

        if (recs.Count > 0)
        {
            debugboundG = recs.ToArray();
            int index = 0;
            int count = 0;
            for (int i = 0; i < recs.Count; i++)
            {
                Rectangle r = recs[i];
                Vector2[] bound = new Vector2[4];
                // Probes the four points offset by the cell's full width and height from its
                // centre, and counts those that are another candidate's centre (Vector2 == allows
                // Unity's small tolerance).
                bound[0] = new Vector2(r.center.x - r.width, r.center.y + r.height);//TopLeft
                bound[1] = new Vector2(r.center.x + r.width, r.center.y + r.height);//TopRight
                bound[2] = new Vector2(r.center.x - r.width, r.center.y - r.height);//BottomLeft
                bound[3] = new Vector2(r.center.x + r.width, r.center.y - r.height);//BottomRight
                int tmpCnt = 0;
                for (int j = 0; j < bound.Length; j++)
                {
                    var temp = recs.Find(mm => mm.center == bound[j]);
                    if (temp != null)
                    {
                        tmpCnt++;
                    }
                }
                // Strict < keeps the first candidate on ties, so counts 1, 3, 3 pick the second.
                // When all counts are 0, index stays 0 and the first candidate wins; a count of 4
                // ends the scan early.
                if (count < tmpCnt)
                {
                    count = tmpCnt;
                    index = i;
                }
                //最优解
                if (count == 4)
                {
                    break;
                }
            }
            rec = recs[index];
        }
        return rec;
    }

    public void OpenFilterDialog()
    {
        UIManager.Instance.ShowUI(UIType.FilterView);
    }

    private Lanvafen.MelvoVio.Models.HousePlan targetPlan;
    private string targetRoomId;

    private Lanvafen.MelvoVio.Models.HousePlan copyPlan;
    private string copyRoomId;

    public void PasteDecorate()
    {
        if (copyPlan == null)
        {
            // Nothing copied, or already pasted: pasting reports Empty_CopyDecorate with code -1.
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_CopyDecorate);
            return;
        }
        QuickDecorateData.PasteDecorate(copyPlan, copyRoomId);
        // Both buffers are cleared after a paste, so each copy can be pasted once.
        targetPlan = copyPlan = null;
        targetRoomId = copyRoomId = String.Empty;
    }

    public void CopyDecorate()
    {
        copyPlan = HousePlanHelper.Plan;
        copyRoomId = DecorateMenuModel.curSelectRoomId;
    }

    public void OneKeyDecorate()
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(YieldOneKeyDecorate());
    }
    private IEnumerator YieldOneKeyDecorate()
    {
        // With the goods panel open, it is destroyed and menu 0 opens 0.3 s later. Otherwise the
        // coroutine opens menu 0 before StartCoroutine returns.
        if (UIManager.Instance.LoadedUI(UIType.DecorateGoodsView))
        {
            UIManager.Instance.DestroyUI(UIType.DecorateGoodsView);
            yield return new WaitForSeconds(0.3f);

        }
        (UIManager.Instance.GetController(UIType.DecorateView) as DecorateController)
            .GetDecorateMenu(0);
    }

    public void RotateDecorate()
    {
        EventDispatcher.TriggerEvent(MyEventType.RotateDecorate);
    }

    public void ClearDecorate()
    {
        string content = null;
        if (string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
            content = MessageInfoStr.Clear_All_Renovation;
        else
            content = MessageInfoStr.Clear_Select_Renovation;
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, content,
            MessageInfoStr.Clear, null, MessageInfoStr.Cancel, delegate
            {
                // The room id is read when this callback runs, not when the box opens. A selection
                // change in between therefore clears the newly selected room.
                EventDispatcher.TriggerEvent<string>(MyEventType.ClearDecorate, DecorateMenuModel.curSelectRoomId);
            }, null, null);

    }

}
