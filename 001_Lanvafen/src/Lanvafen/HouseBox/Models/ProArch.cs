/*
 * Parameters for an arch: sweep angle, radius, width, thickness and subdivision count. Every field
 * starts at 0, since new float() and new int() both give 0.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProArch : LowPoly
    {
        private float angle = new float();
        private float radius = new float();
        private float width = new float();
        private float thickness = new float();
        private int subdiv = new int();

        /// <summary>
        /// UIRange carries the bounds, 10 to 360 for Angle; the setter itself stores any value
        /// without clamping.
        /// </summary>
        [UIRange(10f, 360f)]
        public float Angle { get => angle; set => angle = value; }
        [UIRange(0.2f, 10f)]
        public float Radius { get => radius; set => radius = value; }
        [UIRange(0.2f, 2f)]
        public float Width { get => width; set => width = value; }
        [UIRange(0.2f, 2f)]
        public float Thickness { get => thickness; set => thickness = value; }
        [UIRange(3f, 10f)]
        public int Subdiv { get => subdiv; set => subdiv = value; }
    }
}
