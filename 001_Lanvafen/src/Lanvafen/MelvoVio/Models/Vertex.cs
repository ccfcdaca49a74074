namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 顶点: one corner point of the plan, referred to by walls and rooms through its id.
    /// </summary>
    public class Vertex
    {
        private string id;
        private IVector2 data;

        public Vertex()
        {
        }

        /// <summary>
        /// A vertex with a new id at the given point.
        /// </summary>
        public Vertex(IVector2 data) : this(GUIDUtility.GUID, data)
        {
        }

        public Vertex(string id, IVector2 data)
        {
            this.id = id;
            this.data = data;
        }

        public string Id { get => id; set => id = value; }
        /// <summary>
        /// Plan position (X, Y); the wall and room code changes it in place when a point moves.
        /// </summary>
        public IVector2 Data { get => data; set => data = value; }
    }
}
