/*
 * Describes one style of an asset in full: identity, lists of attribute ids, category, type, layer
 * and auth codes, size, angle and config as text, a modify time as text, a master bundle with
 * further bundles, and member sub-items. Every member is a settable property over a private field
 * with no checks, so the lists start null and the ints start at 0 until set.
 */
using System;
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class AssetStyleDetail
    {
        #region Fields
        private string id;
        private string name;
        private string assetid;
        private List<int> assetattributes;
        private List<int> styleattributes;
        private int category;
        /// <summary>
        /// Size and Angle are strings, so turning them into numbers happens outside this class.
        /// </summary>
        private string size;
        private string angle;
        private string config;
        private int type;
        private int layerid;
        private int authtype;
        private string modifytime;
        /// <summary>
        /// MasterFile is kept apart from Files, and nothing here says whether Files also contains
        /// it.
        /// </summary>
        private BundleInfo masterfile;
        private List<BundleInfo> files;
        /// <summary>
        /// Members holds AssetSubItem entries, which carry only an id and a flag, not
        /// AssetStyleMember objects.
        /// </summary>
        private List<AssetSubItem> members;
        #endregion

        #region Constructors
        public AssetStyleDetail() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string AssetId { get { return this.assetid; } set { this.assetid = value; } }
        public List<int> AssetAttributes { get { return this.assetattributes; } set { this.assetattributes = value; } }
        public List<int> StyleAttributes { get { return this.styleattributes; } set { this.styleattributes = value; } }
        public int Category { get { return this.category; } set { this.category = value; } }
        public string Size { get { return this.size; } set { this.size = value; } }
        public string Angle { get { return this.angle; } set { this.angle = value; } }
        public string Config { get { return this.config; } set { this.config = value; } }
        public int Type { get { return this.type; } set { this.type = value; } }
        public int LayerId { get { return this.layerid; } set { this.layerid = value; } }
        public int AuthType { get { return this.authtype; } set { this.authtype = value; } }
        public string ModifyTime { get { return this.modifytime; } set { this.modifytime = value; } }
        public BundleInfo MasterFile { get { return this.masterfile; } set { this.masterfile = value; } }
        public List<BundleInfo> Files { get { return this.files; } set { this.files = value; } }
        public List<AssetSubItem> Members { get { return this.members; } set { this.members = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
