using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The motion of a generating cutter against the gear it cuts. MT is the cutter's form, each
    // section under the gear section it makes; every motion is a function of MT's parameter, the
    // position at which the cutter point of that parameter is in contact with the gear.
    public sealed class CRD
    {
        // The cutter's form.
        public Proflare MT { get; set; }

        // The cutter's own motion in the machine frame (shift of a rack, turn of a shaper cutter).
        public KGE CT { get; set; }

        // A second motion of the cutter that a process may keep beside CT.
        public KGE KT { get; set; }

        // The machine frame placed on the gear's centre (the cutter's offset from the gear axis).
        public KGE FT { get; set; }

        // The gear's turn at each position; null when the gear stands still.
        public HGE RT { get; set; }

        // The whole motion that takes a cutter point into the gear's frame: the cutter's motion,
        // then the frame's placing, then the gear's turn taken back (the gear frame turns with it).
        public KGE XT
        {
            get
            {
                KGE placed = KGE.XT(FT ?? WTE.IT(), CT ?? WTE.IT());
                return RT == null ? placed : KGE.XT(new KGE(EZP.ZVOT, RT), placed);
            }
        }

        // The gear's form this motion cuts: each piece of each cutter section moved into the gear's
        // frame over the range of its parameter in which it cuts (P gives it), the pieces that cut
        // over no range left out; what is left of the gear is the envelope of those cuts, from the
        // tooth centre line at the tip to the space centre at the root, each piece of it in the
        // section of the cutter section that cut it.
        public Proflare ET(Func<ETE, DoubleRange> P)
        {
            var cuts = new List<KeyValuePair<FlankSections, ETE>>();
            KGE motion = XT;
            foreach (FlankSections section in Enum.GetValues(typeof(FlankSections)))
            {
                foreach (ETE piece in MT.SectionPieces(section))
                {
                    DoubleRange range = P(piece);
                    // The motion takes the piece that holds its parameter (the next piece at this
                    // one's end, the one before a rounding below its start): a cut reaching either
                    // end stops just inside it, on its own piece.
                    double inset = 1e-9 * piece.TRange.Spread;
                    range = new DoubleRange(Math.Max(range.Min, piece.TRange.Min + inset), Math.Min(range.Max, piece.TRange.Max - inset));
                    if (range.Spread > 0.0)
                        cuts.AddRange(KTE.AN(piece, motion, range).Select(c => new KeyValuePair<FlankSections, ETE>(section, (ETE)c)));
                }
            }
            if (cuts.Count == 0)
                return new Proflare(MT.MaxY);
            // The gear is internal where its root lies outside its tip (a shaper's form is marked
            // internal for an external gear, a rack's is not). Its form runs from the tip to the root,
            // the cuts in their sections' order: an external one from the tooth centre line (pi/2) to
            // the space centre (P below it), the polar angle falling; an internal one from its tooth
            // centre line (P below pi/2) to its space centre at pi/2, the polar angle rising, as its
            // design form lies and Proflare's envelope starts it; each cut is turned to run as it does.
            bool isInternal = cuts[cuts.Count - 1].Value.CR.XEY > cuts[0].Value.CR.XEY;
            var form = new Proflare(MT.MaxY) { IsInternal = isInternal };
            var sections = new KeyedList<FlankSections, IEnumerable<ETE>>();
            foreach (var cut in cuts)
                sections.Add(cut.Key, InSector((cut.Value.ER.PXET < cut.Value.VQ(cut.Value.TRange.Min + 1e-3 * cut.Value.TRange.Spread).PXET) != isInternal ? cut.Value.KK() : cut.Value, form.RackHeight).ToList());
            return form.Envelope(sections);
        }

        // The parts of a cut between the tooth centre line and the space centre line (half a pitch, P,
        // below it): a cut past the space centre is the next flank's, and the form ends there.
        private static IEnumerable<ETE> InSector(ETE cut, double P)
        {
            double high = Math.PI / 2.0, low = high - P, margin = 1e-9 * cut.TRange.Spread;
            var bounds = cut.RD(low).Concat(cut.RD(high)).Where(t => t > cut.TRange.Min + margin && t < cut.TRange.Max - margin).OrderBy(t => t).ToList();
            if (bounds.Count == 0)
                return new[] { cut };
            bounds.Insert(0, cut.TRange.Min);
            bounds.Add(cut.TRange.Max);
            return Enumerable.Range(1, bounds.Count - 1).Select(i => cut.VJ(bounds[i - 1], bounds[i], false))
                .Where(piece => piece.CR.PXET >= low && piece.CR.PXET <= high);
        }
    }
}
