/*
 * Holds a product's details: id, name, brand, size, its list of GoodsStyleDetail styles, a status
 * code, usage tips, a copy permission flag and a user id.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 商品详情
    /// </summary>
    public class GoodsDetail
    {
        private int id;
        private string name;
        private string brand;
        private IVector3 size;
        private List<GoodsStyleDetail> styles;// 样式列表
        /// <summary>
        /// 状态 0：异常；1：上架；2：下架
        /// </summary>
        private int status;
        /// <summary>
        /// 物品使用提示信息
        /// </summary>
        private string tips;

        private bool allowcopying;
        private string userid;

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Brand { get => brand; set => brand = value; }
        public IVector3 Size { get => size; set => size = value; }
        public List<GoodsStyleDetail> Styles { get => styles; set => styles = value; }
        /// <summary>
        /// Status is a plain int, so numbers outside the codes in its comment are stored without
        /// error, and an unset detail reads 0. AllowCopying starts false until set.
        /// </summary>
        public int Status { get => status; set => status = value; }
        public string Tips { get => tips; set => tips = value; }
        public bool AllowCopying { get => allowcopying; set => allowcopying = value; }
        public string UserID { get => userid; set => userid = value; }
    }
}
