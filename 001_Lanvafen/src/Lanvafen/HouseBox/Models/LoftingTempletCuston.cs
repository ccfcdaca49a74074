using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Lofting profile drawn by the user (type 999). PolyMesh.UVs hold the sampled outline in
    /// metres (the profile that is swept), PolyMesh.Tangents the editable vertices, and Track the
    /// path the profile follows.
    /// </summary>
    public class LoftingTempletCuston : LoftingBase
    {
        public LoftingTempletCuston()
        {
            Type = LowPolyType.CUSTON;
        }

        /// <summary>
        /// The drawn profile as plan points (empty when no outline was drawn).
        /// </summary>
        public List<UnityEngine.Vector2> Profile()
        {
            var points = new List<UnityEngine.Vector2>();
            if (PolyMesh != null && PolyMesh.UVs != null)
            {
                foreach (IVector2 uv in PolyMesh.UVs)
                {
                    points.Add(uv);
                }
            }
            return points;
        }
    }
}
