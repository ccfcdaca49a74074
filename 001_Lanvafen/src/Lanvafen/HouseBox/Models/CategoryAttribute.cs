using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// An attribute of the category config (TopSort, MajorSort, SpaceSort, AttachLayer, ...) with
    /// its options. Looked up by Alias; categories name it by Id in their filter lists.
    /// </summary>
    public class CategoryAttribute
    {
        #region Fields
        private int id;
        private string name;
        private string alias;
        private List<AttributeOption> options;
        #endregion

        #region Constructors
        public CategoryAttribute() { }
        #endregion

        #region Properties
        public int Id { get { return this.id; } set { this.id = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Alias { get { return this.alias; } set { this.alias = value; } }
        public List<AttributeOption> Options { get { return this.options; } set { this.options = value; } }
        #endregion
    }
}
