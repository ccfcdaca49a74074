/*
 * Plain data record for sun lighting settings: an integer time, an IVector2 position, an IColor
 * colour, a float intensity, and separate daytime and night ambient colours. Each property stores
 * and returns its field without conversion or range checks, so no limits on time or intensity are
 * enforced here.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class SunLight
    {
        private int time;
        private IVector2 position;
        private IColor color;
        private float intensity;
        private IColor daytimeambientcolor;
        private IColor nightambientcolor;
        public SunLight()  { }

        public int Time
        {
            set { time = value; }
            get { return time; }
        }

        public IVector2 Position
        {
            set { position = value; }
            get { return position; }
        }

        public IColor Color
        {
            set { color = value; }
            get { return color; }
        }

        public float Intensity
        {
            set { intensity = value; }
            get { return intensity; }
        }

        public IColor DaytimeAmbientColor
        {
            set { daytimeambientcolor = value; }
            get { return daytimeambientcolor; }
        }

        public IColor NightAmbientColor
        {
            set { nightambientcolor = value; }
            get { return nightambientcolor; }
        }
    }
}
