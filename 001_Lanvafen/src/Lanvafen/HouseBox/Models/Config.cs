/*
 * Holds settings as plain strings: flags for the config itself, for categories and for cities, the
 * latest version, base paths for pictures, bundles and assets, and links for auth, user,
 * enterprise, designer plan detail, purchase and recharge. Nothing is parsed or checked here.
 */
namespace Lanvafen.HouseBox.Models
{
    public class Config
    {
        #region Fields
        private string flag;
        private string categoryflag;
        private string cityflag;
        /// <summary>
        /// Held as text, so a plain ordinal string comparison ranks "1.10" below "1.9"; putting
        /// versions in order needs their parsed parts.
        /// </summary>
        private string latestversion;
        private string picturepath;
        /// <summary>
        /// BundlePath, PicturePath and AssetPath are kept exactly as given, and nothing here joins
        /// them with file names or checks separators.
        /// </summary>
        private string bundlepath;
        private string assetpath;
        private string authlink;
        private string userlink;
        private string enterpriselink;
        private string designerplandetail;
        private string purchaselink;
        private string rechargelink;
        #endregion

        #region Constructors
        public Config() { }
        #endregion

        #region Properties
        public string Flag { get { return this.flag; } set { this.flag = value; } }
        public string CategoryFlag { get { return this.categoryflag; } set { this.categoryflag = value; } }
        public string CityFlag { get { return this.cityflag; } set { this.cityflag = value; } }
        public string LatestVersion { get { return this.latestversion; } set { this.latestversion = value; } }
        public string PicturePath { get { return this.picturepath; } set { this.picturepath = value; } }
        public string BundlePath { get { return this.bundlepath; } set { this.bundlepath = value; } }
        public string AssetPath { get { return this.assetpath; } set { this.assetpath = value; } }
        public string AuthLink { get { return this.authlink; } set { this.authlink = value; } }
        public string UserLink { get { return this.userlink; } set { this.userlink = value; } }
        public string EnterpriseLink { get { return this.enterpriselink; } set { this.enterpriselink = value; } }
        public string DesignerPlanDetail { get { return this.designerplandetail; } set { this.designerplandetail = value; } }
        public string PurchaseLink { get { return this.purchaselink; } set { this.purchaselink = value; } }
        public string RechargeLink { get { return this.rechargelink; } set { this.rechargelink = value; } }
        #endregion
    }
}
