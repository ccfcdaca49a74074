/*
 * Describes one low-poly shape: an id, an integer Type, position, rotation and scale vectors, a
 * list of float details and a PolyMesh. The nested LowPolyType class gives named int constants
 * cast from PolygonType, so Type can stay a plain int that is compared against those names.
 */
using System;
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class LowPoly
    {
        #region Fields
        private string id;
        private int type;
        private IVector3 position;
        private IVector3 rotation;
        private IVector3 scale;
        private List<float> details;
        private PolyMesh polymesh;
        #endregion

        #region Constructors
        public LowPoly() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public int Type { get { return this.type; } set { this.type = value; } }
        public IVector3 Position { get { return this.position; } set { this.position = value; } }
        public IVector3 Rotation { get { return this.rotation; } set { this.rotation = value; } }
        public IVector3 Scale { get { return this.scale; } set { this.scale = value; } }
        /// <summary>
        /// Details is a bare list of floats, and this class enforces no length or meaning for its
        /// entries.
        /// </summary>
        public List<float> Details { get { return this.details; } set { this.details = value; } }
        public PolyMesh PolyMesh { get { return this.polymesh; } set { this.polymesh = value; } }
        #endregion

        #region Methods
        /// <summary>
        /// The values of Type: the shape codes of PolygonType under the names the builder uses.
        /// </summary>
        public static class LowPolyType
        {
            /// <summary>
            /// NONE maps to PolygonType.Custom rather than to a separate value, so a Type of NONE
            /// and a custom shape share one number. BASE maps to LoftBase8000 and RECT to
            /// LoftingRect.
            /// </summary>
            public const int NONE = (int)PolygonType.Custom, CUBE = (int)PolygonType.Cube, STAIR = (int)PolygonType.Stair,
                PRISM = (int)PolygonType.Prism, CYLINDER = (int)PolygonType.Cylinder, PIPE = (int)PolygonType.Pipe,
                CONE = (int)PolygonType.Cone, ARCH = (int)PolygonType.Arch, ICOSPHERE = (int)PolygonType.Icosphere,
                TORUS = (int)PolygonType.Torus, BASE = (int)PolygonType.LoftBase8000, RECT = (int)PolygonType.LoftingRect,
                TEMPLET1 = (int)PolygonType.LoftingTemplet1, TEMPLET2 = (int)PolygonType.LoftingTemplet2,
                TEMPLET3 = (int)PolygonType.LoftingTemplet3, TEMPLET4 = (int)PolygonType.LoftingTemplet4,
                TEMPLET5 = (int)PolygonType.LoftingTemplet5, CUSTON = (int)PolygonType.LoftingTempletCuston;
        }
        #endregion
    }
}
