/*
 * Holds a designer's home page data: served areas, style ids, profile, link and company as text,
 * working years as an int, and a list of design works. Each member is a plain settable property,
 * so unset strings and the list stay null and WorkingYears stays 0.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class DesignerHome
    {
        #region Fields
        private string servedareas;
        private int workingyears;
        private string styleids;
        private string profile;
        private string link;
        private List<DesignWorkItem> designworks;
        private string company;
        #endregion

        #region Constructors
        public DesignerHome() { }
        #endregion

        #region Properties
        public string ServedAreas { get { return servedareas; } set { servedareas = value; } }
        public int WorkingYears { get { return workingyears; } set { workingyears = value; } }
        public string StyleIds { get { return styleids; } set { styleids = value; } }
        public string Profile { get { return profile; } set { profile = value; } }
        public string Link { get { return link; } set { link = value; } }
        public List<DesignWorkItem> DesignWorks { get { return designworks; } set { designworks = value; } }
        public string Company { get { return company; } set { company = value; } }
        #endregion
    }
}
