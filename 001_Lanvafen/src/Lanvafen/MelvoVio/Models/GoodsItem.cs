using System.Collections.Generic;
using Lanvafen.HouseBox.Models;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A goods item as the decorating code places it: which layer it attaches to (a layer name such
    /// as "DM", "QM", "MD", "CK"), its resource type (3 or less: a surface texture; above 10: a
    /// model), its bundle path, real size, style, model-config key, category number (SortId) and
    /// the parts that come with it.
    /// </summary>
    public class GoodsItem
    {
        private int id;
        private string name;
        private string thumb;
        private string layer;
        private int restype;
        private string bundle;
        private IVector3 size;
        private string styleid;
        private string modelconfig;
        private int sortid;
        private List<GoodsItem> parts;

        public GoodsItem()
        {
        }

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Thumb { get => thumb; set => thumb = value; }
        public string Layer { get => layer; set => layer = value; }
        public int ResType { get => restype; set => restype = value; }
        public string Bundle { get => bundle; set => bundle = value; }
        public IVector3 Size { get => size; set => size = value; }
        public string StyleId { get => styleid; set => styleid = value; }
        /// <summary>
        /// Key of the model config (stored locally under this key, fetched with
        /// GetGoodsModelConfig); empty when the goods has none.
        /// </summary>
        public string ModelConfig { get => modelconfig; set => modelconfig = value; }
        /// <summary>
        /// Category number of the goods.
        /// </summary>
        public int SortId { get => sortid; set => sortid = value; }
        public List<GoodsItem> Parts { get => parts; set => parts = value; }

        /// <summary>
        /// A synced asset detail as a goods item: a new item each time, so changing it leaves the
        /// cached detail alone. The style guid is the StyleId; the numeric Id is the asset id when
        /// that is a number, else 0. A detail not synced yet (no Detail) gives null.
        /// </summary>
        public static implicit operator GoodsItem(AssetDetail detail)
        {
            return FromDetail(detail, 0);
        }

        private static GoodsItem FromDetail(AssetDetail detail, int depth)
        {
            if (detail == null || detail.Detail == null)
            {
                return null;
            }

            AssetStyleDetail style = detail.Detail;
            AssetAttribute attribute = detail.Attribute;
            int assetId;
            int.TryParse(style.AssetId, out assetId);

            GoodsItem goods = new GoodsItem
            {
                Id = assetId,
                Name = style.Name,
                StyleId = style.Id,
                Bundle = style.MasterFile != null ? style.MasterFile.Path : string.Empty,
                ModelConfig = string.IsNullOrEmpty(style.Config) ? string.Empty : style.Id,
                SortId = style.Category,
                Parts = new List<GoodsItem>()
            };
            if (detail.AssetStyles != null)
            {
                AssetStyle listed = detail.AssetStyles.Find(m => m.Id == style.Id);
                goods.Thumb = listed != null ? listed.Thumb : null;
            }

            if (attribute != null)
            {
                goods.Layer = attribute.Layer.ToString();
                goods.ResType = (int)attribute.ResType;
                goods.Size = attribute.Size;
            }
            else
            {
                // Materials carry no attribute: they are surface textures on their layer.
                goods.Layer = WebConfigHelper.GetAttachLayer(style.LayerId).ToString();
                goods.ResType = (int)global::ResType.Texture;
                goods.Size = string.IsNullOrEmpty(style.Size) ? new IVector3() : IVector3.Parse(style.Size);
            }

            // The members of a group are its parts; each one is converted from its own synced
            // detail (members not synced are left out). Nesting is followed a few levels only.
            if (detail.Members != null && depth < 4)
            {
                foreach (AssetSubItem member in detail.Members)
                {
                    GoodsItem part = FromDetail(AssetHelper.GetAssetDetail(member.Id), depth + 1);
                    if (part != null)
                    {
                        goods.Parts.Add(part);
                    }
                }
            }
            return goods;
        }
    }
}
