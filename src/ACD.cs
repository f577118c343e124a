using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
    // A hob tooth (or a grinding worm's thread): its outline in the axial section (OG, axial position along x, radius along y)
    // and the surfaces its outline, flanks and fillets sweep along the hob's thread, a screw about
    // the hob axis (z) turning ET (+1 right hand, -1 left) and advancing NG each turn.
    public abstract class ACD
    {
        private readonly NWD hob;

        // A tooth of the hand, the axial pitch P between turns of the thread and the number of
        // threads TT (the lead is their product).
        protected ACD(bool reverseHand, double P, int TT)
        {
            ET = reverseHand ? -1.0 : 1.0;
            VG = P;
            NG = P * TT;
        }

        // A tooth of the hob (or the worm), made by its rack, with no manufacture error.
        protected ACD(NWD P) : this(P, null)
        {
        }

        // A tooth of the hob with the manufacture error TT (the pressure angle errors of its flanks).
        protected ACD(NWD P, EXD TT)
        {
            hob = P;
            QT = TT;
            ET = P.VKJT == Gears.Hand.Right ? 1.0 : -1.0;
            VG = Math.Abs(P.NGUT);
            NG = Math.Abs(P.ECJT);
        }

        // The outline in the axial section.
        public HHE OG { get; protected set; }

        // The hand: +1 right, -1 left.
        public double ET { get; }

        // The lead: the axial advance of the thread each turn.
        public double NG { get; }

        // The axial pitch: from one turn of the thread to the next.
        public double VG { get; }

        // The manufacture error; null for none.
        public EXD QT { get; }

        // True when the tooth has no manufacture error.
        public bool JT => QT == null;

        // The rack forms of the leading and the trailing flank (normal section, gear right flank).
        protected abstract KKM VT { get; }
        protected abstract KKM LT { get; }

        // The outline from the racks: the leading flank's form and the trailing flank's, mirrored.
        protected HHE QG() => new HHE(Axial(VT, false).HX.Concat(Axial(LT, true).HX));

        // The surfaces swept along the thread: the outline, the leading and the trailing flank
        // (chamfer, main profile and transition), the leading and the trailing fillet.
        public UNM TD() => Swept(OG);
        public UNM GD() => Swept(Flank(Axial(VT, false)));
        public UNM DD() => Swept(Flank(Axial(LT, true)));
        public UNM UD() => Swept(Axial(VT, false).TM);
        public UNM MD() => Swept(Axial(LT, true).TM);

        private static GSM Flank(KKM form) => ESM.P(new[] { form.ZU, form.SU, form.HM });

        // The rack form in the hob's axial section: across the thread the normal section widens by
        // 1/cos of the lead angle; the rack's height, measured away from the gear, runs in toward
        // the hob axis from the reference radius. Mirrored for the trailing flank.
        private KKM Axial(KKM rack, bool mirrored)
        {
            double leadAngle = Math.Abs(hob.MCJT);
            double across = (mirrored ? -1.0 : 1.0) / Math.Cos(leadAngle);
            var map = new WTE(new OOP(across, 0, 0, 0, 0, -1, 0, hob.YDL / 2.0, 0, 0, 1, 0));
            return (KKM)rack.ED(piece => map);
        }

        // The curve set up in space, axial position along z and radius along x, swept along the thread.
        private UNM Swept(GSM outline)
        {
            var upright = new WTE(new OOP(0, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0));
            GSM placed = outline == null ? null : ESM.P(outline.UU.Select(piece => (GSM)piece.MP(upright)));
            return new UNM(placed, Thread);
        }

        // The thread's screw: a turn of ET times the parameter, an advance of the lead each turn.
        public KGE Thread
        {
            get
            {
                EZP axis = EZP.ZVOT;
                return new KGE(in axis, DGE.DG(ET, DGE.Identity), ET * NG / (2.0 * Math.PI));
            }
        }
    }
}
