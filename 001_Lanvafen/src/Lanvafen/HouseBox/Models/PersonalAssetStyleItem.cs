namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// A style of a user upload as the upload list shows it. GoodsId names the shop details
    /// bound to the style (empty when none are bound).
    /// </summary>
    public class PersonalAssetStyleItem
    {
        #region Fields
        private string id;
        private string name;
        private string thumb;
        private string goodsid;
        #endregion

        #region Constructors
        public PersonalAssetStyleItem() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Thumb { get { return this.thumb; } set { this.thumb = value; } }
        public string GoodsId { get { return this.goodsid; } set { this.goodsid = value; } }
        #endregion
    }
}
