using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Structural parts of the plans (free walls, columns, flues, beams, wall holes): the data
/// (HousePlanHelper.Plan.StructuralParts) and a controller per part, kept per plan id. On the
/// drawing a part is a flat box; for decorating it becomes a solid box in the room.
/// </summary>
public class StructuralPartManager : Singleton<StructuralPartManager>
{
    /// <summary>
    /// Part controllers by plan id, then part id.
    /// </summary>
    public Dictionary<string, Dictionary<string, StructuralPartController>> parts;

    private readonly Dictionary<string, Vector3> moveStart = new Dictionary<string, Vector3>();

    protected override void Init()
    {
        parts = new Dictionary<string, Dictionary<string, StructuralPartController>>();
    }

    /// <summary>
    /// A new column (type 1) or flue (type 2) at pos, as tall as the storey.
    /// </summary>
    public void CreateFlueOrColumn(string uid, Vector2 pos, int type)
    {
        Vector3 size = type == 2 ? new Vector3(0.5f, 0.4f, HousePlanHelper.FloorHeight) : new Vector3(0.4f, 0.4f, HousePlanHelper.FloorHeight);
        Create(uid, type, pos, size);
    }

    /// <summary>
    /// A new beam (type 3) at pos, under the ceiling.
    /// </summary>
    public void CreateBeam(string uid, Vector2 pos)
    {
        Create(uid, 3, pos, new Vector3(2f, 0.24f, 0.4f));
    }

    /// <summary>
    /// Makes the object and controller of a part of the plan.
    /// </summary>
    public void InstantiateStructuralPart(StructuralPart part)
    {
        var table = HousePlanHelper.PlanTable(parts);
        if (table.ContainsKey(part.Id))
        {
            table[part.Id].UpdateView();
            return;
        }
        var go = new GameObject(part.Id, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.SetParent(Singleton<DataController>.Instance.StructuralPartParent, false);
        table.Add(part.Id, new StructuralPartController(part, go));
    }

    /// <summary>
    /// Deletes a part, as one undo step.
    /// </summary>
    public void ExecuteDelete(StructuralPart part)
    {
        if (part == null) return;
        Remove(part);
        HousePlanHelper.UndoRedo.AddStep(new Step<StructuralPart>(part, Remove, Add, true));
    }

    /// <summary>
    /// Deletes every part standing in a room (its outline changed).
    /// </summary>
    public void ExecuteDeleteStructuralParts(string roomId)
    {
        foreach (var part in HousePlanHelper.Plan.StructuralParts.FindAll(s => s.AttachId == roomId))
        {
            Remove(part);
        }
    }

    /// <summary>
    /// After the drawing changed: each part finds the room it stands in again.
    /// </summary>
    public void DrawUpdate()
    {
        foreach (var controller in HousePlanHelper.PlanTable(parts).Values)
        {
            controller.AttachCheck();
        }
    }

    /// <summary>
    /// For decorating: the parts become solid boxes.
    /// </summary>
    public void GoDecorate()
    {
        foreach (var controller in HousePlanHelper.PlanTable(parts).Values)
        {
            controller.Build3D();
        }
    }

    /// <summary>
    /// Back to drawing: the parts are flat again.
    /// </summary>
    public void GoDraw()
    {
        foreach (var controller in HousePlanHelper.PlanTable(parts).Values)
        {
            controller.UpdateView();
        }
    }

    /// <summary>
    /// A room drag starts: the parts in the room will move with it.
    /// </summary>
    public void RoomMoveParpaer(string roomId)
    {
        moveStart.Clear();
        foreach (var part in HousePlanHelper.Plan.StructuralParts)
        {
            if (part.AttachId == roomId)
            {
                moveStart[part.Id] = part.Position;
            }
        }
    }

    /// <summary>
    /// The dragged room moved by offset from its start: its parts follow.
    /// </summary>
    public void RoomMove(Vector2 offset)
    {
        var table = HousePlanHelper.PlanTable(parts);
        foreach (var start in moveStart)
        {
            StructuralPartController controller;
            if (table.TryGetValue(start.Key, out controller))
            {
                controller.UpdatePosition(new Vector3(start.Value.x + offset.x, start.Value.y, start.Value.z + offset.y));
            }
        }
    }

    private void Create(string uid, int type, Vector2 pos, Vector3 size)
    {
        var part = new StructuralPart
        {
            Id = uid,
            Type = type,
            Position = new IVector3(pos.x, 0f, pos.y),
            Size = size,
            Angle = 0f,
            AttachId = string.Empty
        };
        Add(part);
        HousePlanHelper.UndoRedo.AddStep(new Step<StructuralPart>(part, Add, Remove, true));
    }

    private void Add(StructuralPart part)
    {
        if (!HousePlanHelper.Plan.StructuralParts.Exists(s => s.Id == part.Id))
        {
            HousePlanHelper.Plan.StructuralParts.Add(part);
        }
        InstantiateStructuralPart(part);
        HousePlanHelper.PlanTable(parts)[part.Id].AttachCheck();
        HousePlanHelper.Plan.Changed = true;
        Singleton<OperationHandler>.Instance.AddHandleDic(part.Id, new OperationHandler.Param(part, OperationHandler.HouseStruct.Structural, OperationHandler.Operation.Create));
    }

    private void Remove(StructuralPart part)
    {
        HousePlanHelper.Plan.StructuralParts.RemoveAll(s => s.Id == part.Id);
        var table = HousePlanHelper.PlanTable(parts);
        StructuralPartController controller;
        if (table.TryGetValue(part.Id, out controller))
        {
            controller.Destroy();
            table.Remove(part.Id);
        }
        HousePlanHelper.Plan.Changed = true;
        Singleton<OperationHandler>.Instance.AddHandleDic(part.Id, new OperationHandler.Param(part, OperationHandler.HouseStruct.Structural, OperationHandler.Operation.Delete));
    }
}

/// <summary>
/// Object of one structural part: a box of Size (length x, width y, height z) at Position, turned
/// by Angle; flat on the drawing, solid for decorating (a beam hangs from the ceiling).
/// </summary>
public class StructuralPartController : ISelect
{
    public StructuralPart Model;
    public GameObject Obj;
    public bool selected;

    private readonly Mesh mesh;
    private readonly MeshRenderer renderer;

    public StructuralPartController(StructuralPart part, GameObject view)
    {
        Model = part;
        Obj = view;
        mesh = new Mesh { name = "structuralpart" };
        Obj.GetComponent<MeshFilter>().mesh = mesh;
        renderer = Obj.GetComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Standard"));
        renderer.material.color = GlobalValue.structuralPartColor;
        UpdateView();
    }

    /// <summary>
    /// Flat box on the drawing.
    /// </summary>
    public void UpdateView()
    {
        Obj.layer = GlobalValue.layerTo2D;
        BuildBox(6.03f, 6.03f);
    }

    /// <summary>
    /// Solid box in the room: from the floor up, or for a beam down from the ceiling.
    /// </summary>
    public void Build3D()
    {
        Obj.layer = GlobalValue.layerToDM;
        float height = HousePlanHelper.FloorHeight;
        if (Model.Type == 3)
        {
            BuildBox(height - Model.Size.Z, height);
        }
        else
        {
            BuildBox(Model.Position.Y, Model.Position.Y + Mathf.Min(Model.Size.Z, height));
        }
    }

    /// <summary>
    /// The part stands in the room under its middle (none when outside all rooms).
    /// </summary>
    public void AttachCheck()
    {
        Vector2 point = new Vector2(Model.Position.X, Model.Position.Z);
        string attach = string.Empty;
        Dictionary<string, RoomController> rooms;
        if (Singleton<RoomManager>.Instance.rooms.TryGetValue(HousePlanHelper.PlanInfo.Id, out rooms))
        {
            foreach (var room in rooms.Values)
            {
                if (room.PointInRoom(point))
                {
                    attach = room.Model.Id;
                    break;
                }
            }
        }
        if (attach != Model.AttachId)
        {
            Model.AttachId = attach;
            HousePlanHelper.Plan.Changed = true;
        }
    }

    /// <summary>
    /// Moves the part to pos (ground x, z); its height stays.
    /// </summary>
    public void UpdatePosition(Vector3 pos)
    {
        Model.Position = new IVector3(pos.x, Model.Position.Y, pos.z);
        UpdateView();
        HousePlanHelper.Plan.Changed = true;
    }

    public void Select()
    {
        if (selected)
        {
            UnSelect();
            ViewHelper.Close();
            return;
        }
        selected = true;
        renderer.material.color = GlobalValue.selectWallColor;
        ViewHelper.Open(this, Model);
    }

    public void UnSelect()
    {
        selected = false;
        renderer.material.color = GlobalValue.structuralPartColor;
    }

    public void Destroy()
    {
        if (Obj) Object.Destroy(Obj);
    }

    [ActionName("Close")]
    public void CloseView()
    {
        UnSelect();
    }

    [ActionName("Delete")]
    public void Delete()
    {
        ViewHelper.Close();
        Singleton<StructuralPartManager>.Instance.ExecuteDelete(Model);
    }

    /// <summary>
    /// A quarter turn further.
    /// </summary>
    [ActionName("Rotate")]
    public void Rotate()
    {
        Model.Angle = (Model.Angle + 90f) % 360f;
        Changed();
    }

    [ActionName("Length")]
    public void Length(float value)
    {
        Model.Size.X = value;
        Changed();
    }

    [ActionName("Width")]
    public void Width(float value)
    {
        Model.Size.Y = value;
        Changed();
    }

    [ActionName("Height")]
    public void Height(float value)
    {
        Model.Size.Z = Mathf.Min(value, HousePlanHelper.FloorHeight);
        Changed();
    }

    private void Changed()
    {
        UpdateView();
        HousePlanHelper.Plan.Changed = true;
        Singleton<OperationHandler>.Instance.AddHandleDic(Model.Id, new OperationHandler.Param(Model, OperationHandler.HouseStruct.Structural, OperationHandler.Operation.Modify));
    }

    private void BuildBox(float bottom, float top)
    {
        Vector2 center = new Vector2(Model.Position.X, Model.Position.Z);
        float rad = Model.Angle * Mathf.Deg2Rad;
        Vector2 ax = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * (Model.Size.X * 0.5f);
        Vector2 ay = new Vector2(-Mathf.Sin(rad), Mathf.Cos(rad)) * (Model.Size.Y * 0.5f);
        Vector2[] foot = { center - ax - ay, center + ax - ay, center + ax + ay, center - ax + ay };
        var vertices = new Vector3[8];
        for (int i = 0; i < 4; i++)
        {
            vertices[i] = new Vector3(foot[i].x, bottom, foot[i].y);
            vertices[i + 4] = new Vector3(foot[i].x, top, foot[i].y);
        }
        var triangles = new List<int> { 4, 6, 5, 4, 7, 6, 0, 1, 2, 0, 2, 3 };
        if (top > bottom)
        {
            for (int i = 0; i < 4; i++)
            {
                int j = (i + 1) % 4;
                triangles.AddRange(new[] { i, i + 4, j + 4, i, j + 4, j });
            }
        }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        // A box, as the finish laid on a part in 3D measures its faces by it (SurfaceItem.GetFaceSize).
        var collider = Obj.GetComponent<BoxCollider>();
        if (collider == null) collider = Obj.AddComponent<BoxCollider>();
        collider.center = mesh.bounds.center;
        collider.size = mesh.bounds.size;
    }
}
