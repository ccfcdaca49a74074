/*
 * Plain data record pairing a file name with its data held as a string, both plain get/set
 * properties.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class WebFile
    {
        private string filename;
        private string data;
        public WebFile() { }

        public string FileName
        {
            get { return filename; }
            set { filename = value; }
        }

        public string Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
