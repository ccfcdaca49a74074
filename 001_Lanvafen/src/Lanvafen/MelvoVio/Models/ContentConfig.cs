namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A text page kept on the server (service agreement, privacy policy ...), fetched by id.
    /// </summary>
    public class ContentConfig
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
