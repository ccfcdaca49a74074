/*
 * Plain data record pairing an integer Id with a Name, stored and returned by properties without
 * checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class TagItem
    {
        private int id;
        private string name;
        public TagItem()  { }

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
    }
}
