/*
 * Describes a house layout entry with an int id, a name, a float area, a layout string and a
 * thumbnail, all stored without checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HouseLayout
    {
        private int id;
        private string name;
        private float area;
        private string layout;
        private string thumb;

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public float Area { get => area; set => area = value; }
        public string Layout { get => layout; set => layout = value; }
        public string Thumb { get => thumb; set => thumb = value; }
    }
}
