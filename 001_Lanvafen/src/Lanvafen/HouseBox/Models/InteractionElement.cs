/*
 * Describes an interactive scene element: a node string, Position, Scale and Rotion vectors, a
 * name, a video string, a type string and a LightElement that stays null until set. It holds much
 * the same data as ElementInfo but nests the light settings and adds Node and Type.
 */
using System;

namespace Lanvafen.HouseBox.Models
{
    public class InteractionElement
    {
        #region Fields
        private string node;
        private IVector3 position;
        private IVector3 scale;
        private IVector3 rotion;
        private string name;
        private string video;
        private string type;
        private LightElement light;
        #endregion

        #region Constructors
        public InteractionElement() { }
        #endregion

        #region Properties
        public string Node { get { return this.node; } set { this.node = value; } }
        public IVector3 Position { get { return this.position; } set { this.position = value; } }
        public IVector3 Scale { get { return this.scale; } set { this.scale = value; } }
        public IVector3 Rotion { get { return this.rotion; } set { this.rotion = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Video { get { return this.video; } set { this.video = value; } }
        /// <summary>
        /// Type is free text rather than an enum, so any string is accepted.
        /// </summary>
        public string Type { get { return this.type; } set { this.type = value; } }
        public LightElement Light { get { return this.light; } set { this.light = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
