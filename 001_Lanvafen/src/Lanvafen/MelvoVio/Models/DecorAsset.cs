/*
 * Mutable holder of three string ids (its own, an asset style id and an attach id), a list of
 * member strings and a list of DecorMethod entries, with setters that store the list references
 * without copying them.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
	/// <summary>
	/// 软装
	/// </summary>
	public class DecorAsset
	{
		private string id;
		private string assetstyleid;
		private string attachid;
		private List<string> members;
		private List<DecorMethod> methods;

		public DecorAsset()
		{
		}

		/// <summary>
		/// 唯一标识
		/// </summary>
		public string Id
		{
			get{ return id;}
			set{ id = value;}
		}

		/// <summary>
		/// 软装种类唯一标识
		/// </summary>
		public string AssetStyleId
		{
			get{ return assetstyleid;}
			set{ assetstyleid = value;}
		}

		public string AttachId{
			get{ return attachid;}
			set{ attachid = value;}
		}

		public List<string> Members
		{
			get{ return members;}
			set{ members = value;}
		}
		public List<DecorMethod> Methods
		{
			get{ return methods;}
			set{ methods = value;}
		}
	}
}
