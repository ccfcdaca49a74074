namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 结构构件: a fixed part of the building drawn on the plan. Type: 0 free wall, 1 column,
    /// 2 flue, 3 beam, 4 wall hole.
    /// </summary>
    public class StructuralPart
    {
        private string id;
        private int type;
        private IVector3 position;
        private IVector3 size;
        private float angle;
        private string attachid;

        public StructuralPart()
        {
        }

        public string Id { get => id; set => id = value; }
        public int Type { get => type; set => type = value; }
        /// <summary>
        /// Centre of the part: X and Z on the plan, Y the height of its base.
        /// </summary>
        public IVector3 Position { get => position; set => position = value; }
        /// <summary>
        /// Length (X), width (Y) and height (Z).
        /// </summary>
        public IVector3 Size { get => size; set => size = value; }
        /// <summary>
        /// Rotation about the vertical axis, in degrees.
        /// </summary>
        public float Angle { get => angle; set => angle = value; }
        /// <summary>
        /// Id of the room the part stands in; empty when it stands in no room.
        /// </summary>
        public string AttachId { get => attachid; set => attachid = value; }
    }
}
