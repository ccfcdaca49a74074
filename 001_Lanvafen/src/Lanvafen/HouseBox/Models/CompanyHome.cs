/*
 * Holds a company's home page data: served areas, years, style ids and profile as text, a link,
 * and lists of design works and members. DesignerHome is close to it but stores working years as
 * an int and has a Company string in place of Members.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class CompanyHome
    {
        #region Fields
        private string servedareas;
        private string years;
        private string styleids;
        private string profile;
        private string link;
        private List<DesignWorkItem> designworks;
        private List<UserMember> members;
        #endregion

        #region Properties
        public string ServedAreas { get => servedareas; set => servedareas = value; }
        public string Years { get => years; set => years = value; }
        public string StyleIds { get => styleids; set => styleids = value; }
        public string Profile { get => profile; set => profile = value; }
        public string Link { get => link; set => link = value; }
        public List<DesignWorkItem> DesignWorks { get => designworks; set => designworks = value; }
        public List<UserMember> Members { get => members; set => members = value; }
        #endregion
    }
}
