using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Splicing info of a modular goods style (ModelPartsTool.ReplacePart): the style's id and, for
    /// each part slot of the model, the name of the part put in it.
    /// </summary>
    public class ModelStyle
    {
        private string id;
        private string name;
        private Dictionary<string, string> parts;

        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        /// <summary>Slot name to part name.</summary>
        public Dictionary<string, string> Parts { get => parts; set => parts = value; }
    }
}
