using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 软装物品
    /// </summary>
    public class Goods
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        private string id;
        /// <summary>
        /// 组ID
        /// </summary>
        private List<string> members;
        /// <summary>
        /// 物品自身放置方向，生成物品产生后物品自身也会旋转
        /// </summary>
        private IVector3 itemdir;
        /// <summary>
        /// 排序值 = 空间类型 * 1000 + 排序号
        /// </summary>
        private int sortid;
        /// <summary>
        /// 用于重建物品版本，大于等于2.0.0才加入此字段
        /// </summary>
        private string goodsid;
        /// <summary>
        /// 所在房间Id
        /// </summary>
        private string roomid;
        /// <summary>
        /// 物品吸附位置 平面图、顶部 ，...
        /// </summary>
        private string attachid;
        /// <summary>
        /// 物品位置
        /// </summary>
        private IVector3 position;
        /// <summary>
        /// 物品角度
        /// </summary>
        private IVector3 angle;
        /// <summary>
        /// 物品缩放 1倍
        /// </summary>
        private IVector3 scale;
        /// <summary>
        /// 归一化前的实际尺寸
        /// </summary>
        private IVector3 size;
        /// <summary>
        /// 物品图层
        /// </summary>
        private int layer;
        /// <summary>
        /// 物品资源地址
        /// </summary>
        private string path;
        /// <summary>
        /// 资源类别  0： 默认老资源，1：Assetbundle整包模式，2：Assetbundle分色模式
        /// </summary>
        private int restype;
        /// <summary>
        /// 样式ID
        /// </summary>
        private string styleid;
        /// <summary>
        /// 物品配置信息，如镜像了门的开启方向 0 右侧开启，1 左侧开启 
        /// </summary>
        private string modelconfig;
        /// <summary>
        ///  自定义材质的Id
        /// </summary>
        private List<IMaterial> materials;
        /// <summary>
        /// 扩展参数
        /// </summary>
        private string param;

        /// <summary>
        /// Furnishing item placed in a plan.
        /// </summary>
        public string Id { get => id; set => id = value; }
        /// <summary>
        /// Ids of the group members.
        /// </summary>
        public List<string> Members { get => members; set => members = value; }
        /// <summary>
        /// Facing the item is placed with; the item also turns itself once it is generated.
        /// </summary>
        public IVector3 ItemDir { get => itemdir; set => itemdir = value; }
        /// <summary>
        /// Sort value is space type * 1000 + order number, so space type 3 with order 12 gives
        /// 3012.
        /// </summary>
        public int SortId { get => sortid; set => sortid = value; }
        /// <summary>
        /// Used to rebuild items; only written from data version 2.0.0 on, so older data leaves it
        /// null.
        /// </summary>
        public string GoodsId { get => goodsid; set => goodsid = value; }
        public string RoomId { get => roomid; set => roomid = value; }
        /// <summary>
        /// Surface the item snaps to, such as the floor plan or the ceiling.
        /// </summary>
        public string AttachId { get => attachid; set => attachid = value; }
        public IVector3 Position { get => position; set => position = value; }
        public IVector3 Angle { get => angle; set => angle = value; }
        /// <summary>
        /// 1 means original size.
        /// </summary>
        public IVector3 Scale { get => scale; set => scale = value; }
        /// <summary>
        /// Real size before normalization.
        /// </summary>
        public IVector3 Size { get => size; set => size = value; }
        public int Layer { get => layer; set => layer = value; }
        public string Path { get => path; set => path = value; }
        /// <summary>
        /// 0 is an old-style resource, 1 an AssetBundle whole pack, 2 an AssetBundle split by
        /// color.
        /// </summary>
        public int ResType { get => restype; set => restype = value; }
        public string StyleId { get => styleid; set => styleid = value; }
        /// <summary>
        /// Holds model settings, such as the opening side of a mirrored door, 0 opening right and 1
        /// opening left.
        /// </summary>
        public string ModelConfig { get => modelconfig; set => modelconfig = value; }
        public List<IMaterial> Materials { get => materials; set => materials = value; }
        public string Param { get => param; set => param = value; }
    }
}
