/*
 * Plain data record with an integer id, a name, a layer, an integer resource type and an alias,
 * each exposed through a get/set property that stores the value as given. The strings stay null
 * until they are assigned.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class ThirdLevel
    {
        private int id;
        private string name;
        private string layer;
        private int restype;
        private string alias;
        public ThirdLevel()  { }

        public int Id
        {
            set { id = value; }
            get { return id; }
        }

        public string Name
        {
            set { name = value; }
            get { return name; }
        }

        public string Layer
        {
            set { layer = value; }
            get { return layer; }
        }

        public int ResType
        {
            set { restype = value; }
            get { return restype; }
        }

        public string Alias
        {
            set { alias = value; }
            get { return alias; }
        }
    }
}
