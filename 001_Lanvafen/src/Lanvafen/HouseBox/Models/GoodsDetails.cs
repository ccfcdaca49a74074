namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// The shop details bound to a goods style: SKU, price, purchase link and brand (with its
    /// series). Price is a number here; the editor keeps it as text.
    /// </summary>
    public class GoodsDetails
    {
        #region Fields
        private string id;
        private string sku;
        private float price;
        private string link;
        private int brandid;
        private string brandname;
        private int brandsortid;
        private string brandsortname;
        #endregion

        #region Constructors
        public GoodsDetails() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string SKU { get { return this.sku; } set { this.sku = value; } }
        public float Price { get { return this.price; } set { this.price = value; } }
        public string Link { get { return this.link; } set { this.link = value; } }
        public int BrandId { get { return this.brandid; } set { this.brandid = value; } }
        public string BrandName { get { return this.brandname; } set { this.brandname = value; } }
        public int BrandSortId { get { return this.brandsortid; } set { this.brandsortid = value; } }
        public string BrandSortName { get { return this.brandsortname; } set { this.brandsortname = value; } }
        #endregion
    }
}
