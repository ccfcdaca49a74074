/*
 * Groups light settings: float intensity, range and angle, an IColor color and a cookie string.
 * InteractionElement.Light holds one of these. The floats start at 0, and nothing here limits
 * their range.
 */
using System;
using Lanvafen.MelvoVio.Models;

namespace Lanvafen.HouseBox.Models
{
    public class LightElement
    {
        #region Fields
        private float intensity;
        private IColor color;
        private string cookie;
        private float range;
        private float angle;
        #endregion

        #region Constructors
        public LightElement() { }
        #endregion

        #region Properties
        public float Intensity { get { return this.intensity; } set { this.intensity = value; } }
        public IColor Color { get { return this.color; } set { this.color = value; } }
        public string Cookie { get { return this.cookie; } set { this.cookie = value; } }
        public float Range { get { return this.range; } set { this.range = value; } }
        public float Angle { get { return this.angle; } set { this.angle = value; } }
        #endregion
    }
}
