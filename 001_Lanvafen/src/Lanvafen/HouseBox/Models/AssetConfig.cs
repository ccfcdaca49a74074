/*
 * An empty model with only a parameterless constructor and no data.
 */
namespace Lanvafen.HouseBox.Models
{
    public class AssetConfig
    {
        public AssetConfig() { }
    }
}
