namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// One option of a category attribute (e.g. "KT" 客厅 of the SpaceSort attribute). Categories
    /// refer to options by Id; the code looks options up by Alias.
    /// </summary>
    public class AttributeOption
    {
        #region Fields
        private int id;
        private string name;
        private string alias;
        #endregion

        #region Constructors
        public AttributeOption() { }
        #endregion

        #region Properties
        public int Id { get { return this.id; } set { this.id = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Alias { get { return this.alias; } set { this.alias = value; } }
        #endregion
    }
}
