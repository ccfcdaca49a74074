/*
 * Names a default decor item by id, alias and flag, all strings in plain properties.
 * CategoryConfig.DefaultDecors holds a list of them.
 */
namespace Lanvafen.HouseBox.Models
{
    public class DefaultDecor
    {
        #region Fields
        private string id;
        private string alias;
        private string flag;
        #endregion

        #region Constructors
        public DefaultDecor() { }
        #endregion

        #region Properties
        public string Id { get { return id; } set { id = value; } }
        public string Alias { get { return alias; } set { alias = value; } }
        public string Flag { get { return flag; } set { flag = value; } }
        #endregion
    }
}
