/*
 * Pairs a count with a list of AssetItem objects, both plain settable properties. Count is stored
 * on its own and is not tied to Items.Count.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class AssetItems
    {
        #region Fields
        private int count;
        private List<AssetItem> items;
        #endregion

        #region Constructors
        public AssetItems() { }
        #endregion

        #region Properties
        public int Count { get { return this.count; } set { this.count = value; } }
        public List<AssetItem> Items { get { return this.items; } set { this.items = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
