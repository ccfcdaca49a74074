using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 房间: a closed ring of plan vertices with the walls along it and the inner wall faces
    /// (WallSurfaces) that the 3D house decorates.
    /// </summary>
    public class Room
    {
        private string id;
        private string name;
        private List<string> vertexids;
        private List<Wall> walls;
        private List<Wall> wallsurfaces;
        private IVector2 midvert;
        private IVector2 size;

        public Room()
        {
        }

        public string Id { get => id; set => id = value; }
        /// <summary>
        /// Room name shown on the plan ("未命名" for a new room, "室外空间" for the outdoor space).
        /// </summary>
        public string Name { get => name; set => name = value; }
        /// <summary>
        /// Outline vertex ids in ring order; the last one connects back to the first.
        /// </summary>
        public List<string> VertexIds { get => vertexids; set => vertexids = value; }
        /// <summary>
        /// The walls along the outline, one per pair of neighbouring vertices.
        /// </summary>
        public List<Wall> Walls { get => walls; set => walls = value; }
        /// <summary>
        /// Inner wall faces; straight runs of walls with the same width and height share one face.
        /// </summary>
        public List<Wall> WallSurfaces { get => wallsurfaces; set => wallsurfaces = value; }
        /// <summary>
        /// Offset of the room name label from the room centre.
        /// </summary>
        public IVector2 MidVert { get => midvert; set => midvert = value; }
        public IVector2 Size { get => size; set => size = value; }
    }
}
