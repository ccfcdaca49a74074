/*
 * Plain data record for a surface: a string id, an integer type, a list of IVector3 points, an
 * IVector2 size and an attach id, each behind a get/set property with no checks. Point returns the
 * stored list itself, so edits made through it change this surface.
 */
using System.Collections.Generic;
namespace Lanvafen.MelvoVio.Models
{
    public class Surface
    {
        private string id;
        private int type;
        private List<IVector3> point;
        private IVector2 size;
        private string attachid;
        public Surface()  { }

        public string Id
        {
            set { id = value; }
            get { return id; }
        }

        public int Type
        {
            set { type = value; }
            get { return type; }
        }

        public List<IVector3> Point
        {
            set { point = value; }
            get { return point; }
        }

        public IVector2 Size
        {
            set { size = value; }
            get { return size; }
        }

        public string AttachId
        {
            set { attachid = value; }
            get { return attachid; }
        }
    }
}
