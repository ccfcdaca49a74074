/*
 * Plain data record for a user: name, phone, avatar and role name strings, plus integer
 * certificate status, certificate type, valid period and account type. Each public property stores
 * and returns its field without checks, so any meaning of the integer codes is left to the code
 * that reads them. The integers default to 0 until assigned.
 */
using System.Collections.Generic;
namespace Lanvafen.MelvoVio.Models
{
    public class User
    {
        private string name;
        private string phone;
        private string avatar;
        private string rolename;
        private int certstatus;
        private int certtype;
        private int validperiod;
        private int accounttype;
        private List<FeaturePermission> features;
        public User()  { }

        public string Name
        {
            set { name = value; }
            get { return name; }
        }

        public string Phone
        {
            set { phone = value; }
            get { return phone; }
        }

        public string Avatar
        {
            set { avatar = value; }
            get { return avatar; }
        }

        public string RoleName
        {
            set { rolename = value; }
            get { return rolename; }
        }

        public int CertStatus
        {
            set { certstatus = value; }
            get { return certstatus; }
        }

        public int CertType
        {
            set { certtype = value; }
            get { return certtype; }
        }

        public int ValidPeriod
        {
            set { validperiod = value; }
            get { return validperiod; }
        }

        public int AccountType
        {
            set { accounttype = value; }
            get { return accounttype; }
        }
    }
}
