/*
 * Holds a company's profile data: id, name, an integer city id, logo, splash logo, splash
 * background, home logo and a list of banner strings. The properties use expression-bodied
 * accessors over private fields. The class declares no constructor, so the default one leaves
 * every string and the list null.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class CompanyDetail
    {
        #region Fileds 
        private string id;
        private string name;
        private int cityid;
        private string logo;
        private string splashlogo;
        private string splashbg;
        private List<string> banners;
        private string homelogo;
        #endregion

        #region Properties
        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public int CityId { get => cityid; set => cityid = value; }
        public string Logo { get => logo; set => logo = value; }
        public string SplashLogo { get => splashlogo; set => splashlogo = value; }
        public string SplashBg { get => splashbg; set => splashbg = value; }
        public List<string> Banners { get => banners; set => banners = value; }
        public string HomeLogo { get => homelogo; set => homelogo = value; }
        #endregion
    }
}
