using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// One node of a named tree (an id, a display name and its child nodes).
    /// </summary>
    public class TreeDataModel
    {
        private string id;
        private string name;
        private List<TreeDataModel> children = new List<TreeDataModel>();

        public TreeDataModel()
        {
        }

        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public List<TreeDataModel> Children { get => children; set => children = value; }
    }
}
