using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// A goods brand with its series. Keywords is filled locally (name plus pinyin) for search.
    /// </summary>
    public class Brand
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Logo { get; set; }
        public List<BrandSort> Sorts { get; set; }
        public string Keywords { get; set; }
    }

    /// <summary>
    /// A series of a brand.
    /// </summary>
    public class BrandSort
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
