/*
 * Mutable holder of a bind order number kept as a string, a float average price, three on/off
 * flags for public, hard and soft deco, and lists of room and public decos. The flags default to
 * false, and nothing in this class ties them to the contents of the two lists.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
	public class DecoList
	{
		private string bindordernum;
		private float averageprice;
		private bool enablepublicdeco;
		private bool enableharddeco;
		private bool enablesoftdeco;

		private List<RoomDeco> roomdecos;
		private List<PublicDeco> publicdecos;

		public DecoList()
		{
		}

		public string BindOrderNum {
			get{ return bindordernum;}
			set{ bindordernum = value;}
		}

		public float AveragePrice {
			get{ return averageprice;}
			set{ averageprice = value;}
		}

		public bool EnablePublicDeco {
			get{ return enablepublicdeco;}
			set{ enablepublicdeco = value;}
		}

		public bool EnableHardDeco {
			get{ return enableharddeco;}
			set{ enableharddeco = value;}
		}

		public bool EnableSoftDeco {
			get{ return enablesoftdeco;}
			set{ enablesoftdeco = value;}
		}

		public List<RoomDeco> RoomDecos {
			get{ return roomdecos;}
			set{ roomdecos = value;}
		}

		public List<PublicDeco> PublicDecos {
			get{ return publicdecos;}
			set{ publicdecos = value;}
		}
	}
}
