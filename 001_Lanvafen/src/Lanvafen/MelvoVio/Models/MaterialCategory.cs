using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A category of the material library, with the entries below it.
    /// </summary>
    public class MaterialCategory
    {
        private int id;
        private string name;
        private string alias;
        private List<ThirdLevel> children;

        public MaterialCategory()
        {
        }

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Alias { get => alias; set => alias = value; }
        public List<ThirdLevel> Children { get => children; set => children = value; }
    }
}
