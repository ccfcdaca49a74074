namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A role a user can apply for (the first one is the plain user).
    /// </summary>
    public class Role
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A kind of account (personal, designer, enterprise ...).
    /// </summary>
    public class AccountType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
