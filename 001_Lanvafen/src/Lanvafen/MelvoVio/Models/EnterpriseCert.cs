/*
 * Holds a company's certification details as plain settable properties: name, contact person and
 * phone, a founding value, size, served areas, an introduction and a business license string.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class EnterpriseCert
    {
        /// <summary>
        /// 公司名称
        /// </summary>
        private string companyname;
        /// <summary>
        /// 联系人
        /// </summary>
        private string contact;
        /// <summary>
        /// 联系电话
        /// </summary>
        private string contactphone;
        /// <summary>
        /// 成立时间
        /// </summary>
        private int established;
        /// <summary>
        /// 公司规模
        /// </summary>
        private int companysize;
        /// <summary>
        /// 服务区域
        /// </summary>
        private string servedareas;
        /// <summary>
        /// 公司介绍
        /// </summary>
        private string introduction;
        /// <summary>
        /// 营业执照
        /// </summary>
        private string businesslicense;

        public string CompanyName { get => companyname; set => companyname = value; }
        public string Contact { get => contact; set => contact = value; }
        /// <summary>
        /// ContactPhone is a string, so leading zeros and symbols are kept as typed. Established
        /// and CompanySize are ints with no range check, and they read 0 when never set.
        /// </summary>
        public string ContactPhone { get => contactphone; set => contactphone = value; }
        public int Established { get => established; set => established = value; }
        public int CompanySize { get => companysize; set => companysize = value; }
        public string ServedAreas { get => servedareas; set => servedareas = value; }
        public string Introduction { get => introduction; set => introduction = value; }
        /// <summary>
        /// BusinessLicense is only a string; nothing here loads or checks what it refers to.
        /// </summary>
        public string BusinessLicense { get => businesslicense; set => businesslicense = value; }
    }
}
