/*
 * Static helpers used across the app: access to the current plan and its decorate manager through
 * PlansManager, bounding-box, polygon and UV math on point arrays, string and timestamp
 * conversions, material setup, recursive child searches, and coroutine wrappers that run on
 * General.Instance. Most methods work only on their arguments. The exceptions read
 * PlansManager.Instance, Camera.main or the static totaltime, which InvokeTimer writes before
 * Timer reads it on every frame. The UV helpers chain together: RecountUV reads or projects
 * vertices, GetMinMaxXY finds their extent, and each coordinate is then scaled into 0..1 across
 * that extent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using WELDAREX.Extand;

public class Common
{
    /// <summary>
    /// The constructor reassigns this field, so whichever Common was constructed last becomes
    /// Instance.
    /// </summary>
    public static Common Instance = new Common();

    /// <summary>
    /// Duration in seconds shared by every running Timer; InvokeTimer overwrites it, and each Timer
    /// rereads it every frame.
    /// </summary>
    public static float totaltime=0.1f;

    public Common()
    {
        Instance = this;
    }

    #region base
    public static HomePlan CurPlan{
        get{ return PlansManager.Instance.curplan;}
        set{ PlansManager.Instance.curplan = value; }
    }

    /// <summary>
    /// 当前使用的房屋模型脚本
    /// </summary>
    public static DecorateManager DM
    {
        // Returns null when no plan is selected, so callers must check before use.
        get
        {
            if (PlansManager.Instance.curplan == null)
                return null;
            return PlansManager.Instance.curplan.decoratemanager;
        }
    }

    public static GameObject CurHouseobj
    {
        // Goes through DM without a null check, so it throws NullReferenceException when no plan
        // is selected.
        get { return DM.housetype.HouseObj; }
    }

    #endregion 

    /// <summary>
    /// v2坐标转v3
    /// </summary>
    /// <param name="v2"></param>
    /// <returns></returns>
    public static Vector3 TransformUVTo3D(Vector2 v2,Transform trans)
    {
        // Divides by WALL.SideLength and shifts by -0.5, so the range 0..SideLength maps to
        // -0.5..0.5 in local space; for example, (SideLength/2, 0) becomes local (0, -0.5, 0)
        // before TransformPoint moves it into world space.
        Vector3 v = new Vector3(v2.x / WALL.SideLength-0.5f, v2.y / WALL.SideLength-0.5f, 0);
        return trans.TransformPoint(v);
    }

    /// <summary>
    /// 获取中心点
    /// </summary>
    /// <param name="vecters"></param>
    /// <returns></returns>
    public static Vector3 GetCenter(Vector3[] vecters)
    {
        // Only x and z are tracked; y stays 0, so the result is the XZ center of the bounding
        // rectangle at height 0. The ±10000 starting values hold only for coordinates inside that
        // range, and an empty array returns the origin.
        Vector3 max = new Vector3(-10000, 0, -10000);
        Vector3 min = new Vector3(10000, 0, 10000);
        foreach (var item in vecters)
        {
            if (min.x > item.x)
                min.x = item.x;
            if (min.z > item.z)
                min.z = item.z;
            if (max.x < item.x)
                max.x = item.x;
            if (max.z < item.z)
                max.z = item.z;
        }
        var center = (max + min) / 2;
        return center;
    }

    /// <summary>
    /// The same box center as GetCenter, but y is included as well.
    /// </summary>
    public static Vector3 GetCenter1(Vector3[] vecters)
    {
        var max = new Vector3(-10000, -10000, -10000);
        var min = new Vector3(10000, 100000, 10000);
        foreach (var item in vecters)
        {
            if (min.x > item.x)
                min.x = item.x;
            if (min.y > item.y)
                min.y = item.y;
            if (min.z > item.z)
                min.z = item.z;
            if (max.x < item.x)
                max.x = item.x;
            if (max.y < item.y)
                max.y = item.y;
            if (max.z < item.z)
                max.z = item.z;
        }
        var center = (max + min) / 2;
        return center;
    }
    /// <summary>
    /// 获取物体中心,供辅助线
    /// </summary>
    /// <param name="itemgameobj"></param>
    /// <returns></returns>
    public static Vector3 GetObjCenter(GameObject itemgameobj)
    {
        List<Vector3> vecs = new List<Vector3>();
        // Includes the object itself as well as its descendants, so a collider on the root is
        // counted too.
        List<Transform> look = itemgameobj.FindAllChildren();
        look.Add(itemgameobj.transform);
        foreach (var item in look)
        {
            if (item.GetComponent<Collider>())
            {
                var boundsize = item.GetComponent<Collider>().bounds.size;
                var boundcenter = item.GetComponent<Collider>().bounds.center;
                // Adds the min and max corners of each world-space collider bounds, so the min/max
                // pass below covers the union of all boxes.
                var v1 = boundsize * -0.5f + boundcenter;
                var v2 = boundsize * 0.5f + boundcenter;
                vecs.Add(v1);
                vecs.Add(v2);
            }
        }
        Bound bound = new Bound();
        // GetCenter drops y, so boundpos.y is 0 here; only x and z come from the boxes.
        bound.boundpos = GetCenter(vecs.ToArray());
        bound.boundsize = GetSize1(vecs.ToArray());


        // Swaps y and z, so boundsize.z now holds the vertical extent used below.
        bound.boundsize = new Vector3(bound.boundsize.x, bound.boundsize.z, bound.boundsize.y); ;

        // Result is the XZ center at half the total height; for example, colliders spanning y 0..2
        // and x,z -1..1 give (0, 1, 0).
        return bound.boundpos + new Vector3(0, bound.boundsize.z * 0.5f, 0);

    }
    /// <summary>
    /// 获取大小
    /// </summary>
    /// <param name="vecters"></param>
    /// <returns></returns>
    public static Vector3 GetSize(Vector3[] vecters)
    {
        // Same scan as GetCenter but returns the XZ extent with y = 0; an empty array gives
        // (-20000, 0, -20000).
        Vector3 max = new Vector3(-10000, 0, -10000);
        Vector3 min = new Vector3(10000, 0, 10000);
        foreach (var item in vecters)
        {
            if (min.x > item.x)
                min.x = item.x;
            if (min.z > item.z)
                min.z = item.z;
            if (max.x < item.x)
                max.x = item.x;
            if (max.z < item.z)
                max.z = item.z;
        }
        var size = max - min;
        return size;
    }

    public static Vector3 GetSize1(Vector3[] vecters)
    {
        Vector3 max = new Vector3(-10000, -10000, -10000);
        Vector3 min = new Vector3(10000, 10000, 10000);
        foreach (var item in vecters)
        {
            if (min.x > item.x)
                min.x = item.x;
            if (min.y > item.y)
                min.y = item.y;
            if (min.z > item.z)
                min.z = item.z;
            if (max.x < item.x)
                max.x = item.x;
            if (max.y < item.y)
                max.y = item.y;
            if (max.z < item.z)
                max.z = item.z;
        }
        var size = max - min;
        return size;
    }

    /// <summary>
    /// 获得face的法向量
    /// </summary>
    /// <param name="faceobj"></param>
    /// <returns></returns>
    public static Vector3 GeMeshNormal(GameObject faceobj)
    {
        Vector3 res = Vector3.zero;
        var meshf = faceobj.GetComponent<MeshFilter>();

        // Takes the first non-zero normal and treats it as the normal of the whole face; returns
        // Vector3.zero when there is no MeshFilter or every normal is zero.
        if (meshf != null && meshf.mesh.normals.Length > 0)
        {
            for (int i = 0; i < meshf.mesh.normals.Length; i++)
            {
                if (meshf.mesh.normals[i] != Vector3.zero)
                {
                    res = meshf.mesh.normals[i];
                    break;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// v2坐标转v3
    /// </summary>
    /// <param name="v2"></param>
    /// <returns></returns>
    public static Vector3 V2ToV3(Vector2 v2)
    {
        
        // Maps the 2D y onto the 3D z axis and puts the point on the ground plane at y = 0.
        return new Vector3(v2.x, 0, v2.y);
    }

    /// <summary>
    /// string vector
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector3 String2Vector(string v)
    {
        // Needs at least three comma-separated parts and parses them with the invariant culture,
        // so "1.5,0,-2" becomes (1.5, 0, -2); VectorToString writes this same format back.
        var vectorstr = v.Split(',');
        return new Vector3(float.Parse(vectorstr[0], CultureInfo.InvariantCulture), float.Parse(vectorstr[1], CultureInfo.InvariantCulture), float.Parse(vectorstr[2], CultureInfo.InvariantCulture));
    }


    public static string VectorToString(Vector3 v3)
    {
        string str = v3.x.ToString(CultureInfo.InvariantCulture) + "," + v3.y.ToString(CultureInfo.InvariantCulture) + "," + v3.z.ToString(CultureInfo.InvariantCulture);
        return str;
    }


    /// <summary>
    /// 有一个坐标轴为0物体成立
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static bool AtleastOneZero(Vector3 v)
    {
        // The product is zero whenever any component is zero, for example (3, 0, 5).
        return v.x * v.y * v.z == 0;
    }

    #region TRANSFORM 拓展

    public static void DestroyChildren(Transform f)
    {
        // Destroy takes effect at the end of the frame, so removing children here does not disturb
        // this enumeration, but the children are still present until then.
        foreach (Transform item in f)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }

    public static bool CompareArrays<T>(T[] _first, T[] _second)
    {
        // Checks only the length and that each element of the second array occurs somewhere in the
        // first; counts of duplicates are not compared, so [a, a, b] against [a, b, b] returns
        // true.
        if (_first.Length != _second.Length)
            return false;
        List<T> first = new List<T>();
        first.AddRange(_first);

        List<T> second = new List<T>();
        second.AddRange(_second);


        foreach (T _secondanme in second)
        {
            if (!first.Contains(_secondanme))
                return false;
        }
        return true;
    }
    #endregion

    #region 渲染

    public static void SetupMaterialWithBlendMode(Material material, BlendMode blendMode)
    {
        // Sets blend factors, depth writing, shader keywords and render queue for each mode;
        // values not listed leave the material unchanged.
        switch (blendMode)
        {
            case BlendMode.Opaque:
                material.SetOverrideTag("RenderType", "");
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // -1 makes the material fall back to its shader's own render queue.
                material.renderQueue = -1;
                break;
            case BlendMode.Cutout:
                material.SetOverrideTag("RenderType", "TransparentCutout");
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.EnableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // Cutout draws in queue 2450, before the Fade and Transparent modes at 3000.
                material.renderQueue = 2450;
                break;
            case BlendMode.Fade:
                material.SetOverrideTag("RenderType", "TransparentFade");
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.EnableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                break;
            case BlendMode.Transparent:
                material.SetOverrideTag("RenderType", "Transparent");
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                break;
        }
    }
    #endregion

    #region CALCULATE
    /// <summary>
    /// 计算相对坐标
    /// </summary>
    /// <returns></returns>
    public static Vector3 InCaculateRealPos(Vector3 position, Vector3 center, Vector3 size)
    {
        // Maps a position into box-relative units, where -1..1 spans the box on each axis; for
        // example, center (0,0,0), size (4,2,2) and position (1,1,0) give (0.5, 1, 0). A size
        // component of 0 divides by zero.
        var re = position - center;
        return new Vector3(re.x / (size.x * 0.5f), re.y / (size.y * 0.5f), re.z / (size.z * 0.5f));
    }

    /// <summary>
    /// 计算绝对坐标
    /// </summary>
    /// <param name="relative"></param>
    /// <param name="center"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public static Vector3 CaculateRealPos(Vector3 relative, Vector3 center, Vector3 size)
    {
        // Scales the relative value by half the size through the Mul extension, then offsets it by
        // the center.
        relative = relative.Mul(size * 0.5f);
        relative = center + relative;
        return relative;
    }

    public Material GetMaterialFromRender(Renderer renderer, string name)
    {
        foreach (var item in renderer.materials)
        {
            // Instantiated materials carry the " (Instance)" suffix, so the plain asset name is
            // matched against it; returns null when nothing matches.
            if (item.name == name + " (Instance)")
                return item;
        }
        return null;
    }



    /// <summary>
    /// Even-odd ray cast on the XZ plane; y is ignored. An edge counts only when point.z falls in
    /// the half-open span (lower z, upper z], so a vertex is never counted twice and horizontal
    /// edges are skipped, which avoids a divide by zero. A point within 2e-6 of an edge returns
    /// true, so boundary points count as inside.
    /// </summary>
    public static bool IsInsidePolygon(Vector3 point,Vector3[] polygonvectors)
    {
        int i,len = polygonvectors.Length;
        // j starts at the last vertex, so the first pair checked is the closing edge; for example,
        // the square (0,0),(2,0),(2,2),(0,2) with point (1,?,1) toggles only on the x = 0 edge and
        // returns true.
        int j = len - 1;
        bool res = false;
        for ( i = 0; i < len; i++)
        {
            if (MyMathf.PointToSegDist(point.x, point.z, polygonvectors[i].x, polygonvectors[i].z, polygonvectors[j].x, polygonvectors[j].z) < 0.000002f)
                return true;
            if ((polygonvectors[i].z < point.z && point.z <= polygonvectors[j].z)
                || (polygonvectors[j].z < point.z && point.z <= polygonvectors[i].z))
            {
                float x = polygonvectors[i].x + (point.z - polygonvectors[i].z) / (polygonvectors[j].z - polygonvectors[i].z) * (polygonvectors[j].x - polygonvectors[i].x);
                if (x < point.x)
                    res = !res;
            }
            j = i;

        }
        return res;
    }
    /// <summary>
    /// 设置点id
    /// </summary>
    /// <returns></returns>
    public static string SetID()
    {
        return GUIDUtility.GUID;
    }
    #endregion

    /// <summary>
    /// 开关
    /// </summary>
    /// <param name="enable"></param>
    public static void SwitchHightLight(bool enable)
    {
        // Does nothing when no GameobjectManager exists.
        if (GameobjectManager.Instance)
            GameobjectManager.Instance.SwitchHightLight(enable);
    }

    #region COROUTINE
    /// <summary>
    /// Every overload forwards to General.Instance, which must exist when they are called.
    /// </summary>
    public static void Coroutine(IEnumerator enumerator)
    {
        General.Instance.StartCoroutine(enumerator);
    }
    public static void Coroutine(Action act)
    {
        General.Instance.Startd(act);
    }
    public static void Coroutine(int times, Action act)
    {
        General.Instance.Startd(act, times);
    }
    public static void Coroutine(bool con, Action act)
    {
        General.Instance.Startd(con, act);
    }
    public static void Coroutine(Func<bool> con, Action act)
    {
        General.Instance.Startd(con, act);
    }

    #endregion
    #region RESOURCES

    public static GameObject Instantiate(string path)
    {
        // Resources.Load returns null for an unknown path, and a missing or non-GameObject asset
        // makes this line throw rather than return null.
        return UnityEngine.Object.Instantiate((GameObject)Resources.Load(path));
    }
    #endregion

    #region UI

    #endregion

    #region FIND


    public static Transform FindChild(Transform trm, string name)
    {
        // Depth-first search that checks each child before descending into it and returns the
        // first match; trm itself is never tested.
        foreach (Transform item in trm)
        {
            if (item.name == name)
                return item;
            var res = FindChild(item, name);
            if (res)
                return res;
        }
        return null;
    }

    public static List<Transform> FindAllChildWithName(Transform trm, string name)
    {
        List<Transform> res = new List<Transform>();
        foreach (Transform item in trm)
        {
            // An empty name matches every descendant; results list each parent before its own
            // descendants.
            if (item.name == name || name == string.Empty)
                res.Add(item);
            var t = FindAllChildWithName(item, name);
            if (t.Count != 0)
                res.AddRange(t);
        }
        return res;
    }


    public static List<Component> FindAllCompoent<T>(Transform trm, string name) where T : Component
    {
        List<Component> res = new List<Component>();
        foreach (Transform item in trm)
        {
            // GetComponent takes only the first T on each transform, and trm itself is not
            // searched.
            var t = item.GetComponent<T>();
            if (t != null)
                res.Add(t);
            var t1 = FindAllCompoent<T>(item, name);
            if (t1.Count != 0)
                res.AddRange(t1);
        }
        return res;
    }

    #endregion 

    public static HomePlan GetPlan(string planname)
    {
        return PlansManager.Instance.FindPlan(planname);
    }


    public static float BeteenDistance(Vector2 oP1,Vector2 oP2)//两点距离，勾股定理
    {
        // Euclidean distance; (0,0) and (3,4) give 5.
        return Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
    }
    #region 模型上的贴图旋转
    public static void RotateUV(GameObject go, float _RotateSpeed)
    {
        if (go.GetComponent<MeshFilter>() == null)
            return;

        var uv = new List<Vector2>(go.GetComponent<MeshFilter>().mesh.uv);
        float rotAmount = _RotateSpeed * Mathf.Deg2Rad;
        for (int i = 0; i < uv.Count; i++)
        {
            // Rotates each UV about the texture center (0.5, 0.5) by _RotateSpeed degrees; for
            // example, 90 degrees moves (1, 0.5) to (0.5, 1).
            Vector2 vec = uv[i] - new Vector2(0.5f, 0.5f);
            vec = new Vector2(
                ((vec.x) * Mathf.Cos(rotAmount) - (vec.y) * Mathf.Sin(rotAmount)),
                ((vec.x) * Mathf.Sin(rotAmount) + (vec.y) * Mathf.Cos(rotAmount)));
            vec += new Vector2(0.5f, 0.5f);
            uv[i] = vec;
        }
        go.GetComponent<MeshFilter>().mesh.SetUVs(0, uv);
    }


    /// <summary>
    /// 以uv边长将uv坐标缩放为0~1，并将横轴z，纵轴x转为横轴x，纵轴z
    /// </summary>
    /// <param name="mesh"></param>
    /// <returns></returns>
    public static Vector2[] RecountUV(Mesh mesh)
    {
        var nvs = mesh.vertices;
        var nuv = new Vector2[nvs.Length];
        // Needs at least two vertices; range[0] holds the minimum and range[1] the maximum of (x,
        // z).
        var range = GetMinMaxXY(nvs);
        float sizex = range[1].x - range[0].x;
        float sizey = range[1].y - range[0].y;

        for (int i = 0; i < nvs.Length; i++)
        {
            // Scales x and z into 0..1 across the mesh's extent, so with x in [2,6] and z in [1,3]
            // the vertex (4, y, 2) gets UV (0.5, 0.5); a flat extent on either axis divides by
            // zero.
            nuv[i].x = (mesh.vertices[i].x - range[0].x) / sizex;
            nuv[i].y = (mesh.vertices[i].z - range[0].y) / sizey;
        }
        // Writes the result into the mesh as well as returning it.
        mesh.uv = nuv;
        return nuv;
    }


    public static Vector2[] RecountUV(Vector3[] vectors)
    {
        Vector2[] nuv = new Vector2[vectors.Length];


        #region CASE
        // 三维坐标投影为二维坐标
        nuv = GetV2(vectors);

        // Scales the projected points into 0..1 on each axis, with the same two-point minimum and
        // the same zero-extent division as the mesh overload.
        var range = GetMinMaxXY(nuv);

        float sizex = range[1].x - range[0].x;
        float sizey = range[1].y - range[0].y;

        for (int i = 0; i < nuv.Length; i++)
        {
            nuv[i].x = (nuv[i].x - range[0].x) / sizex;
            nuv[i].y = (nuv[i].y - range[0].y) / sizey;
        }
        return nuv;
        #endregion
    }



    static Vector2[] GetV2(Vector3[] vectors)
    {
        // A component of dim stays 1 only when every point shares vectors[0]'s value on that axis.
        var dim = Vector3.one;
        for (int i = 1; i < vectors.Length; i++)
        {
            if (vectors[i].x - vectors[0].x != 0)
                dim.x = 0;
            if (vectors[i].y - vectors[0].y != 0)
                dim.y = 0;
            if (vectors[i].z - vectors[0].z != 0)
                dim.z = 0;
        }

        Vector2[] nuv = new Vector2[vectors.Length];
        for (int i = 0; i < vectors.Length; i++)
        {
            // Constant x maps to (z, y), and constant y alone maps to (x, z); any other case,
            // including a single point or several constant axes, uses (x, y). For example, the
            // points (3,0,0) and (3,2,4) give (0,0) and (4,2).
            if (dim == Vector3.right)
            {
                nuv[i].x = vectors[i].z;
                nuv[i].y = vectors[i].y;
            }
            else if (dim == Vector3.up)
            {
                nuv[i].x = vectors[i].x;
                nuv[i].y = vectors[i].z;
            }
            else
            {
                nuv[i].x = vectors[i].x;
                nuv[i].y = vectors[i].y;
            }
        }
        return nuv;
    }

    static Vector2[] GetMinMaxXY(Vector3[] vectors)
    {
        Vector2[] range = new Vector2[2];
        // Seeds from the first two elements, so arrays with fewer than two throw; the loop then
        // visits every element, seeds included, so seed order does not matter.
        range[0] = new Vector2(vectors[0].x, vectors[0].z);
        range[1] = new Vector2(vectors[1].x, vectors[1].z);
        for (int i = 0; i < vectors.Length; i++)
        {
            range[0].x = vectors[i].x < range[0].x ? vectors[i].x : range[0].x;
            range[0].y = vectors[i].z < range[0].y ? vectors[i].z : range[0].y;
            range[1].x = vectors[i].x > range[1].x ? vectors[i].x : range[1].x;
            range[1].y = vectors[i].z > range[1].y ? vectors[i].z : range[1].y;
        }
        return range;
    }
    static Vector2[] GetMinMaxXY(Vector2[] vectors)
    {
        Vector2[] range = new Vector2[2];
        range[0] = vectors[0];
        range[1] = vectors[1];
        for (int i = 0; i < vectors.Length; i++)
        {
            range[0].x = vectors[i].x < range[0].x ? vectors[i].x : range[0].x;
            range[0].y = vectors[i].y < range[0].y ? vectors[i].y : range[0].y;
            range[1].x = vectors[i].x > range[1].x ? vectors[i].x : range[1].x;
            range[1].y = vectors[i].y > range[1].y ? vectors[i].y : range[1].y;
        }
        return range;
    }

    #endregion

    #region 定时器

    public static void InvokeTimer(float _totaltime, Action<float> act)
    {
        // Set before starting, because Timer reads this shared value on each frame; a second call
        // while one timer is running changes the pace of both.
        totaltime = _totaltime;
        Coroutine(Timer(act));
    }


    static IEnumerator Timer(Action<float> act)
    {
        // Progress goes from 0 to 1 and is reported after each frame's wait. With totaltime 0.5
        // and 0.1 s frames, act receives 0.2, 0.4, 0.6, 0.8, 1.0, and the last call is always 1
        // because of Clamp01.
        float currenttime = 0;
        while (currenttime < 1)
        {
            yield return null;
            currenttime += Time.deltaTime / totaltime;
            currenttime = Mathf.Clamp01(currenttime);
            act(currenttime);
        }
    }

    #endregion

    internal static Vector3 ScreenToWorld()
    {
        // Uses the screen depth of the house-type center, so the mouse point lands on the
        // camera-facing plane through that center.
        Vector3 screenpos = Camera.main.WorldToScreenPoint(HouseType.housetypecenter);
        Vector3 mousepos = Input.mousePosition;
        mousepos.z = screenpos.z;
        var res = Camera.main.ScreenToWorldPoint(mousepos);
        return res;
    }

    /// <summary>
    /// 时间比较 ，换用 DateTime 实现
    /// </summary>
    /// <param name="ori">yyyy,mm,dd,HH,mm,ss</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    public static bool TimestampComparison(string ori,string tag)
    {
        // ori must be an integer timestamp. A three-part tag means midnight of that day, and any
        // other count needs at least six parts, or the indexing throws.
        var o = int.Parse(ori);
        var t = tag.Split(',');
        DateTime dt;
        if (t.Length == 3)
        {
            dt = new DateTime(int.Parse(t[0]), int.Parse(t[1]), int.Parse(t[2]));
        }
        else
        {
            dt = new DateTime(int.Parse(t[0]), int.Parse(t[1]), int.Parse(t[2]), int.Parse(t[3]), int.Parse(t[4]), int.Parse(t[5]));
        }
        var ti = DataManager.DateTimeToTimestamp(dt);
        // True when ori is at or after the tag's moment in DataManager's timestamp units.
        return o>=ti;
    }

    /// <summary>
    /// 隐藏版本更新进度兼容
    /// version 1 2 设置接口兼容 | 2 3 4 切割时间戳
    /// </summary>
    /// <param name="decitem"></param>
    /// <returns></returns>
    public static bool CompatibleProgress(int version,DecorateItem decitem)
    {
        switch (version)
        {
            case 1:
                // Version 1 is true only when param has a non-empty part after its first ';'; for
                // example, "a;b" gives true, while "a;" and null give false.
                var p = decitem.Decodata.param;
                if (p != null && p.Contains(";"))
                    p = p.Split(';')[1];
                else
                    p = string.Empty;
                return string.IsNullOrEmpty(p) ? false : true;
            case 2:
                // Prefers the Param of the data-manager item over the item's own Decodata.param.
                if (DataManager.GetAItem(decitem.itemid) == null)
                    p = decitem.Decodata.param;
                else
                    p = DataManager.GetAItem(decitem.itemid).Param;
                // Only the part between the first and second ';' is compared; without a ';' the
                // result is false.
                if (!string.IsNullOrEmpty(p) && p.Contains(";"))
                    p = p.Split(';')[1];
                else
                    return false ;
                //时间比较
                return Common.TimestampComparison(p, "2018,9,13,16,0,0");

            default:
                return false;
        }
    }

    #region NewMenth 方法新接口

    /// <summary>
    /// 获取材质
    /// </summary>
    /// <param name="render"></param>
    /// <returns></returns>
    public static Material GetMaterialEdit(Renderer render)
    {
        // In play mode, render.material gives a per-renderer instance. Outside play mode, a copy
        // of the shared material is made and assigned, so edits do not change the shared asset.
        if (Application.isPlaying)
            return render.material;
        else
           return render.material = new Material(render.sharedMaterial);
    }

    #endregion
}//class
