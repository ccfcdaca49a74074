/*
 * Holds a style variant inside GoodsDetail.Styles. It has the same fields as GoodsStyle, except
 * that its parts are GoodsItem entries and it also stores a GoodsId.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class GoodsStyleDetail
    {
        private string id;
        private string name;
        private int styletypeid;//款式ID
        private int colortypeid;//颜色ID
        private string sku;//SKU编号
        private string thumb;
        private float price;// 价格
        private List<GoodsItem> parts;// 组成物品的ID列表
        /// <summary>
        /// goodsId starts null, and nothing here checks it against the owning GoodsDetail, whose Id
        /// is an int rather than a string.
        /// </summary>
        private string goodsId;
        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public int StyleTypeId { get => styletypeid; set => styletypeid = value; }
        public int ColorTypeId { get => colortypeid; set => colortypeid = value; }
        public string SKU { get => sku; set => sku = value; }
        public string Thumb { get => thumb; set => thumb = value; }
        public float Price { get => price; set => price = value; }
        public List<GoodsItem> Parts { get => parts; set => parts = value; }
        public string GoodsId { get => goodsId; set => goodsId = value; }
    }
}
