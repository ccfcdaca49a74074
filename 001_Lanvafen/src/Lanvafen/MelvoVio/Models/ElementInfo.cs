/*
 * Carries settings for one scene element: a position, scale, rotation and name for an interaction
 * element, a video source, and a light's intensity, color, cookie, range and angle.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 元素信息
    /// </summary>
    public class ElementInfo
    {
        /// <summary>
        /// The Pos, Sca and Rot values are three separate vectors that are read and written
        /// independently; nothing here keeps them in step with each other.
        /// </summary>
        private IVector3 interactionelementpos;
        private IVector3 interactionelementsca;
        private IVector3 interactionelementrot;
        private string interactionelementname;
        /// <summary>
        /// 视频源地址
        /// </summary>
        private string videourl;
        /// <summary>
        /// 灯光强度
        /// </summary>
        private float lightintensity;
        /// <summary>
        /// 灯光颜色
        /// </summary>
        private IColor lightcolor;
        /// <summary>
        /// 灯光图标
        /// </summary>
        private string lightcookie;
        /// <summary>
        /// 灯光范围
        /// </summary>
        private float lightrange;
        /// <summary>
        /// 角度范围 40-179.9 之间
        /// </summary>
        private float lightangle;

        public IVector3 InteractionElementPos { get => interactionelementpos; set => interactionelementpos = value; }
        public IVector3 InteractionElementSca { get => interactionelementsca; set => interactionelementsca = value; }
        public IVector3 InteractionElementRot { get => interactionelementrot; set => interactionelementrot = value; }
        public string InteractionElementName { get => interactionelementname; set => interactionelementname = value; }
        public string VideoUrl { get => videourl; set => videourl = value; }
        public float LightIntensity { get => lightintensity; set => lightintensity = value; }
        public IColor LightColor { get => lightcolor; set => lightcolor = value; }
        public string LightCookie { get => lightcookie; set => lightcookie = value; }
        public float LightRange { get => lightrange; set => lightrange = value; }
        /// <summary>
        /// The setter stores any value, so only callers keep the angle range given in the field's
        /// comment. A value such as 200 or 10 is accepted and kept unchanged.
        /// </summary>
        public float LightAngle { get => lightangle; set => lightangle = value; }
    }
}
