using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Second level of the goods category tree, found by Alias, holding its third-level entries.
    /// </summary>
    public class SecondLevel
    {
        private int id;
        private string name;
        private string alias;
        private List<ThirdLevel> thirdlevels;

        public SecondLevel()
        {
        }

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Alias { get => alias; set => alias = value; }
        public List<ThirdLevel> ThirdLevels { get => thirdlevels; set => thirdlevels = value; }
    }
}
