using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// The config of a group asset: each member style with its place, turn and scale inside the
    /// group.
    /// </summary>
    public class GroupConfig : AssetConfig
    {
        #region Fields
        private List<GroupAsset> assets;
        #endregion

        #region Constructors
        public GroupConfig() { }
        #endregion

        #region Properties
        public List<GroupAsset> Assets { get { return this.assets; } set { this.assets = value; } }
        #endregion
    }
}
