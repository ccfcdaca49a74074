using System;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 门窗洞
    /// </summary>
    public class Doorway
    {
        /// <summary>
        /// 唯一id
        /// </summary>
        private string id;
        /// <summary>
        /// 所在墙体id
        /// </summary>
        private string wallid;
        /// <summary>
        /// 门窗类型
        /// </summary>
        private int type;
        /// <summary>
        /// 墙面位置-顶部中间点
        /// </summary>
        private IVector2 position;
        /// <summary>
        /// 距离本墙靠近的点位位置
        /// </summary>
        private float distance;
        /// <summary>
        /// 模型尺寸
        /// </summary>
        private IVector3 size;
        /// <summary>
        /// 避免被擦除，权重要大
        /// </summary>
        private float weight;
        /// <summary>
        /// 是否是默认的朝向 true:默认 false:镜像
        /// </summary>
        private bool mirror;
        /// <summary>
        /// 自身旋转角度（用于免打孔门）
        /// </summary>
        private int anglerotate;

        /// <summary>
        /// Opening in a wall, tied to its wall through WallId.
        /// </summary>
        public string Id { get => id; set => id = value; }
        public string WallId { get => wallid; set => wallid = value; }
        public int Type { get => type; set => type = value; }
        /// <summary>
        /// Top-middle point of the opening on the wall face, not its center.
        /// </summary>
        public IVector2 Position { get => position; set => position = value; }
        /// <summary>
        /// Distance measured from the wall end point this opening lies nearest.
        /// </summary>
        public float Distance { get => distance; set => distance = value; }
        public IVector3 Size { get => size; set => size = value; }
        /// <summary>
        /// Kept large so the opening is not erased.
        /// </summary>
        public float Weight { get => weight; set => weight = value; }
        /// <summary>
        /// True keeps the default facing and false is the mirrored one, the reverse of what the
        /// name suggests.
        /// </summary>
        public bool Mirror { get => mirror; set => mirror = value; }
        /// <summary>
        /// Self rotation in whole degrees, used for doors that need no drilling.
        /// </summary>
        public int AngleRotate { get => anglerotate; set => anglerotate = value; }
    }
}
