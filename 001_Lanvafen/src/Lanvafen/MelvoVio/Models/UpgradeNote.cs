/*
 * Plain data record describing an upgrade: release notes, an address, a version string, a force
 * flag, a beta-version flag and a details link. The properties store and return values unchanged,
 * the flags default to false and the strings to null until set, and nothing here compares
 * versions.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class UpgradeNote
    {
        private string releasenotes;
        private string address;
        private string version;
        private bool force;
        private bool betaversion;
        private string detailslink;
        public UpgradeNote() { }

        public string ReleaseNotes
        {
            get { return releasenotes; }
            set { releasenotes = value; }
        }

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public bool Force
        {
            get { return force; }
            set { force = value; }
        }

        public bool BetaVersion
        {
            get { return betaversion; }
            set { betaversion = value; }
        }

        public string DetailsLink
        {
            get { return detailslink; }
            set { detailslink = value; }
        }
    }
}
