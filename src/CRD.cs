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
        // over no range left out.
        public Proflare ET(Func<ETE, DoubleRange> P)
        {
            var form = new Proflare(MT.MaxY) { IsInternal = MT.IsInternal };
            KGE motion = XT;
            foreach (FlankSections section in Enum.GetValues(typeof(FlankSections)))
            {
                var cut = new List<GSM>();
                foreach (ETE piece in MT.SectionPieces(section))
                {
                    DoubleRange range = P(piece);
                    if (range.Spread > 0.0)
                        cut.AddRange(KTE.AN(piece, motion, range));
                }
                GSM made = ESM.P(cut);
                // A section runs as the form does, from the tooth centre line at the tip down to the
                // root (its polar angle falling); a cut made along the cutter the other way is turned.
                if (made != null)
                    form[section] = made.ER.PXET < made.JR.PXET ? made.KK() : made;
            }
            return form;
        }
    }
}
