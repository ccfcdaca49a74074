/*
 * A named path made of a name and an ordered list of IVector3 nodes; the list stays null until
 * set, because the constructor does nothing.
 */
using System.Collections.Generic;
namespace Lanvafen.HouseBox.Models
{
    public class Navway
    {
        #region Fileds
        private string name;
        private List<IVector3> nodes;
        #endregion

        #region Constructors
        public Navway()
        {
        }
        #endregion

        #region Properties
        public string Name { get { return this.name; } set { this.name = value; } }
        public List<IVector3> Nodes { get { return this.nodes; } set { this.nodes = value; } }
        #endregion
    }
}
