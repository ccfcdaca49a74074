/*
 * Places one asset inside a group: an id, a style id, and Position, Angle and Scale as IVector3
 * values. Angle here is a full three-component vector, unlike the single float Angle of
 * DecorAssetDetail. All of them are plain properties with no checks.
 */
namespace Lanvafen.HouseBox.Models
{
    public class GroupAsset
    {
        #region Fields
        private string id;
        private string styleid;
        private IVector3 position;
        private IVector3 angle;
        private IVector3 scale;
        #endregion

        #region Constructors
        public GroupAsset() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string StyleId { get { return this.styleid; } set { this.styleid = value; } }
        public IVector3 Position { get { return this.position; } set { this.position = value; } }
        public IVector3 Angle { get { return this.angle; } set { this.angle = value; } }
        public IVector3 Scale { get { return this.scale; } set { this.scale = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
