/*
 * Loads a DXF drawing and turns its layers into Unity UI objects, wall rectangles and closed
 * ceiling outlines. Every operation works on the DXFStructure kept by LoadDXF, so that call has to
 * come first. DrawCAD builds one LayerUI per named layer, stores them in UILayers and centres
 * them. GetCeilingDataInLayer and ResetTextInLayersEncoding then read those LayerUI objects.
 * Destroy frees the layers and drops the shared instance, so the next Instance access starts from
 * an empty Manager.
 */
using Loader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace CAD
{
    public class Manager
    {
        private static Manager instance;

        /// <summary>
        /// Created on first access and kept until Destroy sets the field back to null.
        /// </summary>
        public static Manager Instance { get { if (instance == null) { instance = new Manager(); }; return instance; } }

        /// <summary>
        /// Set by LoadDXF. It is null until then, so every member that reads it needs a file loaded
        /// first.
        /// </summary>
        private DXFConvert.DXFStructure dxfStructure;
        private Transform CADUITransfrom;

        /// <summary>
        /// Filled by DrawCAD with one entry per layer that has a non-empty C2, in table order. It
        /// is null before DrawCAD and after Destroy.
        /// </summary>
        public List<LayerUI> UILayers { private set; get; }

        /// <summary>
        /// Each call replaces the previous structure. UI that was already built still shows the old
        /// file.
        /// </summary>
        public void LoadDXF(string path)
        {
            using (DiskFile di = new DiskFile(path, System.Text.Encoding.UTF8)) // Releasing the file when done, also when reading throws
            {
                dxfStructure = new DXFConvert.DXFStructure(di);
                dxfStructure.Load();
            }
        }

        /// <summary>
        /// Builds a fresh list on each read, walking every table's layers and skipping null layers
        /// or layers whose C2 is null or empty. These are the same layers DrawCAD skips.
        /// </summary>
        public List<string> GetLayersName 
        { 
            get
            { 
                List<string> layersName = new List<string>();

                foreach (var table in dxfStructure.TABLES.TABLEList)
                {
                    foreach (var layer in table.LAYERList)
                    {
                        if(layer == null || layer.C2 == string.Empty || layer.C2 == null)
                        {
                            Debug.Log("layer is null");
                            continue;
                        }
                        
                        layersName.Add(layer.C2);
                    }
                }

                return layersName;
            }
        }

        /// <summary>
        /// The MoveAndScale component is added on every call, so calling this twice on one
        /// transform adds a second component. UILayers is rebuilt from scratch each time.
        /// </summary>
        public void DrawCAD(Transform UITransfrom)
        {
            CADUITransfrom = UITransfrom;
            CADUITransfrom.gameObject.AddComponent<MoveAndScale>();

            UILayers = new List<LayerUI>();
            foreach (var table in dxfStructure.TABLES.TABLEList)
            {
                foreach (var layer in table.LAYERList)
                {
                    if (layer == null || layer.C2 == string.Empty || layer.C2 == null)
                    {
                        Debug.Log("layer is null");
                        continue;
                    }

                    LayerUI _layer = new LayerUI();
                    _layer.Set(layer, CADUITransfrom);
                    _layer.Draw(dxfStructure);
                    UILayers.Add(_layer);
                }
            }

            SetLayerToCenter();
        }

        /// <summary>
        /// The layer's lines go to GetWallData. Null is returned when the layer data has no line
        /// list.
        /// </summary>
        public List<SingleWall> GetWallDataInLayer(string layerName)
        {
            List<DXFConvert.LINE> lineList = new List<DXFConvert.LINE>();

            LayerData layerData = new LayerData();
            layerData.Load(layerName, dxfStructure);
            lineList = layerData.LINEList;

            if (lineList == null) { return null; }

            GetWallData gdd = new GetWallData(lineList);

            return gdd.GetData;
        }

        /// <summary>
        /// Each wall becomes one instance of the CAD/Image prefab, centred on the wall's midpoint.
        /// A wall with equal start and end y is horizontal (length by width); any other wall is
        /// drawn as vertical (width by length). For example, start (0,0), end (100,0) and width 10
        /// give position (50,0) and size (100,10).
        /// </summary>
        public void DrawWall(List<SingleWall> walls, Transform UITransfrom)
        {
            CADUITransfrom = UITransfrom;

            GameObject WallRes = Resources.Load("CAD/Image") as GameObject;
            
            foreach (var wall in walls)
            {
                GameObject wallInstance = GameObject.Instantiate(WallRes, CADUITransfrom);
                Vector2 loc = (wall.endPos + wall.startPos) / 2f;
                float dis = Vector2.Distance(wall.startPos, wall.endPos);
                bool type = wall.startPos.y == wall.endPos.y ? true : false;
                wallInstance.GetComponent<RectTransform>().anchoredPosition = loc;
                Vector2 size = type ? new Vector2(dis, wall.width) : new Vector2(wall.width, dis);
                wallInstance.GetComponent<RectTransform>().sizeDelta = size;
            }
        }

        /// <summary>
        /// Parses the file again with the given encoding and hands each named layer to the LayerUI
        /// already built for it. The LayerUI objects are reused, not rebuilt. It does nothing when
        /// DrawCAD has not run.
        /// </summary>
        public void ResetTextInLayersEncoding(string path, Encoding encoding)
        {
            if (UILayers != null)
            {
                DiskFile di = new DiskFile(path, encoding);
                DXFConvert.DXFStructure dxfStructureEncoding = new DXFConvert.DXFStructure(di);
                dxfStructureEncoding.Load();

                foreach (var table in dxfStructureEncoding.TABLES.TABLEList)
                {
                    // j advances only for layers with a non-empty C2, the same filter DrawCAD
                    // used, so it indexes the matching LayerUI. j starts again at zero for each
                    // table.
                    for(int i = 0, j = 0, t = table.LAYERList.Count; i < t; i++, j++)
                    {
                        if (table.LAYERList[i] == null || table.LAYERList[i].C2 == null || table.LAYERList[i].C2 == string.Empty)
                        {
                            j--;
                            continue;
                        }

                        UILayers[j].Set(table.LAYERList[i]);
                    }
                }

                di.Dispose();
            }
        }

        /// <summary>
        /// Only line endpoints count here; arcs do not. The midpoint of their bounding box is
        /// subtracted from every layer's position. For example, x from 0 to 200 and y from 0 to 100
        /// shift each layer by (-100,-50).
        /// </summary>
        private void SetLayerToCenter()
        {
            List<Vector3> center = new List<Vector3>();
            foreach (var layer in UILayers)
            {
                foreach (var line in layer.LineUIList)
                {
                    center.Add(line.startPoint);
                    center.Add(line.endPoint);
                }
            }

            // At most two points means there is at most one line, and no shift is applied.
            if(center.Count <= 2) { return; }

            float minx = center[0].x, miny = center[0].y, maxx = center[0].x, maxy = center[0].y;
            for (int i = 1, t = center.Count; i < t; i++)
            {
                if (minx > center[i].x) { minx = center[i].x; }
                if (miny > center[i].y) { miny = center[i].y; }
                if (maxx < center[i].x) { maxx = center[i].x; }
                if (maxy < center[i].y) { maxy = center[i].y; }
            }

            Vector2 centerPoint = new Vector2((minx + maxx) / 2f, (miny + maxy) / 2f);

            foreach (var layer in UILayers)
            {
                layer.obj.GetComponent<RectTransform>().anchoredPosition -= centerPoint;
            }
        }

        /// <summary>
        /// Returns null when the layer has no lines and no arcs. The layer's own lists are copied
        /// first, so the RemoveAt and Remove calls below never change the LayerUI.
        /// </summary>
        public Vector3[] GetCeilingDataInLayer(LayerUI layer)
        {
            if(layer.LineUIList.Count == 0 && layer.ArcUIList.Count == 0) { return null; }

            List<Vector3> data = new List<Vector3>();
            List<LineUI> lines = new List<LineUI>();
            List<ArcUI> arcs = new List<ArcUI>();
            for (int i = 0, j = layer.LineUIList.Count; i < j; i++)
            {
                lines.Add(layer.LineUIList[i]);
            }
            for (int i = 0, j = layer.ArcUIList.Count; i < j; i++)
            {
                arcs.Add(layer.ArcUIList[i]);
            }

            

            // Seeds the outline with the first line, or with the first arc's points when the layer
            // has no lines; the chain grows from its end point.
            if (lines.Count != 0)
            {
                data.Add(lines[0].startPoint);
                data.Add(lines[0].endPoint);
                lines.RemoveAt(0);
            }
            else
            {
                data.AddRange(arcs[0].points);
                arcs.RemoveAt(0);
            }
            int err = 10; //误差像素

            bool flag = false; //线循环标志
            // Each pass appends at most one line or one arc whose nearer end lies within err of
            // the current outline end. A line matched at its end point is added reversed. The
            // chain ends when lines and arcs are all used or a pass joins nothing.
            while (lines.Count != 0 || arcs.Count != 0)
            {
                flag = false;
                foreach (var l in lines)
                {
                    if(Vector3.Distance(data[data.Count - 1], l.startPoint) < err)
                    {
                        data.Add(l.endPoint);
                        flag = true;
                        lines.Remove(l);
                        break;
                    }
                    else if(Vector3.Distance(data[data.Count - 1], l.endPoint) < err)
                    {
                        data.Add(l.startPoint);
                        flag = true;
                        lines.Remove(l);
                        break;
                    }
                    else { continue; }
                }

                // Arcs are tried only when no line joined the outline in this pass, or when no
                // lines are left.
                if(flag == false || lines.Count == 0)
                {
                    foreach (var arc in arcs)
                    {
                        int t = arc.points.Count;

                        if(Vector3.Distance(data[data.Count - 1], arc.points[0]) < err)
                        {
                            for (int i = 0; i < t; i++)
                            {
                                data.Add(arc.points[i]);
                            }
                            flag = true;
                            arcs.Remove(arc);
                            break;
                        }
                        else if(Vector3.Distance(data[data.Count - 1], arc.points[t - 1]) < err)
                        {
                            for (int i = t - 1; i >= 0; i--)
                            {
                                data.Add(arc.points[i]);
                            }
                            flag = true;
                            arcs.Remove(arc);
                            break;
                        }
                        else { continue; }
                    }
                }

                if(flag == false) { break; }
            }

            // Fewer than three points cannot form an outline, so null is returned.
            if(data.Count < 3)
            {
                Debug.Log("线段点数过少，无法生吊顶，数据生成失败");
                return null;
            }

            // The outline counts as closed only if its first and last points lie within err of
            // each other.
            if (Vector3.Distance(data[0], data[data.Count - 1]) < err)
            {
                Debug.Log("线段闭合，数据转换成功");
                // Drops the following point whenever it lies within err of the current one,
                // shrinking j to match. Because of the modulo the last point is compared with the
                // first, which removes the repeated closing point.
                for (int i = 0, j = data.Count; i < j; i++)
                {
                    if(Vector3.Distance(data[i], data[(i + 1) % j]) < err)
                    {
                        data.Remove(data[(i + 1) % j]);
                        j--;
                    }
                }

                Vector3[] _data = data.ToArray();
                _data = SortCeilingData(_data);
                _data = ScaleCeilingDataToSuitable(_data);

                return _data;
            }
            else
            {
                Debug.Log("线段非闭合，数据转换失败");
            }            

            return null;
        }

        /// <summary>
        /// Finds the smallest x and the first point with the largest y. The array is rotated to
        /// start at that point and shifted by (minx, maxy), so x ends up at zero or above and y at
        /// zero or below. For example, (0,0),(10,0),(10,5),(0,5) becomes
        /// (10,0),(0,0),(0,-5),(10,-5).
        /// </summary>
        private Vector3[] SortCeilingData(Vector3[] data)
        {
            int miny_x = 0;
            float minx = data[miny_x].x, maxy = data[miny_x].y;
            int len = data.Length;
            for (int i = 0; i < len; i++)
            {
                if (minx > data[i].x) { minx = data[i].x; }
                if (maxy < data[i].y) { miny_x = i; maxy = data[i].y; }
            }

            Vector3[] d = new Vector3[len];
            for (int i = 0; i < len; i++)
            {
                d[i] = data[(miny_x + i) % len];
                d[i] -= new Vector3(minx, maxy, 0);
            }
            return d;
        }

        /// <summary>
        /// Scales the points about data[0] so that the larger side of the bounding box becomes 1000
        /// units. For example, a box 500 wide and 200 high gives f = 0.5, which doubles every
        /// offset and makes the width 1000. The input array is changed in place and returned.
        /// </summary>
        private Vector3[] ScaleCeilingDataToSuitable(Vector3[] data)
        {
            float scale = 0f;
            
            float minx = data[0].x;
            float maxx = data[0].x;
            float miny = data[0].y;
            float maxy = data[0].y;
            for (int i = 1, j = data.Length; i < j; i++)
            {
                if(minx > data[i].x) { minx = data[i].x; }
                if(maxx < data[i].x) { maxx = data[i].x; }
                if(miny > data[i].y) { miny = data[i].y; }
                if(maxy < data[i].y) { maxy = data[i].y; }
            }

            if (Mathf.Abs(minx - maxx) > Mathf.Abs(miny - maxy))
            {
                scale = Mathf.Abs(minx - maxx);
            }
            else
            {
                scale = Mathf.Abs(miny - maxy);
            }

            float f = scale / 1000f;

            // Index (i+1)%j reaches 0 on the last pass. There the offset is zero, so data[0] stays
            // fixed while serving as the anchor for all the other points.
            for (int i = 0, j = data.Length; i < j; i++)
            {
                Vector3 v = data[(i + 1) % j] - data[0];

                data[(i + 1) % j] = v / f + data[0];
            }

            return data;
        }

        /// <summary>
        /// After this call the Manager is detached from Instance, and a new Instance has no DXF
        /// loaded.
        /// </summary>
        public void Destroy()
        {
            if(UILayers != null)
            {
                for (int i = 0, t = UILayers.Count; i < t; i++)
                {
                    UILayers[i].Destroy();
                }
                UILayers.Clear();
                UILayers = null;
            }

            instance = null;
        }
    }
}
