using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Top level of the goods category tree, holding its second-level categories.
    /// </summary>
    public class FirstLevel
    {
        private int id;
        private string name;
        private string alias;
        private List<SecondLevel> secondlevels;

        public FirstLevel()
        {
        }

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Alias { get => alias; set => alias = value; }
        public List<SecondLevel> SecondLevels { get => secondlevels; set => secondlevels = value; }
    }
}
