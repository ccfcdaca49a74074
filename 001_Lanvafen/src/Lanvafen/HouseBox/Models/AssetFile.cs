/*
 * A model holding one Guid string through a property over a private field, with no logic.
 */
using System;

namespace Lanvafen.HouseBox.Models
{
    public class AssetFile
    {
        #region Fields
        private string guid;
        #endregion

        #region Constructors
        public AssetFile() { }
        #endregion

        #region Properties
        public string Guid { get { return this.guid; } set { this.guid = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
