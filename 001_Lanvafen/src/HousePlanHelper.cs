using System;
using System.Collections.Generic;
using System.Globalization;
using Lanvafen.HouseBox.Models;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using LitJson;
using UnityEngine;
using PlanRoom = Lanvafen.MelvoVio.Models.Room;
using Wall = Lanvafen.MelvoVio.Models.Wall;
using IVector2 = Lanvafen.MelvoVio.Models.IVector2;
using IVector3 = Lanvafen.MelvoVio.Models.IVector3;
using APIHelper = Lanvafen.MelvoVio.APIHelper;

/// <summary>
/// The plan being edited: its data (Plan) and listing entry (PlanInfo), its undo history and
/// environment, and every read and write the editor makes on them. Several plans may be open;
/// Load switches which one this helper holds.
/// </summary>
public static class HousePlanHelper
{
    /// <summary>
    /// Data version written into new and saved plans.
    /// </summary>
    public const string DataVersion = "1.3";
    /// <summary>
    /// Plans older than this draw their walls the old way (both faces on the wall itself).
    /// </summary>
    public const float NewWallVersion = 1.3f;

    private static HousePlan plan;
    private static HousePlanInfo planInfo;
    private static EnvironmentConfig environment;
    private static Material skybox;
    private static readonly Dictionary<string, UndoRedo> undoRedos = new Dictionary<string, UndoRedo>();

    public static HousePlan Plan { get { return plan; } }
    public static HousePlanInfo PlanInfo { get { return planInfo; } }

    /// <summary>
    /// Storey height of the plan; a change also marks the plan changed.
    /// </summary>
    public static float FloorHeight
    {
        get { return plan != null ? plan.FloorHeight : WALL.WallHeight; }
        set
        {
            plan.FloorHeight = value;
            plan.Changed = true;
            if (planInfo != null) planInfo.Modified = true;
        }
    }

    /// <summary>
    /// Undo history of the plan held now; each plan keeps its own.
    /// </summary>
    public static UndoRedo UndoRedo
    {
        get
        {
            string id = planInfo != null ? planInfo.Id ?? string.Empty : string.Empty;
            UndoRedo undo;
            if (!undoRedos.TryGetValue(id, out undo))
            {
                undo = new UndoRedo();
                undoRedos.Add(id, undo);
            }
            return undo;
        }
    }

    /// <summary>
    /// The current plan's part of a table kept by plan id (the managers' controllers).
    /// </summary>
    public static Dictionary<string, T> PlanTable<T>(Dictionary<string, Dictionary<string, T>> tables)
    {
        return PlanTable(tables, planInfo.Id);
    }

    /// <summary>
    /// Plan planId's part of a table kept by plan id; an empty one is added the first time.
    /// </summary>
    public static Dictionary<string, T> PlanTable<T>(Dictionary<string, Dictionary<string, T>> tables, string planId)
    {
        Dictionary<string, T> table;
        if (!tables.TryGetValue(planId, out table))
        {
            table = new Dictionary<string, T>();
            tables.Add(planId, table);
        }
        return table;
    }

    /// <summary>
    /// Data version of the plan as a number (1.3 for "1.3.x"); 1 for plans saved without one.
    /// </summary>
    public static float Version { get { return plan == null ? ShortVersion(DataVersion) : ShortVersion(plan.Version); } }

    /// <summary>
    /// Plans from before the outer-wall rework keep the old wall faces.
    /// </summary>
    public static bool OldWall { get { return Version < NewWallVersion; } }

    public static SunLight SunLight { get { return plan == null ? null : plan.SunLight; } }

    /// <summary>
    /// The plan's node under GlobalValue.PlanRoot (named by the plan id); null before
    /// DataController.CheckInit made it.
    /// </summary>
    public static Transform PlanRoot
    {
        get { return planInfo == null ? null : GlobalValue.PlanRoot.Find(planInfo.Id); }
    }

    /// <summary>
    /// Skybox material of the plan held now.
    /// </summary>
    public static Material Skybox
    {
        get
        {
            if (skybox == null)
            {
                skybox = NewSkyboxMaterial();
            }
            return skybox;
        }
    }

    /// <summary>
    /// Environment (time of day, sun, ambient and sky) in use. Setting it stores the setting in
    /// the plan under its time and shows it through the plan's skybox material.
    /// </summary>
    public static EnvironmentConfig Environment
    {
        get
        {
            if (environment == null && plan != null)
            {
                environment = EnvironmentOfPlan();
            }
            return environment;
        }
        set
        {
            environment = value;
            if (value == null || plan == null)
            {
                return;
            }
            ApplySkybox(value);
            if (plan.EnvironmentSettings == null)
            {
                plan.EnvironmentSettings = new List<EnvironmentSetting>();
            }
            EnvironmentSetting setting = value;
            setting.SkyboxId = value.SkyboxId;
            Put(plan.EnvironmentSettings, setting, m => Mathf.RoundToInt(m.Time) == value.Time);
        }
    }

    #region plan life cycle

    /// <summary>
    /// A new, empty plan with a new id.
    /// </summary>
    public static void Create()
    {
        string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        var info = new HousePlanInfo
        {
            Id = GUIDUtility.GUID,
            Name = "未命名方案",
            AccessLevel = 1,
            Scale = 1f,
            CreateTime = now,
            ModifyTime = now
        };
        Create(info);
    }

    /// <summary>
    /// A new, empty plan for the given listing entry (a new id when it has none).
    /// </summary>
    public static void Create(HousePlanInfo info)
    {
        if (string.IsNullOrEmpty(info.Id))
        {
            info.Id = GUIDUtility.GUID;
        }
        Create(info, NewPlan(info.Id));
    }

    /// <summary>
    /// Holds info and plan as the current plan: missing parts of the plan are filled in, walls
    /// and rooms are linked to their vertices, the plan gets a fresh undo history, and the asset
    /// details of its goods are asked for (the 3D house loads only assets whose details are synced
    /// or syncing).
    /// </summary>
    public static void Create(HousePlanInfo info, HousePlan housePlan)
    {
        if (info == null)
        {
            info = new HousePlanInfo { Id = housePlan.Id ?? GUIDUtility.GUID, Name = "未命名方案" };
        }
        if (string.IsNullOrEmpty(info.Id))
        {
            info.Id = string.IsNullOrEmpty(housePlan.Id) ? GUIDUtility.GUID : housePlan.Id;
        }
        housePlan.Id = info.Id;
        Complete(housePlan);
        planInfo = info;
        plan = housePlan;
        skybox = NewSkyboxMaterial();
        environment = null;
        undoRedos[info.Id] = new UndoRedo();
        FillData();
        SyncAssetDetails(housePlan, null);
    }

    /// <summary>
    /// Switches to another open plan (its info, data and skybox), keeping its undo history.
    /// </summary>
    public static void Load(HousePlanInfo info, HousePlan housePlan, Material planSkybox)
    {
        Complete(housePlan);
        planInfo = info;
        plan = housePlan;
        skybox = planSkybox != null ? planSkybox : NewSkyboxMaterial();
        environment = null;
        FillData();
    }

    /// <summary>
    /// Builds the 2D drawing (vertices, walls, faces, doorways, rooms, parts) of the plan held now.
    /// </summary>
    public static void Load2DData()
    {
        Singleton<DataGenerator>.Instance.LoadFormPlan(plan);
    }

    /// <summary>
    /// Fetches the saved plan of info from the server (or uses the local copy when the server's
    /// is the same version), holds it as the current plan and then calls back. A failed request
    /// keeps the local copy, if any.
    /// </summary>
    public static void Sync(HousePlanInfo info, Action callback)
    {
        HousePlan cached = StorageHelper.Read<HousePlan>(CacheName(info.Id), true);
        string flag = cached != null ? cached.Flag ?? string.Empty : string.Empty;
        APIHelper.DoWaiting();
        APIHelper.GetHousePlan(info.Id, flag, 0, (result, status) =>
        {
            HousePlan housePlan = result ?? cached;
            if (housePlan == null)
            {
                if (status != HTTPStatus.OK)
                {
                    return;
                }
                housePlan = NewPlan(info.Id);
            }
            if (result != null)
            {
                StorageHelper.Save(result, CacheName(info.Id));
            }
            Create(info, housePlan);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Saves the plan held now on the server (info and data) and keeps a local copy. The callback
    /// tells whether the server took it.
    /// </summary>
    public static void Submit(Action<bool> callback)
    {
        HousePlan housePlan = plan;
        HousePlanInfo info = planInfo;
        UpdateVersion();
        housePlan.Flag = GUIDUtility.GUID;
        info.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        if (info.InnerArea <= 0f)
        {
            info.InnerArea = InnerArea();
        }
        APIHelper.DoWaiting();
        APIHelper.SaveHousePlan(info, housePlan, null, (saved, status) =>
        {
            bool success = status == HTTPStatus.OK && saved != null;
            if (success)
            {
                if (!string.IsNullOrEmpty(saved.Thumb)) info.Thumb = saved.Thumb;
                if (!string.IsNullOrEmpty(saved.CreateTime)) info.CreateTime = saved.CreateTime;
                if (!string.IsNullOrEmpty(saved.ModifyTime)) info.ModifyTime = saved.ModifyTime;
                info.AccessLevel = saved.AccessLevel;
                housePlan.Changed = false;
                info.Modified = false;
                StorageHelper.Save(housePlan, CacheName(info.Id));
            }
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    /// <summary>
    /// "1.3.2" gives 1.3 (major and minor part); an empty version gives 1.
    /// </summary>
    public static float ShortVersion(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            return 1f;
        }
        string[] parts = version.Trim().Split('.');
        string text = parts.Length > 1 ? parts[0] + "." + parts[1] : parts[0];
        float value;
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 1f;
    }

    /// <summary>
    /// Marks the plan as written in the current data version.
    /// </summary>
    public static void UpdateVersion()
    {
        if (plan != null)
        {
            plan.Version = DataVersion;
        }
    }

    /// <summary>
    /// Links the plan after loading: missing lists are made, each wall and wall face gets its end
    /// vertices, and the walls of each room are the plan's own wall objects.
    /// </summary>
    public static void FillData()
    {
        if (plan == null)
        {
            return;
        }
        Complete(plan);
        foreach (var wall in plan.Walls)
        {
            LinkWall(plan, wall);
        }
        foreach (var room in plan.Rooms)
        {
            if (room.Walls != null)
            {
                for (int i = 0; i < room.Walls.Count; i++)
                {
                    var own = plan.Walls.Find(w => w.Id == room.Walls[i].Id);
                    if (own != null)
                    {
                        room.Walls[i] = own;
                    }
                }
            }
            FillRoomData(plan, room);
        }
    }

    /// <summary>
    /// Links the walls and wall faces of one room of housePlan to housePlan's vertices.
    /// </summary>
    public static void FillRoomData(HousePlan housePlan, PlanRoom room)
    {
        if (room == null)
        {
            return;
        }
        if (room.Walls == null) room.Walls = new List<Wall>();
        if (room.WallSurfaces == null) room.WallSurfaces = new List<Wall>();
        if (room.VertexIds == null) room.VertexIds = new List<string>();
        foreach (var wall in room.Walls)
        {
            LinkWall(housePlan, wall);
        }
        foreach (var face in room.WallSurfaces)
        {
            LinkWall(housePlan, face);
        }
    }

    #endregion

    #region vertices, walls, rooms

    public static void AddVertex(Vertex vertex)
    {
        if (!plan.Vertexs.Exists(v => v.Id == vertex.Id))
        {
            plan.Vertexs.Add(vertex);
        }
        plan.Changed = true;
    }

    public static void RemoveVertex(string id)
    {
        plan.Vertexs.RemoveAll(v => v.Id == id);
        plan.Changed = true;
    }

    public static void AddRoom(PlanRoom room)
    {
        Put(plan.Rooms, room, r => r.Id == room.Id);
        plan.Changed = true;
    }

    /// <summary>
    /// True when the vertex is a corner of one of the plan's rooms.
    /// </summary>
    public static bool IsRoomVertex(Vertex vertex)
    {
        return vertex != null && plan.Rooms.Exists(r => r.VertexIds != null && r.VertexIds.Contains(vertex.Id));
    }

    /// <summary>
    /// True when the wall runs along one of the plan's rooms.
    /// </summary>
    public static bool IsRoomWall(Wall wall)
    {
        return wall != null && plan.Rooms.Exists(r => r.Walls != null && r.Walls.Exists(w => w == wall || w.Id == wall.Id));
    }

    /// <summary>
    /// Every wall face of every room, each once.
    /// </summary>
    public static List<Wall> AllWallSurfaces()
    {
        var faces = new List<Wall>();
        var ids = new HashSet<string>();
        foreach (var room in plan.Rooms)
        {
            if (room.WallSurfaces == null) continue;
            foreach (var face in room.WallSurfaces)
            {
                if (ids.Add(face.Id))
                {
                    faces.Add(face);
                }
            }
        }
        return faces;
    }

    /// <summary>
    /// Id of the wall face of the plan wall id; the id itself when it is already a face id, and
    /// an empty string when neither.
    /// </summary>
    public static string GetWallFaceId(string id)
    {
        return GetWallFaceId(plan, id);
    }

    public static string GetWallFaceId(HousePlan housePlan, string id)
    {
        var wall = housePlan.Walls == null ? null : housePlan.Walls.Find(w => w.Id == id);
        if (wall != null)
        {
            return wall.WallFaceId ?? string.Empty;
        }
        if (housePlan.Rooms != null && housePlan.Rooms.Exists(r => r.WallSurfaces != null && r.WallSurfaces.Exists(f => f.Id == id)))
        {
            return id;
        }
        return string.Empty;
    }

    /// <summary>
    /// The wall faces of a room (with their end vertices), in ring order.
    /// </summary>
    public static List<Wall> GetWallList(string roomid)
    {
        var room = plan.Rooms.Find(r => r.Id == roomid);
        if (room == null)
        {
            return new List<Wall>();
        }
        FillRoomData(plan, room);
        return room.WallSurfaces;
    }

    /// <summary>
    /// Turns a wall face round: its start and end change places.
    /// </summary>
    public static void ReverseWallFace(string id)
    {
        foreach (var face in AllWallSurfaces())
        {
            if (face.Id != id) continue;
            string startId = face.StartId;
            Vertex start = face.StartVertex;
            face.StartId = face.EndId;
            face.StartVertex = face.EndVertex;
            face.EndId = startId;
            face.EndVertex = start;
        }
        plan.Changed = true;
    }

    /// <summary>
    /// The rooms that have one of the given wall faces.
    /// </summary>
    public static List<PlanRoom> FindWallRoomIn(List<string> wallFaceIds)
    {
        return plan.Rooms.FindAll(r => r.WallSurfaces != null && r.WallSurfaces.Exists(f => wallFaceIds.Contains(f.Id)));
    }

    /// <summary>
    /// Inner outline of a room (the floor inside the walls), as plan points.
    /// </summary>
    public static Vector2[] GetRoomMeshV(string id)
    {
        var room = plan.Rooms.Find(r => r.Id == id);
        if (room == null)
        {
            return new Vector2[0];
        }
        return Singleton<RoomManager>.Instance.GetRoomInner(room).ToArray();
    }

    /// <summary>
    /// Usable floor area of the plan: the area inside the walls of every room but the outdoor
    /// space.
    /// </summary>
    public static float InnerArea()
    {
        float area = 0f;
        foreach (var room in plan.Rooms)
        {
            if (room.Name == RoomManager.OutdoorName) continue;
            area += MyMathf.Ploygon_Area(Singleton<RoomManager>.Instance.GetRoomInner(room).ToArray());
        }
        return area;
    }

    /// <summary>
    /// Counts of bedrooms and studies (室), halls (厅), bathrooms (卫) and kitchens (厨), from the
    /// room names.
    /// </summary>
    public static int[] GetHouseLayout()
    {
        int[] layout = new int[4];
        foreach (var room in plan.Rooms)
        {
            string name = room.Name ?? string.Empty;
            if (name.Contains("卧") || name.Contains("书房") || name.EndsWith("室")) layout[0]++;
            else if (name.Contains("厅")) layout[1]++;
            else if (name.Contains("卫")) layout[2]++;
            else if (name.Contains("厨")) layout[3]++;
        }
        return layout;
    }

    #endregion

    #region doorways and structural parts

    /// <summary>
    /// Turns a doorway a quarter turn further (four steps make a full turn).
    /// </summary>
    public static void RotateDoorway(string id)
    {
        var doorway = plan.Doorways.Find(d => d.Id == id);
        if (doorway == null) return;
        doorway.AngleRotate = (doorway.AngleRotate + 1) % 4;
        plan.Changed = true;
    }

    /// <summary>
    /// Swaps the side a door opens to.
    /// </summary>
    public static void MirrorDoorway(string id)
    {
        var doorway = plan.Doorways.Find(d => d.Id == id);
        if (doorway == null) return;
        doorway.Mirror = !doorway.Mirror;
        plan.Changed = true;
        SetDoorway(id);
    }

    /// <summary>
    /// Shows a changed doorway again: its 2D widget and, when the house is built, its 3D door.
    /// </summary>
    public static void SetDoorway(string id)
    {
        var doorway = plan.Doorways.Find(d => d.Id == id);
        if (doorway == null) return;
        Dictionary<string, DoorwayController> controllers;
        if (Singleton<DoorwayManager>.Instance.doorways.TryGetValue(planInfo.Id, out controllers) && controllers.ContainsKey(id))
        {
            controllers[id].UpdateView();
        }
        Singleton<OperationHandler>.Instance.AddHandleDic(id, new OperationHandler.Param(doorway, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
    }

    /// <summary>
    /// The 2D object of a structural part; null when there is none.
    /// </summary>
    public static Transform GetStructuralPart(string id)
    {
        return string.IsNullOrEmpty(id) ? null : Singleton<DataController>.Instance.StructuralPartParent.Find(id);
    }

    /// <summary>
    /// Id of the structural part the object belongs to (itself or a parent); null when it belongs
    /// to none.
    /// </summary>
    public static string GetStructuralPartId(GameObject go)
    {
        Transform parent = Singleton<DataController>.Instance.StructuralPartParent;
        for (Transform t = go ? go.transform : null; t != null; t = t.parent)
        {
            if (t.parent == parent || plan.StructuralParts.Exists(s => s.Id == t.name))
            {
                return t.name;
            }
        }
        return null;
    }

    #endregion

    #region decoration

    public static List<Goods> DecorateList(string roomId)
    {
        return plan.DecorateList.FindAll(m => m.RoomId == roomId);
    }

    public static Goods GetDecorateItem(string id)
    {
        return plan.DecorateList.Find(m => m.Id == id);
    }

    /// <summary>
    /// Adds the item, or replaces the one with the same id.
    /// </summary>
    public static void AddDecorateItem(Goods item)
    {
        Put(plan.DecorateList, item, m => m.Id == item.Id);
        plan.Changed = true;
    }

    public static void UpdateDecorateItem(Goods item)
    {
        AddDecorateItem(item);
    }

    /// <summary>
    /// Deletes the item with the id, or the group (a group ungrouped or removed).
    /// </summary>
    public static void DeleteDecorateItem(string id)
    {
        plan.DecorateList.RemoveAll(m => m.Id == id);
        plan.GroupsList?.RemoveAll(g => g.Id == id);
        plan.Changed = true;
    }

    /// <summary>
    /// The item groups of a room; null when the plan has no groups at all.
    /// </summary>
    public static List<DecorateItemsGroup> GetGroupItem(string roomid)
    {
        if (plan.GroupsList == null)
        {
            return null;
        }
        return plan.GroupsList.FindAll(g => g.RoomId == roomid);
    }

    public static void SaveGroupitem(DecorateItemsGroup item)
    {
        if (plan.GroupsList == null)
        {
            plan.GroupsList = new List<DecorateItemsGroup>();
        }
        Put(plan.GroupsList, item, g => g.Id == item.Id);
        plan.Changed = true;
    }

    /// <summary>
    /// Syncs the asset details of every item a plan uses, then calls back.
    /// </summary>
    public static void SyncAssetDetails(HousePlan housePlan, Action callback)
    {
        var items = new List<AssetSubItem>();
        var ids = new HashSet<string>();
        if (housePlan.DecorateList != null)
        {
            foreach (var goods in housePlan.DecorateList)
            {
                if (!string.IsNullOrEmpty(goods.StyleId) && ids.Add(goods.StyleId))
                {
                    items.Add(new AssetSubItem { Id = goods.StyleId });
                }
            }
        }
        if (items.Count == 0)
        {
            if (callback != null) callback();
            return;
        }
        AssetHelper.SyncAssetDetails(items, success =>
        {
            if (callback != null) callback();
        });
    }

    /// <summary>
    /// Stores a shape built in the model editor as a decoration of the plan (under the model's
    /// name) and uploads its configuration.
    /// </summary>
    public static void SubmitDecorAsset(string name, string attachId, Vector3 size, PolygonConfig config, AssetType assetType, AttachLayer layer)
    {
        if (plan.Decors == null)
        {
            plan.Decors = new List<DecorAsset>();
        }
        var asset = plan.Decors.Find(d => d.Id == name);
        if (asset == null)
        {
            asset = new DecorAsset { Id = name, Members = new List<string>() };
            plan.Decors.Add(asset);
        }
        asset.AssetStyleId = name;
        asset.AttachId = attachId;
        plan.Changed = true;

        string text = XXTEA.NetEncrypt(JsonMapper.ToJson(config), StorageHelper.Key);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
        Lanvafen.HouseBox.APIHelper.AddPlanAsset(name, size.ToString("F3"), string.Empty, string.Empty, string.Empty, string.Empty,
            WebConfigHelper.GetAssetTypeId(assetType), bytes, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods),
            WebConfigHelper.GetAttachLayerId(layer), (result, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    AssetHelper.SetDirty(name);
                }
            });
    }

    /// <summary>
    /// Builds the model-editor shapes of the plan (its polygon decorations).
    /// </summary>
    public static void LoadPolygonAssets()
    {
        if (plan.Decors == null)
        {
            return;
        }
        foreach (var asset in plan.Decors.ToArray())
        {
            if (string.IsNullOrEmpty(asset.AssetStyleId)) continue;
            DecorAsset current = asset;
            AssetHelper.LoadPolygonAsset(plan.Id, current.AssetStyleId, (status, progress) =>
            {
                if (status == AssetStatus.Failed)
                {
                    Debug.LogWarning("Polygon asset " + current.AssetStyleId + " of " + current.Id + " could not be loaded.");
                }
            }, config =>
            {
                AssetAttribute attribute = AssetHelper.GetAssetAttribute(current.AssetStyleId);
                int layer = attribute != null && attribute.Layer == AttachLayer.DD ? GlobalValue.layerToDD : GlobalValue.layerToDM;
                Singleton<BuiderModelManager>.Instance.UploadPoly(current, config, layer);
            });
        }
    }

    /// <summary>
    /// Drops the model-editor shape name from the plan.
    /// </summary>
    public static void DeletePolygon(string name)
    {
        if (plan.Decors != null)
        {
            plan.Decors.RemoveAll(d => d.Id == name);
        }
        plan.DecorateList.RemoveAll(g => g.Id == name);
        plan.Changed = true;
    }

    #endregion

    #region lighting

    /// <summary>
    /// The stored lights of one item (lights are kept under their item's id).
    /// </summary>
    public static List<Lighting> FindLightings(string id)
    {
        return plan.Lights.FindAll(l => l.Id == id);
    }

    public static Lighting GetLighting(string id)
    {
        return plan.Lights.Find(l => l.Id == id);
    }

    /// <summary>
    /// The lights of the items standing in a room.
    /// </summary>
    public static List<Lighting> GetLightings(string roomId)
    {
        var items = new HashSet<string>();
        foreach (var goods in plan.DecorateList)
        {
            if (goods.RoomId == roomId) items.Add(goods.Id);
        }
        return plan.Lights.FindAll(l => items.Contains(l.Id));
    }

    /// <summary>
    /// Stores a light, replacing the one of the same item and node.
    /// </summary>
    public static void WriteLighting(Lighting light)
    {
        Put(plan.Lights, light, l => l.Id == light.Id && l.Node == light.Node);
        plan.Changed = true;
    }

    public static void WriteLightings(List<Lighting> lights)
    {
        foreach (var light in lights)
        {
            WriteLighting(light);
        }
    }

    public static void DeleteLighting(string id)
    {
        plan.Lights.RemoveAll(l => l.Id == id);
        plan.Changed = true;
    }

    /// <summary>
    /// Lights edited in the light panels: their stored copies take the new settings, and so do
    /// the scene's lights (LightItem.LightsBehavious, as the picked item's light panel does).
    /// </summary>
    public static void ChangingLights(List<Lighting> lights)
    {
        WriteLightings(lights);
        if (planInfo != null) planInfo.Modified = true;
        foreach (var light in lights)
        {
            (ISingleton<LightManager>.Instance.FindALight(planInfo.Id, light.Id) as LightItem)?.LightsBehavious(light);
        }
    }

    #endregion

    #region paving

    public static void AddPavingArea(PavingArea area)
    {
        Put(plan.PavingAreas, area, a => a.Id == area.Id);
        plan.Changed = true;
    }

    public static void RemovePavingArea(PavingArea area)
    {
        plan.PavingAreas.RemoveAll(a => a == area || a.Id == area.Id);
        plan.Changed = true;
    }

    /// <summary>
    /// Deletes the paving area id, or every paving on the surface id, with the pavings attached
    /// to those in turn.
    /// </summary>
    public static void DeletePavingArea(string id)
    {
        var removed = plan.PavingAreas.FindAll(a => a.Id == id || a.AttachId == id);
        foreach (var area in removed)
        {
            plan.PavingAreas.Remove(area);
        }
        foreach (var area in removed)
        {
            if (area.Id != id)
            {
                DeletePavingArea(area.Id);
            }
        }
        plan.Changed = true;
    }

    /// <summary>
    /// Shows the pavings stored on a surface that are not shown yet.
    /// </summary>
    public static void LoadPavingArea(string attachId)
    {
        var manager = Singleton<PavingAreaManager>.Instance;
        foreach (var area in plan.PavingAreas.FindAll(a => a.AttachId == attachId))
        {
            if (manager.areas.ContainsKey(planInfo.Id) && manager.areas[planInfo.Id].ContainsKey(area.Id))
            {
                continue;
            }
            manager.InstantiatePaving(area);
        }
    }

    /// <summary>
    /// True when the vertex is a corner of a paving area.
    /// </summary>
    public static bool IsPavingVertex(Vertex vertex)
    {
        return vertex != null && plan.PavingAreas.Exists(a => a.Vertexs != null && a.Vertexs.Exists(v => v.Id == vertex.Id));
    }

    /// <summary>
    /// The paving areas of one surface (attachId, the surface object's name), its base area first,
    /// then their bands, which attach to an area's id.
    /// </summary>
    public static List<PavingArea> SurfaceAreas(string attachId)
    {
        List<PavingArea> areas = plan.PavingAreas.FindAll(a => a.AttachId == attachId);
        areas.AddRange(plan.PavingAreas.FindAll(a => areas.Exists(b => b.Id == a.AttachId)));
        return areas;
    }

    /// <summary>
    /// Every edge of the paving areas of one surface, with their bands (SurfaceAreas).
    /// </summary>
    public static List<LineSeg> AllLineSeg(string attachId)
    {
        var lines = new List<LineSeg>();
        foreach (var area in SurfaceAreas(attachId))
        {
            if (area.Lines != null) lines.AddRange(area.Lines);
        }
        return lines;
    }

    #endregion

    #region helpers

    /// <summary>
    /// Name under which StorageHelper keeps the local copy of a plan.
    /// </summary>
    public static string CacheName(string planId)
    {
        return "houseplan" + planId;
    }

    private static HousePlan NewPlan(string id)
    {
        var housePlan = new HousePlan
        {
            Id = id,
            Version = DataVersion,
            FloorHeight = WALL.WallHeight,
            SunLight = new SunLight { Time = 9, Position = new IVector2(1f, 0f), Intensity = 1f, Color = (IColor)Color.white },
            EnvironmentSettings = new List<EnvironmentSetting>()
        };
        Complete(housePlan);
        if (ConfigHelper.EnvironmentProfile != null && ConfigHelper.EnvironmentProfile.Environments != null)
        {
            foreach (var config in ConfigHelper.EnvironmentProfile.Environments)
            {
                housePlan.EnvironmentSettings.Add(config);
            }
        }
        return housePlan;
    }

    /// <summary>
    /// Gives a plan every list it lacks (old or hand-written plans may leave them out).
    /// </summary>
    private static void Complete(HousePlan housePlan)
    {
        if (housePlan.Vertexs == null) housePlan.Vertexs = new List<Vertex>();
        if (housePlan.Walls == null) housePlan.Walls = new List<Wall>();
        if (housePlan.Rooms == null) housePlan.Rooms = new List<PlanRoom>();
        if (housePlan.Doorways == null) housePlan.Doorways = new List<Doorway>();
        if (housePlan.StructuralParts == null) housePlan.StructuralParts = new List<StructuralPart>();
        if (housePlan.PavingAreas == null) housePlan.PavingAreas = new List<PavingArea>();
        if (housePlan.DecorateList == null) housePlan.DecorateList = new List<Goods>();
        if (housePlan.Lights == null) housePlan.Lights = new List<Lighting>();
        if (housePlan.GroupsList == null) housePlan.GroupsList = new List<DecorateItemsGroup>();
        if (housePlan.Decors == null) housePlan.Decors = new List<DecorAsset>();
        if (housePlan.AssetHistories == null) housePlan.AssetHistories = new List<AssetChangeHistory>();
        if (housePlan.EnvironmentSettings == null) housePlan.EnvironmentSettings = new List<EnvironmentSetting>();
        if (housePlan.SunLight == null) housePlan.SunLight = new SunLight { Time = 9, Position = new IVector2(1f, 0f), Intensity = 1f };
        if (housePlan.FloorHeight <= 0f) housePlan.FloorHeight = WALL.WallHeight;
    }

    /// <summary>
    /// Puts item in place of the first entry that same matches, or adds it at the end.
    /// </summary>
    private static void Put<T>(List<T> list, T item, Predicate<T> same)
    {
        int index = list.FindIndex(same);
        if (index >= 0)
        {
            list[index] = item;
        }
        else
        {
            list.Add(item);
        }
    }

    private static void LinkWall(HousePlan housePlan, Wall wall)
    {
        if (wall == null || housePlan.Vertexs == null) return;
        var start = housePlan.Vertexs.Find(v => v.Id == wall.StartId);
        var end = housePlan.Vertexs.Find(v => v.Id == wall.EndId);
        if (start != null) wall.StartVertex = start;
        if (end != null) wall.EndVertex = end;
    }

    private static EnvironmentConfig EnvironmentOfPlan()
    {
        int time = plan.SunLight != null ? plan.SunLight.Time : 9;
        EnvironmentSetting setting = plan.EnvironmentSettings == null ? null : plan.EnvironmentSettings.Find(m => Mathf.RoundToInt(m.Time) == time);
        EnvironmentConfig config;
        bool preset = ConfigHelper.EnvironmentProfile != null && ConfigHelper.EnvironmentProfile.Environments != null
            && ConfigHelper.EnvironmentProfile.Environments.Exists(m => m.Time == time);
        if (setting != null && preset)
        {
            config = setting;
        }
        else if (preset)
        {
            config = ConfigHelper.EnvironmentProfile.Environments.Find(m => m.Time == time);
        }
        else
        {
            // No preset for this time: the plan's own setting (or a plain daylight one) is used.
            config = new EnvironmentConfig
            {
                Name = time.ToString(),
                Time = time,
                SunColor = setting != null && setting.SunColor != null ? (Color)setting.SunColor : Color.white,
                SunIntensity = setting != null ? setting.SunIntensity : 1f,
                AmbientColor = setting != null && setting.AmbientColor != null ? (Color)setting.AmbientColor : Color.gray,
                SkyboxTint = setting != null && setting.SkyboxTint != null ? (Color)setting.SkyboxTint : Color.white,
                SkyboxExposure = setting != null ? setting.SkyboxExposure : 1f,
                SkyboxId = setting != null ? setting.SkyboxId : string.Empty,
                SkyboxRotation = setting != null ? setting.SkyboxRotation : 0f
            };
        }
        ApplySkybox(config);
        return config;
    }

    private static void ApplySkybox(EnvironmentConfig config)
    {
        config.SkyboxMaterial = Skybox;
        if (config.Skybox != null)
        {
            config.SkyboxMaterial.SetTexture("_Tex", config.Skybox);
        }
        config.SkyboxMaterial.SetColor("_Tint", config.SkyboxTint);
        config.SkyboxMaterial.SetFloat("_Exposure", config.SkyboxExposure);
        config.SkyboxMaterial.SetFloat("_Rotation", config.SkyboxRotation);
    }

    private static Material NewSkyboxMaterial()
    {
        return new Material(Shader.Find("Skybox/Cubemap"));
    }

    #endregion
}
