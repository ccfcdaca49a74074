/*
 * Stair parameters: width, step count, height, angle and radius, plus a flag for building the
 * sides.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProStair:LowPoly
    {
        float width = new float();
        int steps = new int();
        bool buildsides=new bool();
        float height= new float();
        float angle = new float();
        float radius= new float();

        [UIRange(0.2f, 10f)]
        public float Width { get => width; set => width = value; }
        /// <summary>
        /// Steps takes integer bounds, 2 to 30.
        /// </summary>
        [UIRange(2, 30)]
        public int Steps { get => steps; set => steps = value; }
        
        /// <summary>
        /// BuildSides has no UIRange and defaults to false.
        /// </summary>
        public bool BuildSides { get => buildsides; set => buildsides = value; }
        [UIRange(0.2f, 10f)]
        public float Height { get => height; set => height = value; }
        /// <summary>
        /// Angle may be 0, unlike the other bounded floats here, whose floor is 0.2.
        /// </summary>
        [UIRange(0f, 360f)]
        public float Angle { get => angle; set => angle = value; }
        [UIRange(0.2f, 10f)]
        public float Radius { get => radius; set => radius = value; }
    }
}
