/*
 * Mutable record sharing served areas, working years, style ids and location with DesignerCert,
 * plus a name, profile, concept, link and designs order as strings. Working years is its only
 * integer, designs order stays an unparsed string, and no property validates what it stores.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class DesignerHome
    {
		private string name;
		private string servedareas;
		private int workingyears;
		private string styleids;
		private string profile;
		private string concept;
		private string link;
		private string designsorder;
		private string location;

        public DesignerHome()
        {
        }
		public string Name {
			get{ return name;}
			set{ name = value;}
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
		public string Profile {
			get{ return profile;}
			set{ profile = value;}
		}
		public string Concept {
			get{ return concept;}
			set{ concept = value;}
		}
		public string Link {
			get{ return link;}
			set{ link = value;}
		}
		public string DesignsOrder {
			get{ return designsorder;}
			set{ designsorder = value;}
		}
		public string Location {
			get{ return location;}
			set{ location = value;}
		}
    }
}
