namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// One visibility level an asset or a plan can be given (e.g. Id 1 "方案保密"), as the web
    /// config lists them and ConfigHelper fills them in locally.
    /// </summary>
    public class AccessLevel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
