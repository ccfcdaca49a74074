/*
 * Casts physics rays, either from the main camera through the current input position or from a
 * given origin and direction, and caches the last hit in static fields: its point, normal,
 * distance, transform and object. Most overloads reach Physics.Raycast directly with a 200-unit
 * limit, while several set the shared layerMask and then delegate to RayHit(Ray), the only method
 * that refreshes every cached field. The mask starts from LayerInit, which runs when the singleton
 * is first built and chooses a mask from Main.CurState. Any overload that assigns layerMask
 * changes it for later calls that take no mask.
 */
using System.Collections;
using UnityEngine;

public class PickerManager

{
    /// <summary>
    /// Length limit for every cast here except the overload that takes its own distance.
    /// </summary>
    private static float Distance = 200;
    private static PickerManager instance;

    /// <summary>
    /// Built lazily on first access; the constructor runs LayerInit, so the mask reflects
    /// Main.CurState at that moment.
    /// </summary>
    public static PickerManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PickerManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Written by RayHit(Ray) only; the other overloads leave it unchanged.
    /// </summary>
    private static RaycastHit rayhit;
    public static RaycastHit Rayhit { get { return rayhit; } set { rayhit = value; } }

    private static Transform hitTram;
    public static Transform HitTram { get { return hitTram; } set { hitTram = value; } }

    private static GameObject hitObj;
    public static GameObject HitObj { get { return hitObj; } set { hitObj = value; } }

    private static Vector3 hitnormal;
    public static Vector3 Hitnormal { get { return hitnormal; } set { hitnormal = value; } }
    /// <summary>
    /// Set only by RayHit(Ray), so it can belong to an older hit than Hitpoint.
    /// </summary>
    public static float Hitdistance { get; private set; }

    private static Vector3 hitpiont;
    public static Vector3 Hitpoint { get { return hitpiont; } set { hitpiont = value; } }

    /// <summary>
    /// Mask read by the overloads that take no mask; it stays zero until LayerInit or a
    /// mask-storing overload assigns it.
    /// </summary>
    private static int layerMask;
    public static int LayerMask { get { return layerMask; } set { layerMask = value; } }
    /// <summary>
    /// The DrawRay1 loop keeps drawing while this is false.
    /// </summary>
    private bool drawray;
    public PickerManager()
    {
        LayerInit();
    }

    /// <summary>
    /// States not listed fall to default and keep whatever mask was set before.
    /// </summary>
    public static void LayerInit()
    {
        switch (Main.CurState)
        {
            case ViewState.VBottomView:
                layerMask = 16388;
                break;
            case ViewState.VOverlook:
            case ViewState.VFspView:
            case ViewState.VTopView:
            case ViewState.VCloseUpView:
            case ViewState.VVrView:
            case ViewState.VMobileView:
                layerMask = 272630276;
                // Inverted, so casts in these views hit every layer except the bits set above.
                layerMask = ~layerMask;
                break;
            case ViewState.VLayoutView:
            case ViewState.VFirInterface:
                layerMask = 516;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With no main camera, returns a default hit whose transform is null, and the cache is not
    /// touched.
    /// </summary>
    public static RaycastHit RayHit()
    {
        if (Camera.main == null)
        {
            return default(RaycastHit);
        }

        // Ray goes from the main camera through the screen position that InputPag reports.
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());

        return RayHit(ray);
    }
    public static RaycastHit RayHit(Vector3 screenpos)
    {
        if (Camera.main == null)
        {
            return default(RaycastHit);
        }

        Ray ray = Camera.main.ScreenPointToRay(screenpos);

        return RayHit(ray);
    }

    /// <summary>
    /// Unlike RayHit, this does not check Camera.main and does not write the cache; Unity returns
    /// the hits in no guaranteed order.
    /// </summary>
    public static RaycastHit[] RayhitAll()
    {
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        RaycastHit[] hit = Physics.RaycastAll(ray, Distance, layerMask);
        return hit;
    }

    internal static RaycastHit[] RayhitAll(Camera camera, int layermask)
    {
        Ray ray = camera.ScreenPointToRay(InputPag.Instance.InputPosition());
        RaycastHit[] hit = Physics.RaycastAll(ray, Distance, layermask);
        return hit;
    }
    public static RaycastHit[] RayhitAll(int layermask)
    {
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        RaycastHit[] hit = Physics.RaycastAll(ray, Distance, layermask);
        return hit;
    }


    /// <summary>
    /// Updates only the cached point; normal, transform and object stay as they were.
    /// </summary>
    public static GameObject RayHit(Camera cam, int layerMask)
    {
        Ray ray = cam.ScreenPointToRay(InputPag.Instance.InputPosition());
        Physics.Raycast(ray, out RaycastHit hit, Distance, layerMask);
        if (hit.transform)
        {
            hitpiont = hit.point;
            return hit.transform.gameObject;
        }
        else
        {
            return null;
        }
    }

    public static GameObject RayHit(Camera cam, int layerMask, int i = 0, Ray _ray = new Ray())
    {
        Ray ray;
        // Any nonzero i ignores the camera and casts the supplied ray instead.
        if (i == 0)
        {
            ray = cam.ScreenPointToRay(InputPag.Instance.InputPosition());
        }
        else
        {
            ray = _ray;
        }
        Physics.Raycast(ray, out RaycastHit hit, Distance, layerMask);
        if (hit.transform)
        {
            hitpiont = hit.point;
            return hit.transform.gameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the hit without writing any cached field; i plays no part.
    /// </summary>
    public static RaycastHit RayHit(Camera cam, int layerMask, int i = 0)
    {
        Ray ray = cam.ScreenPointToRay(InputPag.Instance.InputPosition());
        Physics.Raycast(ray, out RaycastHit hit, Distance, layerMask);
        return hit;
    }

    public static RaycastHit RayHit(Ray ray)
    {
        // Every cached field is written even when nothing is hit, and transform and object are set
        // to null on a miss.
        Physics.Raycast(ray, out rayhit, Distance, layerMask);
        hitpiont = rayhit.point;
        hitnormal = rayhit.normal;
        Hitdistance = rayhit.distance;
        if (rayhit.transform)
        {
            hitTram = rayhit.transform;
            hitObj = rayhit.transform.gameObject;
        }
        else
        {
            hitTram = null;
            hitObj = null;
        }
        return rayhit;
    }

    /// <summary>
    /// 射线 目标层
    /// </summary>
    /// <param name="_layerMask">射线的层</param>
    /// <returns></returns>
    public static Transform RayHit(int _layerMask)
    {
        // The mask passed in stays in layerMask, so it affects later calls that take no mask.
        layerMask = _layerMask;
        RayHit();
        return hitTram;
    }

    /// <summary>
    /// 基于鼠标的射线检查
    /// </summary>
    /// <param name="hit"></param>
    /// <returns>返回检测物体</returns>
    public static Transform RayHit(out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        hit = RayHit(ray);
        return hitTram;

    }

    /// <summary>
    /// 射线 目标层
    /// </summary>
    /// <param name="_layerMask">射线的层</param>
    /// <returns></returns>
    public static Transform RayHit(int _layerMask, out RaycastHit hit)
    {
        // Uses the mask without storing it. It updates point, normal and object but leaves
        // HitTram, Rayhit and Hitdistance unchanged.
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        hitpiont = hit.point;
        hitnormal = hit.normal;
        if (hit.transform)
        {
            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitObj = null;
        }
        return hit.transform;
    }

    /// <summary>
    /// 射线 目标层
    /// </summary>
    /// <param name="_layerMask">射线的层</param>
    /// <returns></returns>
    public static Transform RayHit(int _layerMask, Ray ray)
    {
        // Returns null without casting when there is no main camera, even though the ray does not
        // need it.
        if (Camera.main == null)
        {
            return null;
        }
        layerMask = _layerMask;
        RayHit(ray);
        return HitTram;

    }
    /// <summary>
    /// Like the overload above, but also refreshes HitTram.
    /// </summary>
    public static Transform RayHit(int _layerMask, Ray ray, out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        hitpiont = hit.point;
        hitnormal = hit.normal;
        if (hit.transform)
        {
            hitTram = hit.transform;
            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitTram = null;
            hitObj = null;
        }
        return hit.transform;
    }
    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir, out RaycastHit hit)
    {
        // Unity's Ray normalizes the direction, so the cast length is Distance whatever dir's
        // magnitude.
        Ray ray = new Ray(ori, dir);
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        return hit.transform;
    }

    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir, float dis, out RaycastHit hit)
    {
        Ray ray = new Ray(ori, dir);
        Physics.Raycast(ray, out hit, dis, _layerMask);
        return hit.transform;
    }

    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir)
    {
        // Stores the mask before delegating, so RayHit(Ray) uses it and it persists.
        layerMask = _layerMask;
        Ray ray = new Ray(ori, dir);
        RayHit(ray);

        return HitTram;

    }
    /// <summary>
    /// t=0:dir
    /// t=1:transform
    /// </summary>
    /// <param name="_layerMask"></param>
    /// <param name="ori"></param>
    /// <param name="decdir"></param>
    /// <param name="t"></param>
    /// <returns></returns>
    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 decdir, int t = 0)
    {
        // With t 0, decdir is a direction. With t 1, it is a target point, so ori (0,1,0) and
        // decdir (0,1,5) give dir (0,0,5). Any other t casts nothing and returns the previous
        // HitTram.
        if (t == 0)
        {
            RayHit(_layerMask, ori, decdir);
        }
        else if (t == 1)
        {
            Vector3 dir = decdir - ori;
            RayHit(_layerMask, ori, dir);
        }
        return HitTram;
    }

    public static RaycastHit RayHit(int _layerMask, Vector3 ori, Vector3 dir, bool tem)
    {
        RaycastHit hit;
        hit = new RaycastHit();
        Ray ray = new Ray(ori, dir);
        // When tem is false, the cast goes through the caching overload and this returns the blank
        // hit created above; callers then read the cached fields.
        if (tem)
        {
            Physics.Raycast(ray, out hit, Distance, _layerMask);
        }
        else
        {
            RayHit(_layerMask, ray);
        }
        return hit;
    }

    public static Vector3 GetNormal(int _layerMask, Vector3 ori, Vector3 dir)
    {
        RaycastHit hit;
        Ray ray = new Ray(ori, dir);
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        // Stores the normal in the cache even on a miss.
        hitnormal = hit.normal;
        return hitnormal;
    }

    /// <summary>
    /// 获取最近一层的物体
    /// </summary>
    /// <param name="cenob">中心物体</param>
    /// <param name="dis">向上距离</param>
    /// <returns></returns>
    public static Transform GetNearby(GameObject cenob, float dis)
    {
        RaycastHit hit;
        // Starts 1 unit up and dis units along world z from the object; an object at (2,0,3) with
        // dis 4 starts at (2,1,7).
        Vector3 startpoint = cenob.transform.position + new Vector3(0, 1, 1 * dis);
        // Casts straight down. The overload used does not write the cache, so the result is only
        // the returned transform.
        RayHit(1 << GlobalValue.layerToDM, startpoint, new Vector3(0, -100, 0), out hit);
        return hit.transform;
    }

    public Transform GetNearby(int layermask, Vector3 ori, Vector3 dir)
    {
        RaycastHit hit;
        RayHit(layermask, ori, dir, out hit);
        if (!hit.transform)
        {
            // On a miss, falls back to the object named "Main". If that object does not exist,
            // Find returns null and reading transform throws.
            return GameObject.Find("Main").transform;
        }
        else
        {

            return hit.transform;
        }
    }
    /// <summary>
    /// Returns null on a miss; no fallback here.
    /// </summary>
    public Transform GetNearby(int layermask, Vector3 ori, Vector3 dir, float dis)
    {
        RaycastHit hit;
        RayHit(layermask, ori, dir, dis, out hit);
        return hit.transform;
    }


    public void DrawRay(Vector3 ori, Vector3 dir)
    {
        drawray = false;
        // Common.Coroutine runs the loop below; resetting the flag first lets a new call draw
        // again.
        Common.Coroutine(DrawRay1(ori, dir, 1f));
    }

    IEnumerator DrawRay1(Vector3 ori, Vector3 dir, float dis)
    {
        while (!drawray)
        {
            // Yields before drawing, so the first red line appears one frame later, one unit long
            // along dir, in the Scene view.
            yield return null;
            Debug.DrawRay(ori, dir.normalized * dis, Color.red);
        }
    }
}
