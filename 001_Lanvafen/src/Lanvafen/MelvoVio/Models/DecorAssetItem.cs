namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Auto-properties; both strings are null until set.
    /// </summary>
    public class DecorAssetItem
    {
        public DecorAssetItem()
        {
        }

        /// <summary>
        /// 饰品唯一标识
        /// </summary>
        /// <value>The identifier.</value>
        public string Id { get; set; }

        /// <summary>
        /// 饰品名称
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
    }
}
