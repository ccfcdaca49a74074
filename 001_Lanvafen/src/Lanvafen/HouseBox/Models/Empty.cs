/*
 * A type with no members beyond a parameterless constructor.
 */
namespace Lanvafen.HouseBox.Models
{
    public class Empty
    {
        #region Constructors
        public Empty() { }
        #endregion
    }
}
