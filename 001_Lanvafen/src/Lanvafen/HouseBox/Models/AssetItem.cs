namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// One entry of an asset list page (a style of an asset): what a library card shows. The full
    /// detail is fetched by Id and Flag through AssetHelper.SyncAssetDetail.
    /// </summary>
    public class AssetItem
    {
        #region Fields
        private string id;
        private string flag;
        private string name;
        private string thumb;
        #endregion

        #region Constructors
        public AssetItem() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Flag { get { return this.flag; } set { this.flag = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Thumb { get { return this.thumb; } set { this.thumb = value; } }
        #endregion
    }
}
