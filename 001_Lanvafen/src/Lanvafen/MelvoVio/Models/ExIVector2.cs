/*
 * Places an IVector2 on the ground plane, mapping X to x and Y to z at zero height.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public static class ExIVector2
    {
        public static Vector3 ToV3(this IVector2 v2)
        {
            return new Vector3(v2.X, 0f, v2.Y);
        }
    }
}
