/*
 * Holds a single string listing material resources; callers must split it into separate entries.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class GoodsMaterial
    {
        /// <summary>
        /// 以\r\n 间隔的Mat资源列表
        /// </summary>
        private string materials;

        public string Materials { get => materials; set => materials = value; }
    }
}
