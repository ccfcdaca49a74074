/*
 * Plain data record pairing an integer Id with a Link string, both stored and returned without
 * checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class WebFileAddress
    {
        private int id;
        private string link;
        public WebFileAddress() { }

        public int Id
        {
            set { id = value; }
            get { return id; }
        }

        public string Link
        {
            set { link = value; }
            get { return link; }
        }
    }
}
