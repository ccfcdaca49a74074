using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Serializable mesh data of a built shape. A saved custom mesh (type 0) fills all four lists;
    /// a swept shape keeps its track points in Vertices; a custom lofting profile (999) keeps its
    /// editable vertices in Tangents (W = 1 marks a curved vertex followed by its control point)
    /// and its sampled outline in UVs.
    /// </summary>
    public class PolyMesh
    {
        #region Fields
        private List<IVector3> vertices = new List<IVector3>();
        private List<int> triangles = new List<int>();
        private List<IVector4> tangents = new List<IVector4>();
        private List<IVector2> uvs = new List<IVector2>();
        #endregion

        #region Constructors
        public PolyMesh() { }
        #endregion

        #region Properties
        public List<IVector3> Vertices { get { return this.vertices; } set { this.vertices = value; } }
        public List<int> Triangles { get { return this.triangles; } set { this.triangles = value; } }
        public List<IVector4> Tangents { get { return this.tangents; } set { this.tangents = value; } }
        public List<IVector2> UVs { get { return this.uvs; } set { this.uvs = value; } }
        #endregion
    }
}
