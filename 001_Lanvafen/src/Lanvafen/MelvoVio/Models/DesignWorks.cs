/*
 * Pairs a list of DesignWork items with a Count that is stored on its own and is not computed from
 * Items.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class DesignWorks
    {
        private int count;
        private List<DesignWork> items;

        public int Count { get => count; set => count = value; }
        public List<DesignWork> Items { get => items; set => items = value; }
    }
}
