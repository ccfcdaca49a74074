using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// The model config of a goods item (read from local storage by its key, or fetched with
    /// GetGoodsModelConfig): the model's real size and its styles.
    /// </summary>
    public class ModelConfig
    {
        private IVector3 size;
        private List<GoodsStyle> styles;

        public ModelConfig()
        {
        }

        public IVector3 Size { get => size; set => size = value; }
        public List<GoodsStyle> Styles { get => styles; set => styles = value; }
    }
}
