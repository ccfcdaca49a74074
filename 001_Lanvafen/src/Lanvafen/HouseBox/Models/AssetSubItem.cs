/*
 * A minimal reference made of an id string and a flag string. AssetStyleDetail.Members holds a
 * list of these, and both values are plain settable properties.
 */
namespace Lanvafen.HouseBox.Models
{
    public class AssetSubItem
    {
        #region Fields
        private string id;
        private string flag;
        #endregion

        #region Constructors
        public AssetSubItem() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Flag { get { return this.flag; } set { this.flag = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
