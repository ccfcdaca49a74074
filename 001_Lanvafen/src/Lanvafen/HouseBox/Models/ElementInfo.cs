/*
 * Describes one placed scene element: Position, Scale and Rotion as IVector3 values, a name, a
 * video url, and light settings for intensity, color, cookie, range and angle. The light values
 * sit flat on this type, whereas InteractionElement nests the same five inside a LightElement.
 */
using Lanvafen.MelvoVio.Models;
namespace Lanvafen.HouseBox.Models
{
    public class ElementInfo
    {
        #region Fields
        private IVector3 position;
        private IVector3 scale;
        private IVector3 rotion;
        private string name;
        private string videourl;
        /// <summary>
        /// The light floats default to 0 until set, so an element read without light data has zero
        /// intensity, range and angle.
        /// </summary>
        private float lightintensity;
        private IColor lightcolor;
        private string lightcookie;
        private float lightrange;
        private float lightangle;
        #endregion

        #region Constructors
        public ElementInfo() { }
        #endregion

        #region Properties
        public IVector3 Position { get { return this.position; } set { this.position = value; } }
        public IVector3 Scale { get { return this.scale; } set { this.scale = value; } }
        public IVector3 Rotion { get { return this.rotion; } set { this.rotion = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string VideoUrl { get { return this.videourl; } set { this.videourl = value; } }
        public float LightIntensity { get { return this.lightintensity; } set { this.lightintensity = value; } }
        public IColor LightColor { get { return this.lightcolor; } set { this.lightcolor = value; } }
        public string LightCookie { get { return this.lightcookie; } set { this.lightcookie = value; } }
        public float LightRange { get { return this.lightrange; } set { this.lightrange = value; } }
        public float LightAngle { get { return this.lightangle; } set { this.lightangle = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
