/*
 * Pairs an integer Status with a Tips string as plain settable properties; the class gives no
 * meaning to any status value.
 */
namespace Lanvafen.HouseBox.Models
{
    public class AssetProcessingStatus
    {
        #region Fields
        private int status;
        private string tips;
        #endregion

        #region Constructors
        public AssetProcessingStatus() { }
        #endregion

        #region Properties
        public int Status { get { return this.status; } set { this.status = value; } }
        public string Tips { get { return this.tips; } set { this.tips = value; } }
        #endregion

        #region Methods
        #endregion
    }
}
