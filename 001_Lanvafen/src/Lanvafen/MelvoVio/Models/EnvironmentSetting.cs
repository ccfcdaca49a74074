/*
 * Groups the lighting and sky values for one environment: a time value, sun color and intensity,
 * ambient color, and a skybox type, id, tint, exposure and rotation. HousePlan keeps a list of
 * these.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 环境设置
    /// </summary>
    public class EnvironmentSetting
    {
        /// <summary>
        /// 时间0-1
        /// </summary>
        float time;
        /// <summary>
        /// 阳光颜色
        /// </summary>
        private IColor suncolor;
        /// <summary>
        /// 阳光强度
        /// </summary>
        private float sunintensity;
        /// <summary>
        /// 环境光颜色
        /// </summary>
        private IColor ambientcolor;
        /// <summary>
        /// 天空盒类型 
        /// </summary>
        private int skybox;
        /// <summary>
        /// 天空盒Id
        /// </summary>
        private string skyboxid;
        /// <summary>
        /// 天空盒颜色
        /// </summary>
        private IColor skyboxtint;
        /// <summary>
        /// 天空盒曝光率
        /// </summary>
        private float skyboxexposure;
        /// <summary>
        /// 天空盒角度
        /// </summary>
        private float skyboxrotation;

        /// <summary>
        /// No setter clamps its value. A Time outside 0 to 1, such as 1.5, is stored unchanged, so
        /// whoever writes it must enforce any range.
        /// </summary>
        public float Time { get => time; set => time = value; }
        public IColor SunColor { get => suncolor; set => suncolor = value; }
        public float SunIntensity { get => sunintensity; set => sunintensity = value; }
        public IColor AmbientColor { get => ambientcolor; set => ambientcolor = value; }
        public int Skybox { get => skybox; set => skybox = value; }
        public string SkyboxId { get => skyboxid; set => skyboxid = value; }
        public IColor SkyboxTint { get => skyboxtint; set => skyboxtint = value; }
        public float SkyboxExposure { get => skyboxexposure; set => skyboxexposure = value; }
        public float SkyboxRotation { get => skyboxrotation; set => skyboxrotation = value; }
    }
}
