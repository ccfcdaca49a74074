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
    }
}
