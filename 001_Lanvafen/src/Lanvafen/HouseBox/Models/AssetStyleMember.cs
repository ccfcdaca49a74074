/*
 * Holds one member of a style: an id, a category code, size, angle and config as text, a modify
 * time, a master bundle and a list of further bundles. It shares part of AssetStyleDetail's shape
 * but has no name, attribute lists or members. Every member is a plain property with no checks.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class AssetStyleMember
    {
        #region Fields
        private string id;
        private int category;
        private string size;
        private string angle;
        private string config;
        private string modifytime;
        /// <summary>
        /// As in AssetStyleDetail, MasterFile and Files are set separately.
        /// </summary>
        private BundleInfo masterfile;
        private List<BundleInfo> files;
        #endregion

        #region Constructors
        public AssetStyleMember() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public int Category { get { return this.category; } set { this.category = value; } }
        public string Size { get { return this.size; } set { this.size = value; } }
        public string Angle { get { return this.angle; } set { this.angle = value; } }
        public string Config { get { return this.config; } set { this.config = value; } }
        public string ModifyTime { get { return this.modifytime; } set { this.modifytime = value; } }
        public BundleInfo MasterFile { get { return this.masterfile; } set { this.masterfile = value; } }
        public List<BundleInfo> Files { get { return this.files; } set { this.files = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
