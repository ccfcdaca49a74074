/*
 * Plain data record for a surface area: an id, a list of sub-area strings, an attach id and a list
 * of IVector3 vertices. The properties store and return values without checks, and the lists stay
 * null until they are assigned.
 */
using System.Collections.Generic;
namespace Lanvafen.MelvoVio.Models
{
    public class SurfaceArea
    {
        private string id;
        private List<string> subareas;
        private string attachid;
        private List<IVector3> vertexs;
        public SurfaceArea()  { }

        public string Id
        {
            set { id = value; }
            get { return id; }
        }

        public List<string> SubAreas
        {
            set { subareas = value; }
            get { return subareas; }
        }

        public string AttachId
        {
            set { attachid = value; }
            get { return attachid; }
        }

        public List<IVector3> Vertexs
        {
            set { vertexs = value; }
            get { return vertexs; }
        }
    }
}
