/*
 * Mutable holder of an integer id, an IVector3 size, two float values named metallic and gloss,
 * and four strings for name, bundle, style id and model config, with each property reading and
 * writing its private field directly, so unset strings stay null and numbers zero.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Brick
    {
		private int id;
		private string name;
		private IVector3 size;
		private string bundle;
		private float metallic;
		private string styleid;
		private string modelconfig;
		private float gloss;

        public Brick()
        {
        }

		public int Id {
			get{ return id;}
			set{ id = value;}
		}

		public string Name {
			get{ return name;}
			set{ name = value;}
		}

		public IVector3 Size {
			get{ return size;}
			set{ size = value;}
		}

		public string Bundle {
			get{ return bundle;}
			set{ bundle = value;}
		}

		public float Metallic {
			get{ return metallic;}
			set{ metallic = value;}
		}

		public string StyleId {
			get{ return styleid;}
			set{ styleid = value;}
		}
		public string ModelConfig {
			get{ return modelconfig;}
			set{ modelconfig = value;}
		}

		public float Gloss {
			get{ return gloss;}
			set{ gloss = value;}
		}
    }
}
