/*
 * Describes one style variant of a product: its id, name, style and color type ids, SKU,
 * thumbnail, price and a list of PartInfo parts.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 商品样式
    /// </summary>
    public class GoodsStyle
    {
        private string id;
        private string name;
        private int styletypeid;//款式ID
        private int colortypeid;//颜色ID
        private string sku;//SKU编号
        private string thumb;
        private float price;// 价格
        /// <summary>
        /// Parts is null until assigned. GoodsStyleDetail has the same shape, but it holds
        /// GoodsItem parts and adds a goods id.
        /// </summary>
        private List<PartInfo> parts;// 组成物品的ID列表
        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public int StyleTypeId { get => styletypeid; set => styletypeid = value; }
        public int ColorTypeId { get => colortypeid; set => colortypeid = value; }
        public string SKU { get => sku; set => sku = value; }
        public string Thumb { get => thumb; set => thumb = value; }
        public float Price { get => price; set => price = value; }
        public List<PartInfo> Parts { get => parts; set => parts = value; }
    }
}
