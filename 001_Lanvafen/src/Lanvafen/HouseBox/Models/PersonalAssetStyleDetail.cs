using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// A style of a user upload in full: its style config (encrypted JSON text) and the bundle
    /// files the style needs. Styles may share files.
    /// </summary>
    public class PersonalAssetStyleDetail
    {
        #region Fields
        private string id;
        private string config;
        private List<BundleInfo> files;
        #endregion

        #region Constructors
        public PersonalAssetStyleDetail() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Config { get { return this.config; } set { this.config = value; } }
        public List<BundleInfo> Files { get { return this.files; } set { this.files = value; } }
        #endregion
    }
}
