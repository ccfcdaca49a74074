/*
 * Groups the pictures for one plan: a plan id, a name, a layout, a style and a list of
 * EffectPicture entries.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Gallery
    {
        private string planid;
        /// <summary>
        /// 名称，第一个定义为平面图
        /// </summary>
        private string name;
        /// <summary>
        /// 布局方式，第一个定义为平面图
        /// </summary>
        private string layout;
        /// <summary>
        /// 风格名称，第一个定义为平面图
        /// </summary>
        private string style;
        /// <summary>
        /// 其他照相机效果图列表
        /// </summary>
        private List<EffectPicture> pictures;

        public string PlanId { get => planid; set => planid = value; }
        public string Name { get => name; set => name = value; }
        public string Layout { get => layout; set => layout = value; }
        public string Style { get => style; set => style = value; }
        /// <summary>
        /// Pictures is null until assigned. The getter returns the stored list itself, so adding to
        /// it changes this Gallery.
        /// </summary>
        public List<EffectPicture> Pictures { get => pictures; set => pictures = value; }
    }
}
