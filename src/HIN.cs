using System.Collections.Generic;

namespace CALLEMEX
{
    // The options of a finite element deck export.
    public sealed class HIN
    {
        // The length unit of the deck.
        public KFV IT { get; set; } = new KFV("m", 1.0);

        // True to leave the masses out of the deck.
        public bool XT { get; set; }

        // The node sets written so far.
        public List<NNN> YT { get; } = new List<NNN>();

        // The materials written so far; a material's number is its place in the list, from one.
        public List<GIP> ZT { get; } = new List<GIP>();

        // The number of real constant sets written so far; each new set takes the next number.
        public int RT { get; set; }
    }
}
