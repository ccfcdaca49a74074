/*
 * Pairs a stored Count with a list of Company items; Count is assigned on its own and never
 * derived from Items.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
	public class Companys
	{
		private int count;
		private List<Company> items;

		public Companys()
		{
		}

		public int Count {
			get{ return count;}
			set{ count = value;}
		}
		public List<Company> Items {
			get{ return items;}
			set{ items = value;}
		}
	}
}
