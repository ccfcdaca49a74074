using System.Collections.Generic;
using House.Wall;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 3D house of one plan: the "Homes/&lt;plan id&gt;" object with its Walls, Floor, Ceiling, Rooms,
/// Faces, Lights and Probes parts, and the 3D walls built from the plan's wall faces.
/// </summary>
public class HouseType
{
    /// <summary>
    /// Scene path of the house shown now ("Homes/&lt;plan id&gt;"); part paths are built on it.
    /// </summary>
    public static string House = "Homes";
    /// <summary>
    /// Floor height of the house last built.
    /// </summary>
    public static float Height = WALL.WallHeight;
    /// <summary>
    /// Middle of the outline of the house last built, on the ground.
    /// </summary>
    public static Vector3 housetypecenter;

    /// <summary>
    /// Hidden houses are parked this far along z; HomePlan.ShowPlan moves the shown one back.
    /// </summary>
    public const float HiddenOffset = 1000f;

    public GameObject HouseObj;
    public string houseid;
    public float storeyheight;
    /// <summary>
    /// Floor of the outdoor space, if one was made.
    /// </summary>
    public GameObject vfloor;
    public List<WinDoorWall> walls = new List<WinDoorWall>();
    public List<Map_Side> mapsides = new List<Map_Side>();

    public HouseType()
    {
        storeyheight = Height;
    }

    /// <summary>
    /// Makes the (still hidden) house object of the plan with its empty parts and the sun.
    /// </summary>
    public void InitHouse(string planid)
    {
        houseid = planid;
        GameObject homes = GameObject.Find("Homes");
        if (!homes)
        {
            homes = new GameObject("Homes");
        }
        Transform old = homes.transform.Find(planid);
        HouseObj = old ? old.gameObject : new GameObject(planid);
        HouseObj.transform.SetParent(homes.transform, false);
        HouseObj.transform.position = new Vector3(0, 0, HiddenOffset);
        foreach (string part in new[] { "Walls", "Floor", "Ceiling", "Rooms", "Faces", "Lights", "Probes" })
        {
            DataController.Ensure(HouseObj.transform, part);
        }
        Transform lights = HouseObj.transform.Find("Lights");
        if (!lights.Find("Sun"))
        {
            var sun = new GameObject("Sun");
            sun.transform.SetParent(lights, false);
            // The light sits in a child: LightN turns the sun by turning the children of "Sun".
            var beam = new GameObject("Directional Light");
            beam.transform.SetParent(sun.transform, false);
            var light = beam.AddComponent<Light>();
            light.type = LightType.Directional;
            beam.transform.localRotation = Quaternion.Euler(45f, -90f, 0f);
        }
        if (!lights.Find("FilllightSFX"))
        {
            new GameObject("FilllightSFX").transform.SetParent(lights, false);
        }
        House = "Homes/" + planid;
        storeyheight = HousePlanHelper.Plan != null ? HousePlanHelper.FloorHeight : Height;
    }

    /// <summary>
    /// Builds the 3D walls of the plan: one side per wall face (DataManager.GetRemoteWallData),
    /// sides meeting at one point share a node, and each side becomes a WinDoorWall with its
    /// doors and windows.
    /// </summary>
    public void HouseTypeConstruct(string planid)
    {
        List<Wall> faces = HousePlanHelper.AllWallSurfaces();
        // Walls built again keep their objects (SimpleWall.InstantiateWall and DoorWay take them
        // up again), so the finishes and doors attached to them stay valid.
        ClearHouse(faces.ConvertAll(f => f.Id));
        storeyheight = HousePlanHelper.FloorHeight;
        Height = storeyheight;
        int count = DataManager.GetWallCount();
        var nodes = new List<Map_Node>();
        for (int i = 0; i < count; i++)
        {
            WallParameter parameter = DataManager.GetRemoteWallData(i);
            // The ends are taken from the face's own vertices, so sides meeting at a corner share
            // exactly one node.
            Vector2 a = HousePlanHelper.Plan.GetVertexData(faces[i].StartId);
            Vector2 b = HousePlanHelper.Plan.GetVertexData(faces[i].EndId);
            if (Vector2.Distance(a, b) > 0.0001f)
            {
                parameter.angle = MyMathf.GetDegree(a, b, Vector2.right);
            }
            var side = new Map_Side(parameter);
            side.sideid = i;
            side.Attach(SharedNode(nodes, new Vector3(a.x, a.y, 0f)), 1);
            side.Attach(SharedNode(nodes, new Vector3(b.x, b.y, 0f)), 2);
            side.sideangle = parameter.angle;
            mapsides.Add(side);
        }
        foreach (var side in mapsides)
        {
            var wall = new WinDoorWall(side);
            wall.CreateWall();
            walls.Add(wall);
        }
        foreach (var wall in walls)
        {
            var close = new List<Map_Side>();
            foreach (var s in wall.mside.mapnode1.belongtos)
            {
                if (s != wall.mside) close.Add(s);
            }
            foreach (var s in wall.mside.mapnode2.belongtos)
            {
                if (s != wall.mside && !close.Contains(s)) close.Add(s);
            }
            wall.CloseWall(close);
        }
        housetypecenter = Center();
    }

    /// <summary>
    /// The 3D wall built for the wall face id; null when there is none.
    /// </summary>
    public WinDoorWall FindWall(string wallid)
    {
        return walls.Find(w => w.wpm.id == wallid);
    }

    /// <summary>
    /// A doorway was added on the plan: its door or window goes into the wall that holds it.
    /// </summary>
    public void CreateDoorWay(Doorway doorway)
    {
        var wall = WallOf(doorway.WallId);
        if (wall != null)
        {
            wall.CreateDoorway(doorway);
        }
    }

    /// <summary>
    /// A doorway changed: it is moved to its (possibly new) wall and its size and place are
    /// updated.
    /// </summary>
    public void ChangeDoorWay(Doorway doorway)
    {
        OnUpdateDoorWay(doorway.Id, doorway.WallId, null);
    }

    public void DeleteDoorWay(Doorway doorway)
    {
        foreach (var wall in walls)
        {
            if (wall.FindDoorway(doorway.Id) != null)
            {
                wall.RemoveDoorWay(doorway.Id);
            }
        }
    }

    /// <summary>
    /// The door doorid now stands in the wall wallid: it leaves any other wall and is created or
    /// updated in that one, and tagged with roomid when one is given.
    /// </summary>
    public void OnUpdateDoorWay(string doorid, string wallid, string roomid)
    {
        var doorway = HousePlanHelper.Plan.Doorways.Find(d => d.Id == doorid);
        var target = WallOf(wallid);
        foreach (var wall in walls)
        {
            if (wall != target && wall.FindDoorway(doorid) != null)
            {
                wall.RemoveDoorWay(doorid);
            }
        }
        if (doorway == null || target == null)
        {
            return;
        }
        DoorWay door;
        if (target.FindDoorway(doorid) != null)
        {
            door = target.ChangeDoorWay(doorway);
        }
        else
        {
            target.CreateDoorway(doorway);
            door = target.FindDoorway(doorid);
        }
        if (door != null && !string.IsNullOrEmpty(roomid))
        {
            door.Roomid = roomid;
        }
    }

    /// <summary>
    /// A plan wall changed (height, width, place): the 3D wall of its face is built again.
    /// </summary>
    public void ChangeWall(Wall wall)
    {
        string faceid = HousePlanHelper.GetWallFaceId(wall.Id);
        var faces = HousePlanHelper.AllWallSurfaces();
        int index = faces.FindIndex(f => f.Id == faceid);
        if (index < 0)
        {
            return;
        }
        var old = FindWall(faceid);
        if (old != null)
        {
            old.Destroy();
            walls.Remove(old);
            mapsides.Remove(old.mside);
        }
        var side = new Map_Side(DataManager.GetRemoteWallData(index));
        side.sideid = index;
        mapsides.Add(side);
        var rebuilt = new WinDoorWall(side);
        rebuilt.CreateWall();
        walls.Add(rebuilt);
    }

    /// <summary>
    /// The plan was saved under a new id: the house object follows it.
    /// </summary>
    public void SaveAs(string planid)
    {
        bool shown = House == "Homes/" + houseid;
        houseid = planid;
        if (HouseObj)
        {
            HouseObj.name = planid;
        }
        if (shown)
        {
            House = "Homes/" + planid;
        }
    }

    /// <summary>
    /// Removes the 3D walls and the outdoor floor; the house object stays.
    /// </summary>
    public void ClearHouse() => ClearHouse(new List<string>());

    /// <summary>
    /// As ClearHouse, but the walls whose ids are in rebuilt keep their objects.
    /// </summary>
    private void ClearHouse(List<string> rebuilt)
    {
        foreach (var wall in walls)
        {
            if (!rebuilt.Contains(wall.wpm.id)) wall.Destroy();
        }
        walls.Clear();
        mapsides.Clear();
        if (vfloor)
        {
            Object.Destroy(vfloor);
            vfloor = null;
        }
    }

    /// <summary>
    /// Removes the whole house object of the plan.
    /// </summary>
    public void RemoveHouse()
    {
        ClearHouse();
        if (HouseObj)
        {
            Object.Destroy(HouseObj);
            HouseObj = null;
        }
    }

    private WinDoorWall WallOf(string planWallId)
    {
        if (string.IsNullOrEmpty(planWallId))
        {
            return null;
        }
        var wall = FindWall(HousePlanHelper.GetWallFaceId(planWallId));
        return wall ?? FindWall(planWallId);
    }

    private static Map_Node SharedNode(List<Map_Node> nodes, Vector3 point)
    {
        foreach (var node in nodes)
        {
            if (Vector3.Distance(node.vertex, point) < 0.01f)
            {
                return node;
            }
        }
        var created = new Map_Node(point);
        nodes.Add(created);
        return created;
    }

    private Vector3 Center()
    {
        if (mapsides.Count == 0)
        {
            return Vector3.zero;
        }
        Vector3 min = new Vector3(float.MaxValue, 0, float.MaxValue);
        Vector3 max = new Vector3(float.MinValue, 0, float.MinValue);
        foreach (var side in mapsides)
        {
            foreach (var v in new[] { side.vertex1, side.vertex2 })
            {
                min.x = Mathf.Min(min.x, v.x);
                min.z = Mathf.Min(min.z, v.y);
                max.x = Mathf.Max(max.x, v.x);
                max.z = Mathf.Max(max.z, v.y);
            }
        }
        return (min + max) * 0.5f;
    }
}
