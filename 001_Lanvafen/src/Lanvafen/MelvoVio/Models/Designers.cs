/*
 * Pairs a stored Count with a Designer list; Count is never computed from Items.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
	public class Designers
	{
		private int count;
		private List<Designer> items;

		public Designers()
		{
		}

		public int Count {
			get{ return count;}
			set{ count = value;}
		}

		public List<Designer> Items {
			get{ return items;}
			set{ items = value;}
		}
	}
}
