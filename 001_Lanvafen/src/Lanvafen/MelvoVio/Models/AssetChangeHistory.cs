/*
 * Mutable record pairing a string style id with an original and a current integer count; the
 * properties write the fields directly, so nothing keeps the two counts related.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class AssetChangeHistory
    {
		private string assetstyleid;
		private int originalnumber;
		private int currentnumber;

        public AssetChangeHistory()
        {
        }

		public string AssetStyleId {
			get{ return assetstyleid;}
			set{ assetstyleid = value;}
		}
		public int OriginalNumber {
			get{ return originalnumber;}
			set{ originalnumber = value;}
		}
		public int CurrentNumber {
			get{ return currentnumber;}
			set{ currentnumber = value;}
		}
    }
}
