using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// A goods category of the category config. AttributeOptions holds the ids of the attribute
    /// options it belongs to (major sort, library, resource type, attach layer, spaces); BrandIds,
    /// FilterIds and StyleFilterIds name the brands and the filter attributes offered for it.
    /// Keywords is not sent by the server: WebConfigHelper fills it (name plus pinyin) for search.
    /// </summary>
    public class Category
    {
        #region Fields
        private int id;
        private string name;
        private string alias;
        private List<int> attributeoptions;
        private List<int> brandids;
        private List<int> filterids;
        private List<int> stylefilterids;
        private string keywords;
        #endregion

        #region Constructors
        public Category() { }
        #endregion

        #region Properties
        public int Id { get { return this.id; } set { this.id = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Alias { get { return this.alias; } set { this.alias = value; } }
        public List<int> AttributeOptions { get { return this.attributeoptions; } set { this.attributeoptions = value; } }
        public List<int> BrandIds { get { return this.brandids; } set { this.brandids = value; } }
        public List<int> FilterIds { get { return this.filterids; } set { this.filterids = value; } }
        public List<int> StyleFilterIds { get { return this.stylefilterids; } set { this.stylefilterids = value; } }
        public string Keywords { get { return this.keywords; } set { this.keywords = value; } }
        #endregion
    }
}
