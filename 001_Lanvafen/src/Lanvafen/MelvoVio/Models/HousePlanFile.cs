/*
 * Bundles a designer id, a password string, a HousePlanInfo and a HousePlan into one object. It
 * only holds these references and checks none of them.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HousePlanFile
    {
        private string designerid;
        private string password;
        private HousePlanInfo info;
        private HousePlan plan;

        public string DesignerId { get => designerid; set => designerid = value; }
        public string Password { get => password; set => password = value; }
        public HousePlanInfo Info { get => info; set => info = value; }
        public HousePlan Plan { get => plan; set => plan = value; }
    }
}
