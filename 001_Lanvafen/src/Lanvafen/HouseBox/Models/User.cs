namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Another user as a list shows them (open id, name and avatar).
    /// </summary>
    public class User
    {
        public string OpenId { get; set; }
        public string Name { get; set; }
        public string Avatar { get; set; }
    }
}
