/*
 * Describes one outdoor scene choice: an int id, a name, a bundle string, an int time period and a
 * thumb string, all as plain properties. CategoryConfig.OutdoorScenes holds a list of them.
 */
namespace Lanvafen.HouseBox.Models
{
    public class OutdoorScene
    {
        #region Fields
        private int id;
        private string name;
        private string bundle;
        private int timeperiod;
        private string thumb;
        #endregion

        #region Constructors
        public OutdoorScene() { }
        #endregion

        #region Properties
        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Bundle { get { return bundle; } set { bundle = value; } }
        public int TimePeriod { get { return timeperiod; } set { timeperiod = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
