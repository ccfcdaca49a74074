/*
 * Extension queries on a HousePlan. They filter decorations by room, look up vertices by id, find
 * a wall by its end vertices in either order, and compute a room size from a copied room's
 * outline. The lookups feed RoomSize, which passes the outline to DecorateManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public static class HousePlanExtension
{
    public static List<Goods> DecorateList(this HousePlan housePlan, string roomId)
    {
        return housePlan.DecorateList.FindAll(m => m.RoomId == roomId);
    }
    public static Vector2 GetVertexData(this HousePlan houseplan, string id)
    {
        var vertex = houseplan.Vertexs.Find(v => v.Id == id);

        // A missing id returns GlobalValue.initVec2 instead of null.
        return vertex == null ? GlobalValue.initVec2 : vertex.Data;
    }
    public static Vertex GetVertex(this HousePlan houseplan, string id)
    {
        return houseplan.Vertexs.Find(v => v.Id == id);
    }
    public static Wall GetWall(this HousePlan houseplan, string id1, string id2)
    {
        var walls = houseplan.Walls;
        for (int i = 0, len = walls.Count; i < len; i++)
        {
            // Start and end are matched in either order, so (a, b) and (b, a) find the same wall.
            if ((id1 == walls[i].StartId && id2 == walls[i].EndId) || (id2 == walls[i].StartId && id1 == walls[i].EndId))
            {
                return walls[i];
            }
        }

        return null;
    }

    public static Vector2 RoomSize(this HousePlan plan, string currenroomid, string copyroomId, float version)
    {
        var copyroom = plan.Rooms.Find(m => m.Id == copyroomId);
        if (copyroom != null)
        {
            var mapsides = new List<Map_Side>();
            // Treats the vertex ids as a closed polygon, where (i + 1) % len joins the last vertex
            // to the first. With 4 vertices, i = 3 pairs with 0.
            for (int i = 0, len = copyroom.VertexIds.Count; i < len; i++)
            {
                var wall = plan.GetWall(copyroom.VertexIds[i], copyroom.VertexIds[(i + 1) % len]);
                mapsides.Add(new Map_Side(plan.GetVertexData(copyroom.VertexIds[i])
                    , plan.GetVertexData(copyroom.VertexIds[(i + 1) % len])
                    , wall.Angle
                    , wall.Width));
            }

            var points = new List<Vector3>();
            foreach (var item in copyroom.VertexIds)
            {
                var vector2 = plan.GetVertexData(item);
                // Plan 2D points are placed on the XZ plane with y set to 0. Only x and z of the
                // result are returned.
                points.Add(new Vector3(vector2.x, 0, vector2.y));
            }

            var result = DecorateManager.SampleRoomDataUpgrade(mapsides, currenroomid, version, points);

            return new Vector2(result.x, result.z);
        }
        // An unknown copy-room id gives Vector2.zero.
        return Vector2.zero;
    }
}
