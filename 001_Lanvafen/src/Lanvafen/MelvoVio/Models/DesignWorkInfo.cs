/*
 * Holds the full record for one design work. It has the same identity, designer and counter fields
 * as DesignWork, plus a link, the designer's user id, a description and a list of EffectPicture
 * entries.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class DesignWorkInfo
    {
        private int id;
        private string link;
        private string name;
        private string designeruserid;
        private string designer;
        private string designeravatar;
        private int browsers;
        private int favorites;
        private int comments;
        /// <summary>
        /// 图片说明
        /// </summary>
        private string description;
        private List<EffectPicture> gallerys;

        public int Id { get => id; set => id = value; }
        public string Link { get => link; set => link = value; }
        public string Name { get => name; set => name = value; }
        public string DesignerUserId { get => designeruserid; set => designeruserid = value; }
        public string Designer { get => designer; set => designer = value; }
        public string DesignerAvatar { get => designeravatar; set => designeravatar = value; }
        public int Browsers { get => browsers; set => browsers = value; }
        public int Favorites { get => favorites; set => favorites = value; }
        public int Comments { get => comments; set => comments = value; }
        public string Description { get => description; set => description = value; }
        /// <summary>
        /// Gallerys is null until assigned rather than an empty list, so callers must check it
        /// before enumerating. The getter returns the stored list itself, so adding to it changes
        /// this object.
        /// </summary>
        public List<EffectPicture> Gallerys { get => gallerys; set => gallerys = value; }
    }
}
