/*
 * Wraps a list of Estate items with a separate Count that is not taken from the list's length.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Estates
    {
        private int count;
        private List<Estate> items;

        public int Count { get => count; set => count = value; }
        public List<Estate> Items { get => items; set => items = value; }
    }
}
