/*
 * Mutable record of nine values: a real name, served areas, style ids, an id number, two id image
 * fields, a location and a remark as strings, and working years as an integer. Served areas and
 * style ids are each a single string, and the class does no splitting, parsing or checking of any
 * field.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class DesignerCert
    {
		private string realname;
		private string servedareas;
		private int workingyears;
		private string styleids;
		private string idnumber;
		private string idfrontal;
		private string idnegative;
		private string location;
		private string remark;

        public DesignerCert()
        {
        }

		public string RealName {
			get{ return realname;}
			set{ realname = value;}
		}

		public string ServedAreas {
			get{ return servedareas;}
			set{ servedareas = value;}
		}

		public int WorkingYears {
			get{ return workingyears;}
			set{ workingyears = value;}
		}

		public string StyleIds {
			get{ return styleids;}
			set{ styleids = value;}
		}
		public string IDNumber{
			get{ return idnumber;}
			set{ idnumber = value;}
		}
		public string IDFrontal{
			get{ return idfrontal;}
			set{ idfrontal = value;}
		}
		public string IdNegative{
			get{ return idnegative;}
			set{ idnegative = value;}
		}
		public string Location{
			get{ return location;}
			set{ location = value;}
		}
		public string Remark{
			get{ return remark;}
			set{ remark = value;}
		}
    }
}
