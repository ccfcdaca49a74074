/*
 * Wraps a list of GoodsItem entries with a separately stored Count, so Count can differ from
 * Items.Count.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class GoodsItems
    {
        private int count;
        private List<GoodsItem> items;

        public int Count { get => count; set => count = value; }
        public List<GoodsItem> Items { get => items; set => items = value; }
    }
}
