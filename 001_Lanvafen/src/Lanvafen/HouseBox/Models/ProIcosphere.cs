/*
 * Icosphere parameters, with a narrow subdivision span of 1 to 4 and a radius floor of 0.5.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProIcosphere:LowPoly
    {

        float radius = new float();
        int subdiv = new int();
        [UIRange(0.5f, 10f)]
        public float Radius { get => radius; set => radius = value; }
        [UIRange(1f, 4f)]
        public int Subdiv { get => subdiv; set => subdiv = value; }
    }
}
