/*
 * Holds the listing data of one house plan: access and display flags, names and ids for city,
 * estate and house layout, pictures, area, scale, cost, descriptions, timestamps, a link and a
 * tag. Each property is a plain get and set over its field, so values are stored exactly as
 * assigned and nothing keeps the paired ids and names in step.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 户型方案
    /// </summary>
    public class HousePlanInfo
    {
        private string id;

        /// <summary>
        /// Modified is internal and defaults to false. Nothing here sets it, so it changes only
        /// when other code in the assembly assigns it.
        /// </summary>
        private bool modified;
        /// <summary>
        /// 访问级别 0私有，1公开
        /// </summary>
        private int accesslevel;
        /// <summary>
        /// 是否置顶 0：否， 1：是
        /// </summary>
        private int topped;
        /// <summary>
        /// 是否删除 0：未删除，1：删除
        /// </summary>
        private bool removed;
        /// <summary>
        /// 方案截图
        /// </summary>
        private string thumb;
        /// <summary>
        /// 所在城市
        /// </summary>
        private int cityid;
        /// <summary>
        /// 方案名称
        /// </summary>
        private string name;
        /// <summary>
        /// 小区ID
        /// </summary>
        private int estateid;
        /// <summary>
        /// 小区名称
        /// </summary>
        private string estatename;
        /// <summary>
        /// 户型ID
        /// </summary>
        private int houselayoutid;
        /// <summary>
        /// 户型名称
        /// </summary>
        private string houselayoutname;
        /// <summary>
        /// 户型图
        /// </summary>
        private string houselayout;
        /// <summary>
        /// 套内使用面积
        /// </summary>
        private float innerarea;
        /// <summary>
        /// 风格标识
        /// </summary>
        private int styleid;
        /// <summary>
        /// 平面图
        /// </summary>
        private string picture;
        /// <summary>
        /// 缩放比例
        /// </summary>
        private float scale;
        /// <summary>
        /// 铺装说明
        /// </summary>
        private string unitplan;
        /// <summary>
        /// 预算费用
        /// </summary>
        private int cost;
        /// <summary>
        /// 设计说明
        /// </summary>
        private string description;
        /// <summary>
        /// 修改时间
        /// </summary>
        private string modifytime;
        /// <summary>
        /// 创建时间
        /// </summary>
        private string createtime;
        /// <summary>
        /// 方案链接，平面和白模生成的链接
        /// </summary>
        private string link;

        /// <summary>
        /// 标签
        /// </summary>
        private string tag;

        public string Id { get => id; set => id = value; }
        internal bool Modified { get => modified; set => modified = value; }
        /// <summary>
        /// AccessLevel and Topped are ints, so they accept any number, and an unset info reads 0.
        /// Removed is a bool, so it can only be true or false.
        /// </summary>
        public int AccessLevel { get => accesslevel; set => accesslevel = value; }
        public int Topped { get => topped; set => topped = value; }
        public bool Removed { get => removed; set => removed = value; }
        public string Thumb { get => thumb; set => thumb = value; }
        public int CityId { get => cityid; set => cityid = value; }
        public string Name { get => name; set => name = value; }
        public int EstateId { get => estateid; set => estateid = value; }
        public string EstateName { get => estatename; set => estatename = value; }
        /// <summary>
        /// HouseLayoutId is an int, like HouseLayout.Id, while the HouseLayout property here is a
        /// string, not a HouseLayout object. Nothing ties the id, the name and the string together.
        /// </summary>
        public int HouseLayoutId { get => houselayoutid; set => houselayoutid = value; }
        public string HouseLayoutName { get => houselayoutname; set => houselayoutname = value; }
        public string HouseLayout { get => houselayout; set => houselayout = value; }
        /// <summary>
        /// InnerArea and Scale are floats and Cost is an int. None is checked for sign or range,
        /// and each reads 0 when unset.
        /// </summary>
        public float InnerArea { get => innerarea; set => innerarea = value; }
        public int StyleId { get => styleid; set => styleid = value; }
        public string Picture { get => picture; set => picture = value; }
        public float Scale { get => scale; set => scale = value; }
        public string UnitPlan { get => unitplan; set => unitplan = value; }
        public int Cost { get => cost; set => cost = value; }
        public string Description { get => description; set => description = value; }
        /// <summary>
        /// ModifyTime and CreateTime are strings, not DateTime values, so the caller must do any
        /// parsing or ordering by time on the text.
        /// </summary>
        public string ModifyTime { get => modifytime; set => modifytime = value; }
        public string CreateTime { get => createtime; set => createtime = value; }
        public string Link { get => link; set => link = value; }
        public string Tag { get => tag; set => tag = value; }
    }
}
