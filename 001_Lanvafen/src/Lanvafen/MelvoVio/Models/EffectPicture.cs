/*
 * Describes one picture of a design: its index, title, description, thumbnail and full image, the
 * room it belongs to, whether it is the cover, and panorama fields with a position, angle, type
 * and image list. Gallery and DesignWorkInfo each hold a list of these.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class EffectPicture
    {
        /// <summary>
        /// 对应图片下标
        /// </summary>
        int id;
        /// <summary>
        /// 图片标题
        /// </summary>
        private string name;
        /// <summary>
        /// 图片说明
        /// </summary>
        private string description;
        /// <summary>
        /// 略缩图地址
        /// </summary>
        private string thumb;
        /// <summary>
        /// 图片地址
        /// </summary>
        private string picture;
        /// <summary>
        /// 房间ID
        /// </summary>
        private string roomid;
        /// <summary>
        /// 展示图复用户
        /// </summary>
        private bool iscover;
        /// <summary>
        /// 全景图下载地址- 壁纸结果组，第一个个位置，必须加入原图
        /// </summary>
        private int panoid;
        /// <summary>
        /// 全景图下载地址 - 原图地址
        /// </summary>
        private string panolink;
        /// <summary>
        /// 全景图组结果
        /// </summary>
        private List<string> panoimgs;
        /// <summary>
        /// 全景图位置
        /// </summary>
        private IVector3 position;
        /// <summary>
        /// 全景图的角度
        /// </summary>
        private IVector3 angle;
        /// <summary>
        /// 全景图类型 
        /// </summary>
        private int panotype;
        /// <summary>
        /// 全景图是否本地 
        /// </summary>
        private bool local;
        /// <summary>
        /// 全景图大小 
        /// </summary>
        private string size;
        /// <summary>
        /// 全景图链接
        /// </summary>
        private string link;

        /// <summary>
        /// Every property is a direct get and set of its field with no validation. Local and
        /// IsCover start false, PanoId and PanoType start at 0, Size is kept as text rather than a
        /// number, and PanoImgs stays null until a list is assigned.
        /// </summary>
        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Description { get => description; set => description = value; }
        public string Thumb { get => thumb; set => thumb = value; }
        public string Picture { get => picture; set => picture = value; }
        public string RoomId { get => roomid; set => roomid = value; }
        public bool IsCover { get => iscover; set => iscover = value; }
        public int PanoId { get => panoid; set => panoid = value; }
        public string PanoLink { get => panolink; set => panolink = value; }
        public List<string> PanoImgs { get => panoimgs; set => panoimgs = value; }
        public IVector3 Position { get => position; set => position = value; }
        public IVector3 Angle { get => angle; set => angle = value; }
        public int PanoType { get => panotype; set => panotype = value; }
        public bool Local { get => local; set => local = value; }
        public string Size { get => size; set => size = value; }
        public string Link { get => link; set => link = value; }
    }
}
