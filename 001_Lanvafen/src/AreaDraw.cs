using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Drawing tool for paving areas on a floor, wall or ceiling (the paving counterpart of LineDraw):
/// started on a surface with BeginPaving, it draws lines, rectangles or circles on the surface's
/// first paving and hands them to PavingGenerator; a tile dropped from the paving panels
/// (MyEventType.AddPaving) is laid on the area under the pointer; a click on an area selects it.
/// </summary>
public class AreaDraw : MonoBehaviour
{
    private static DrawAreaState state;

    /// <summary>
    /// Outline of the first (base) paving of the surface being paved.
    /// </summary>
    public static Vector2[] firstAreaV = new Vector2[0];
    /// <summary>
    /// Door and window openings inside the base paving of a wall.
    /// </summary>
    public static List<Vector2[]> doorAreaV = new List<Vector2[]>();
    /// <summary>
    /// True while the surface got its base paving in this session (it had none before).
    /// </summary>
    public static bool firstPaving;
    /// <summary>
    /// True while a paving shape is being dragged.
    /// </summary>
    public static bool draging;

    public static DrawAreaState State
    {
        get { return state; }
        set
        {
            state = value;
            startPoint = endPoint = GlobalValue.initVec2;
        }
    }

    /// <summary>
    /// The paving object under the pointer when a drag began.
    /// </summary>
    public GameObject showInfoObj;

    private static Vector2 startPoint = GlobalValue.initVec2;
    private static Vector2 endPoint = GlobalValue.initVec2;
    /// <summary>
    /// The surface being paved (BeginPaving's args[0]).
    /// </summary>
    public GameObject attach;
    /// <summary>
    /// True while the surface's areas lie flat for the paving tools (BeginPaving's flat).
    /// </summary>
    private bool flat;
    private Camera drawCamera;
    private Vector3 pressPosition;

    /// <summary>
    /// Starts paving the surface given as args[0] (a floor, wall face or ceiling object); its areas
    /// lie flat (flat, the paving tools) or stand on it, where the model tool's camera shows them.
    /// </summary>
    public void BeginPaving(object[] args, bool flat = true)
    {
        attach = args != null && args.Length > 0 ? args[0] as GameObject : null;
        State = DrawAreaState.none;
        this.flat = flat;
        if (attach != null)
        {
            Singleton<PavingGenerator>.Instance.GenerateFirstArea(attach);
            // A new base area (firstPaving) is made flat, a paved surface's areas stand on it;
            // either is turned when flat asks for the other.
            if (flat != firstPaving) TurnAreas(flat);
        }
        SetAreasPickable(true);
    }

    /// <summary>
    /// Stops the drawing in progress; what was drawn so far is kept.
    /// </summary>
    public void Close()
    {
        if (State == DrawAreaState.drawline && startPoint != GlobalValue.initVec2)
        {
            Singleton<PavingGenerator>.Instance.CreateGraph();
            Singleton<PavingGenerator>.Instance.DrawDone();
        }
        State = DrawAreaState.none;
        showInfoObj = null;
        draging = false;
    }

    /// <summary>
    /// Leaves paving: the drawing stops, the surface's areas, if laid flat, stand on it again, its
    /// outlines are forgotten and the areas no longer take clicks.
    /// </summary>
    public void EndPaving()
    {
        Close();
        if (attach != null && flat) TurnAreas(false);
        SetAreasPickable(false);
        attach = null;
        firstAreaV = new Vector2[0];
        doorAreaV = new List<Vector2[]>();
        firstPaving = false;
    }

    /// <summary>
    /// The areas of the surface being paved, with their bands, lie flat (paving true) while its paving
    /// tools are open, in (x, z) as they are drawn, and stand on the surface by its AngleToAttach
    /// outside them and in the model tool, turned about the base area's centre as
    /// PavingAreaManager.InstantiatePaving stands a loaded plan's.
    /// </summary>
    private static void TurnAreas(bool paving)
    {
        List<PavingArea> areas = HousePlanHelper.SurfaceAreas(Singleton<PavingGenerator>.Instance.AttachId);
        Vector3 centre = Singleton<DataController>.Instance.AreasParent.Find(areas[0].Id).GetComponent<MeshRenderer>().bounds.center;
        Singleton<PavingGenerator>.Instance.RotateWallArea(areas, paving, centre);
    }

    /// <summary>
    /// The paving areas (and their bands' pieces) take clicks only while paving; outside it a click
    /// goes to the floor or wall beneath, as the areas of a plan loaded from the server leave it
    /// (PavingAreaManager.InstantiatePaving turns their colliders off). Leaving paving turns off
    /// their edges' and corner handles' colliders too; the handles' come back when a drawing is
    /// done (PavingGenerator.DrawDone), as for the handles of a loaded plan.
    /// </summary>
    private static void SetAreasPickable(bool pickable)
    {
        Transform areas = Singleton<DataController>.Instance.AreasParent;
        foreach (Collider collider in (pickable ? areas : areas.parent).GetComponentsInChildren<Collider>(true))
        {
            collider.enabled = pickable;
        }
    }

    private void OnEnable()
    {
        EventDispatcher.AddListener<AssetDetail, IVector3, string>(MyEventType.AddPaving, AddPaving);
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveListener<AssetDetail, IVector3, string>(MyEventType.AddPaving, AddPaving);
    }

    /// <summary>
    /// Lays the dropped tile with the chosen paving way on the innermost area of the surface being
    /// paved under the drop point (the surface's base area when the point is outside all of them),
    /// once the tile's material is loaded. The tile's size is its style's (length, width, thickness) in cm.
    /// </summary>
    private void AddPaving(AssetDetail tile, IVector3 mousePosition, string pavingName)
    {
        string attachId = Singleton<PavingGenerator>.Instance.AttachId;
        List<PavingArea> areas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
        if (tile.Detail == null || areas.Count == 0)
        {
            return;
        }
        Vector3 world = Camera.main.ScreenToWorldPoint((Vector3)mousePosition);
        Vector2 point = new Vector2(world.x, world.z);
        PavingArea target = areas[0];
        for (int i = areas.Count - 1; i > 0; i--)
        {
            if (MyMathf.PointInPolygon(point, areas[i].Vertexs.ConvertAll(v => (Vector2)v.Data).ToArray()))
            {
                target = areas[i];
                break;
            }
        }
        Vector3 size = (Vector3)Lanvafen.HouseBox.Models.IVector3.Parse(tile.Detail.Size);
        var brick = new BrickItem { Name = tile.Detail.Name, Size = new IVector3(size.x, size.y, size.z), StyleId = tile.Detail.Id };
        AssetHelper.Load(HousePlanHelper.Plan.Id, tile.Detail.Id, (status, progress) => { }, assetObject =>
        {
            Material mat = assetObject as Material;
            if (mat == null || mat.mainTexture == null)
            {
                return;
            }
            Vector2 effect = mat.IsKeywordEnabled("_Metallic") ? new Vector2(mat.GetFloat("_Metallic"), mat.GetFloat("_Glossiness")) : new Vector2(0, mat.GetFloat("_Glossiness"));
            Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][target.Id].Paving(pavingName, new List<Texture> { mat.mainTexture },
                new List<BrickItem> { brick }, new Vector2(size.x, size.y), new List<Vector2> { effect }, new List<Texture> { mat.GetTexture("_BumpMap") });
        });
    }

    /// <summary>
    /// A click (press and release at one spot) on a paving area selects it, which opens its panel;
    /// a click beside every area closes the panel, as LineDraw does on the plan.
    /// </summary>
    private void SelectUpdate()
    {
        if (drawCamera == null || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            showInfoObj = null;
            pressPosition = Input.mousePosition;
            // The nearest area of this plan; edge and vertex handles on the same layer are passed.
            foreach (RaycastHit hit in Physics.RaycastAll(drawCamera.ScreenPointToRay(Input.mousePosition), 1000f, 1 << GlobalValue.layerToPH))
            {
                if (hit.collider.transform.parent == Singleton<DataController>.Instance.AreasParent)
                {
                    showInfoObj = hit.collider.gameObject;
                    break;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && (Input.mousePosition - pressPosition).sqrMagnitude < 25f)
        {
            ViewHelper.Close();
            if (showInfoObj != null)
            {
                Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][showInfoObj.name].Select();
            }
        }
    }

    private void Update()
    {
        drawCamera = Camera.main;
        if (State == DrawAreaState.none)
        {
            SelectUpdate();
            return;
        }
        if (State == DrawAreaState.dragTile)
        {
            return;
        }
        if (drawCamera == null || !Input.GetMouseButtonDown(0))
        {
            if (Input.GetMouseButtonUp(1))
            {
                Close();
            }
            return;
        }
        Vector3 world = drawCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 point = new Vector2(world.x, world.z);
        if (startPoint == GlobalValue.initVec2)
        {
            startPoint = point;
            return;
        }
        endPoint = point;
        var generator = Singleton<PavingGenerator>.Instance;
        switch (State)
        {
            case DrawAreaState.drawline:
                if (generator.LineManage(new MyVector2<Vector2>(startPoint, endPoint)))
                {
                    generator.AddSide(new MyVector2<Vector2>(startPoint, endPoint));
                }
                startPoint = endPoint;
                break;
            case DrawAreaState.drawrect:
                Vector2 a = startPoint;
                Vector2 c = endPoint;
                Vector2 b = new Vector2(c.x, a.y);
                Vector2 d = new Vector2(a.x, c.y);
                generator.AddSide(new MyVector2<Vector2>(a, b));
                generator.AddSide(new MyVector2<Vector2>(b, c));
                generator.AddSide(new MyVector2<Vector2>(c, d));
                generator.AddSide(new MyVector2<Vector2>(d, a));
                generator.GenerateRectArea();
                startPoint = GlobalValue.initVec2;
                break;
            case DrawAreaState.drawcircle:
                generator.GenerateCircleArea(startPoint, endPoint);
                startPoint = GlobalValue.initVec2;
                break;
        }
    }
}
