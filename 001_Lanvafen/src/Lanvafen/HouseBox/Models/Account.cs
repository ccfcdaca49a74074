using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// The signed-in user's account as GetUserAccount returns it; cached locally under "account".
    /// WorkspaceId names the current entry of Workspaces, and City is a city id.
    /// </summary>
    public class Account
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Avatar { get; set; }
        public int City { get; set; }
        public int Scores { get; set; }
        public string WorkspaceId { get; set; }
        public List<Workspace> Workspaces { get; set; }

        public Account()
        {
            Workspaces = new List<Workspace>();
        }
    }
}
