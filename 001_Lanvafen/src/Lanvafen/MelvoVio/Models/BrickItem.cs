/*
 * Carries the same id, name, IVector3 size, style id, model config and bundle fields as Brick but
 * no metallic or gloss values, each behind a plain get/set property that leaves unset members null
 * or zero.
 */
namespace Lanvafen.MelvoVio.Models
{
	public class BrickItem
	{
		private int id;
		private string name;
		private IVector3 size;
		private string styleid;
		private string modelconfig;
		private string bundle;

		public BrickItem()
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

		public string StyleId {
			get{ return styleid;}
			set{ styleid = value;}
		}
		public string ModelConfig {
			get{ return modelconfig;}
			set{ modelconfig = value;}
		}

		public string Bundle {
			get{ return bundle ;}
			set{ bundle = value;}
		}
	}
}
