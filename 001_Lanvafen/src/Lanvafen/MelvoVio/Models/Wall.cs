/*
 * Plain data record for a wall: id, type, line type, angle, width, height, the ids of its start
 * and end points and of its wall face, plus internal references to the resolved start and end
 * vertices. Setting StartId or EndId leaves the vertex references unchanged, because the two are
 * stored separately. GetPos and GetLength compute the midpoint and the distance from the vertex
 * references only.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class Wall
    {
        private string id;
        private int type;
        private int lineType;
        private float angle;
        private float width;
        private float height;
        private string startid;
        private string endid;
        private string wallfaceid;
        /// <summary>
        /// Reachable only inside the assembly through the internal properties; GetPos and GetLength
        /// read their Data, so a null vertex makes either method throw NullReferenceException.
        /// </summary>
        private Vertex startvertex;
        private Vertex endvertex;
        public Wall() { }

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

        public int LineType
        {
            set { lineType = value; }
            get { return lineType; }
        }

        public float Angle
        {
            set { angle = value; }
            get { return angle; }
        }

        public float Width
        {
            set { width = value; }
            get { return width; }
        }

        public float Height
        {
            set { height = value; }
            get { return height; }
        }

        public string StartId
        {
            set { startid = value; }
            get { return startid; }
        }

        public string EndId
        {
            set { endid = value; }
            get { return endid; }
        }

        public string WallFaceId
        {
            set { wallfaceid = value; }
            get { return wallfaceid; }
        }

        internal Vertex StartVertex
        {
            set { startvertex = value; }
            get { return startvertex; }
        }

        internal Vertex EndVertex
        {
            set { endvertex = value; }
            get { return endvertex; }
        }

        /// <summary>
        /// Middle of the wall on the ground plane (2D X/Y become x/z), from the resolved end
        /// vertices, so StartVertex and EndVertex must be set.
        /// </summary>
        public Vector3 GetPos()
        {
            // Example: if ToV3 gives (0,0,0) and (4,0,2), the result is (2,0,1).
            return (StartVertex.Data.ToV3() + EndVertex.Data.ToV3()) * 0.5f;
        }

        /// <summary>
        /// Distance between the resolved end vertices.
        /// </summary>
        public float GetLength()
        {
            return Vector3.Distance(StartVertex.Data.ToV3(), EndVertex.Data.ToV3());
        }
    }
}
