/*
 * Summarises one personal asset: an id, a name, an int status with a tips string, a list of tag
 * ids and a list of style items. Status and Tips have the same names and types as the pair in
 * AssetProcessingStatus, and PersonalAssets wraps a list of these objects with a count.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class PersonalAsset
    {
        #region Fields
        private string id;
        private string name;
        private int status;
        private string tips;
        private List<int> tagids;
        private List<PersonalAssetStyleItem> styles;
        #endregion

        #region Constructors
        public PersonalAsset() { }
        #endregion

        #region Properties
        
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public int Status { get { return this.status; } set { this.status = value; } }
        public string Tips { get { return this.tips; } set { this.tips = value; } }
        public List<int> TagIds { get { return this.tagids; } set { this.tagids = value; } }
        public List<PersonalAssetStyleItem> Styles { get { return this.styles; } set { this.styles = value; } }
        #endregion
    }
}
