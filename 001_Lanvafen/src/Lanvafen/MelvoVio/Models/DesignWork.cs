/*
 * Describes one design work as a list entry: an id, a display name, a thumbnail, the designer's
 * name and avatar, and three counters. DesignWorks wraps a list of these together with a count.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class DesignWork
    {
        private int id;
        /// <summary>
        /// 名称
        /// </summary>
        private string name;
        /// <summary>
        /// 略缩图片地址
        /// </summary>
        private string thumb;
        /// <summary>
        /// 设计师
        /// </summary>
        private string designer;
        /// <summary>
        /// 设计师头像
        /// </summary>
        private string designeravatar;
        /// <summary>
        /// 浏览数
        /// </summary>
        private int browsers;
        /// <summary>
        /// 收藏数
        /// </summary>
        private int favorites;
        /// <summary>
        /// 评论数量
        /// </summary>
        private int comments;

        /// <summary>
        /// Each property reads and writes its backing field with no checks. The three int counters
        /// start at 0 and also accept negative values, and the strings stay null until set.
        /// </summary>
        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Thumb { get => thumb; set => thumb = value; }
        public string Designer { get => designer; set => designer = value; }
        public string DesignerAvatar { get => designeravatar; set => designeravatar = value; }
        public int Browsers { get => browsers; set => browsers = value; }
        public int Favorites { get => favorites; set => favorites = value; }
        public int Comments { get => comments; set => comments = value; }
    }
}
