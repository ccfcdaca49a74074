/*
 * Holds one style entry of an asset as plain settable properties: text for id, flag, name, thumb,
 * brand, size, explain, goods id and link, plus a float price. Nothing is checked or defaulted, so
 * any unset string stays null and Price stays 0.
 */
namespace Lanvafen.HouseBox.Models
{
    public class AssetStyle
    {
        #region Fields
        private string id;
        private string flag;
        private string name;
        private string thumb;
        private string brand;
        private string size;
        private string explain;
        private float price;
        private string goodsid;
        private string link;
        #endregion

        #region Constructors
        public AssetStyle() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Flag { get { return this.flag; } set { this.flag = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Thumb { get { return this.thumb; } set { this.thumb = value; } }
        public string Brand { get { return this.brand; } set { this.brand = value; } }
        /// <summary>
        /// Size is held as text, not as a vector, so any numbers in it must be parsed by the
        /// caller.
        /// </summary>
        public string Size { get { return this.size; } set { this.size = value; } }
        public string Explain { get { return this.explain; } set { this.explain = value; } }
        public float Price { get { return this.price; } set { this.price = value; } }
        public string GoodsId { get { return this.goodsid; } set { this.goodsid = value; } }
        public string Link { get { return this.link; } set { this.link = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
