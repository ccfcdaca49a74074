/*
 * Torus parameters: row and column counts, radius, tube thickness, a smoothing flag and two sweep
 * angles, with every field starting at 0 or false.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProTorus : LowPoly
    {
        int inrows = new int();
        int incolumns = new int();
        float radius = new float();
        float thickness = new float();
        bool insmooth = new bool();
        float inhorizontalcircumference= new float();
        float inverticalcircumference= new float();

        /// <summary>
        /// Row and column counts are both bounded 20 to 40.
        /// </summary>
        [UIRange(20, 40)]
        public int InRows { get => inrows; set => inrows = value; }
        [UIRange(20, 40)]
        public int InColumns { get => incolumns; set => incolumns = value; }
        [UIRange(0.2f, 10f)]
        public float Radius { get => radius; set => radius = value; }
        [UIRange(0.2f, 2f)]
        public float Thickness { get => thickness; set => thickness = value; }
        /// <summary>
        /// InSmooth carries no range attribute.
        /// </summary>
        public bool InSmooth { get => insmooth; set => insmooth = value; }
        /// <summary>
        /// Both circumference values use the same 10 to 360 bounds as ProArch.Angle.
        /// </summary>
        [UIRange(10f, 360f)]
        public float InHorizontalCircumference { get => inhorizontalcircumference; set => inhorizontalcircumference = value; }
        [UIRange(10f, 360f)]
        public float InVerticalCircumference { get => inverticalcircumference; set => inverticalcircumference = value; }
    }
}
