/*
 * Describes one bundle file: a guid, a float size, a path, a flag string and an integer type code.
 * AssetStyleDetail and AssetStyleMember use it for their master and extra files, and
 * PersonalAssetDetail uses it for its single file.
 */
using System;

namespace Lanvafen.HouseBox.Models
{
    public class BundleInfo
    {
        #region Fields
        private string guid;
        private float size;
        private string path;
        private string flag;
        private int type;
        #endregion

        #region Constructors
        public BundleInfo() { }
        #endregion

        #region Properties
        public string Guid { get { return this.guid; } set { this.guid = value; } }
        /// <summary>
        /// Size is a float, and this class states no unit for it.
        /// </summary>
        public float Size { get { return this.size; } set { this.size = value; } }
        public string Path { get { return this.path; } set { this.path = value; } }
        public string Flag { get { return this.flag; } set { this.flag = value; } }
        public int Type { get { return this.type; } set { this.type = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
