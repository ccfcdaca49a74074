/*
 * Describes a material setting with a name, a standard flag, and metallic and smoothness floats.
 * Goods keeps a list of these.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class IMaterial
    {
        private string name;
        /// <summary>
        /// 是否标准材质，Inspector中设置
        /// </summary>
        private bool standard;
        /// <summary>
        /// 金属度
        /// </summary>
        private float metallic;
        /// <summary>
        /// 磨光度
        /// </summary>
        private float smoothness;
        public string Name { get => name; set => name = value; }
        public bool Standard { get => standard; set => standard = value; }
        /// <summary>
        /// Metallic and Smoothness are stored as given, with no clamp to any range.
        /// </summary>
        public float Metallic { get => metallic; set => metallic = value; }
        public float Smoothness { get => smoothness; set => smoothness = value; }
    }
}
