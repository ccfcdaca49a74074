/*
 * A page of personal assets: a Count and a list of PersonalAsset items. Count is stored separately
 * and is not derived from Items.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class PersonalAssets
    {
        #region Fields
        private int count;
        private List<PersonalAsset> items;
        #endregion

        #region Constructors
        public PersonalAssets() { }
        #endregion

        #region Properties
        public int Count { get { return this.count; } set { this.count = value; } }
        public List<PersonalAsset> Items { get { return this.items; } set { this.items = value; } }
        #endregion
    }
}
