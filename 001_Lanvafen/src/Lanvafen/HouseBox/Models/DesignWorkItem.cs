namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// A design shown on a designer's or company's home page.
    /// </summary>
    public class DesignWorkItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Thumb { get; set; }
    }

    /// <summary>
    /// A member shown on a company's home page.
    /// </summary>
    public class UserMember
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Avatar { get; set; }
    }
}
