/*
 * Gathers lists of category attributes, categories, brands, default decors and outdoor scenes,
 * plus styles and room types from the MelvoVio model namespace. Each is a plain settable list with
 * no default, so a new instance has every list null until it is filled.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class CategoryConfig
    {
        #region Fields
        private List<CategoryAttribute> attributes;
        private List<Category> categorys;
        private List<Brand> brands;
        private List<DefaultDecor> defaultdecors;
        /// <summary>
        /// Each OutdoorScenes entry carries an int id, a name, a bundle, a time period and a thumb.
        /// </summary>
        private List<OutdoorScene> outdoorscenes;
        #endregion

        #region Constructors
        public CategoryConfig() { }
        #endregion

        #region Properties
        public List<CategoryAttribute> Attributes { get { return this.attributes; } set { this.attributes = value; } }
        public List<Category> Categorys { get { return this.categorys; } set { this.categorys = value; } }
        public List<Brand> Brands { get { return this.brands; } set { this.brands = value; } }
        /// <summary>
        /// Each DefaultDecors entry is a DefaultDecor with an id, an alias and a flag.
        /// </summary>
        public List<DefaultDecor> DefaultDecors { get { return this.defaultdecors; } set { this.defaultdecors = value; } }
        public List<OutdoorScene> OutdoorScenes { get { return this.outdoorscenes; } set { this.outdoorscenes = value; } }
        /// <summary>The styles and room types the older model (ConfigHelper.Category) reads; InitCategory hands them on.</summary>
        public List<Lanvafen.MelvoVio.Models.Style> Styles { get; set; }
        public List<Lanvafen.MelvoVio.Models.RoomType> RoomTypes { get; set; }
        #endregion

        #region Methods

        #endregion
    }
}
