using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Swept shape: a profile carried along Track (plan points relative to the house model). The
    /// base type itself (LowPoly type 100) is a slab OnceHeight thick hanging below the floor
    /// height; the templates derive from it and add the sizes of their profiles. Restore in
    /// BuiderModelController reads Details back into these properties.
    /// </summary>
    public class LoftingBase : LowPoly
    {
        private List<IVector2> track = new List<IVector2>();
        private float onceHeight = 0.1f;

        public LoftingBase()
        {
            Type = LowPolyType.BASE;
        }

        /// <summary>
        /// Plan points of the path, relative to the house model's ground position.
        /// </summary>
        public List<IVector2> Track { get => track; set => track = value; }

        [UIRange(0.01f, 10f)]
        public float OnceHeight { get => onceHeight; set => onceHeight = value; }

        /// <summary>
        /// The track as plan points; a saved shape whose Track is empty takes it from the
        /// vertices of its PolyMesh (x, y), as the builder stores it.
        /// </summary>
        public List<UnityEngine.Vector2> TrackPoints()
        {
            var points = new List<UnityEngine.Vector2>();
            if ((track == null || track.Count == 0) && PolyMesh != null && PolyMesh.Vertices != null)
            {
                foreach (IVector3 v in PolyMesh.Vertices)
                {
                    points.Add(new UnityEngine.Vector2(v.X, v.Y));
                }
                return points;
            }
            if (track != null)
            {
                foreach (IVector2 v in track)
                {
                    points.Add(v);
                }
            }
            return points;
        }

        /// <summary>
        /// Copies id, transform and mesh of a saved record onto this shape and reads the sizes out
        /// of its Details in the order BuiderModelController.SetParam writes them.
        /// </summary>
        protected void CopyFrom(LowPoly poly, params System.Action<float>[] sizes)
        {
            Id = poly.Id;
            Position = poly.Position;
            Rotation = poly.Rotation;
            Scale = poly.Scale;
            PolyMesh = poly.PolyMesh;
            Details = poly.Details;
            if (poly.Details != null)
            {
                for (int i = 0; i < sizes.Length && i < poly.Details.Count; i++)
                {
                    sizes[i](poly.Details[i]);
                }
            }
            Track = new List<IVector2>();
            foreach (UnityEngine.Vector2 v in TrackPoints())
            {
                Track.Add(v);
            }
        }

        /// <summary>
        /// A saved record of type 100 as a base slab: Details [OnceHeight].
        /// </summary>
        public static LoftingBase FromLowPoly(LowPoly poly)
        {
            if (poly == null) return null;
            if (poly is LoftingBase same) return same;
            var result = new LoftingBase();
            result.CopyFrom(poly, v => result.OnceHeight = v);
            result.Type = poly.Type;
            return result;
        }
    }
}
