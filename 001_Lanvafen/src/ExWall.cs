using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Measures of a plan wall read through the current plan.
/// </summary>
public static class ExWall
{
    /// <summary>
    /// Length of the wall between its end vertices (looked up in the plan when not linked).
    /// </summary>
    public static float GetLength(Wall wall)
    {
        Vector2 start = wall.StartVertex != null ? (Vector2)wall.StartVertex.Data : HousePlanHelper.Plan.GetVertexData(wall.StartId);
        Vector2 end = wall.EndVertex != null ? (Vector2)wall.EndVertex.Data : HousePlanHelper.Plan.GetVertexData(wall.EndId);
        return Vector2.Distance(start, end);
    }
}
