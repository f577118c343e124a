/*
 * Gives the same flank grid and point interface, but reads every value from the tooth design BMD.
 * KT and CT pick design grids by LT.NAGT and WT. FT(u, v) solves a point, then applies XG and the
 * negated LT.NQCT(WT) offset.
 */
namespace CALLEMEX
{
    public sealed class TRU : BQU
    {
        public TRU(RNU gearData, BMD toothDesign, Gears.GearDesigns.Conical.ConicalFlanks conicalFlank) : base(gearData, conicalFlank)
        {
            design = toothDesign;
        }

        BMD Design { get { return design; } }

        public override QED[,] KT
        {
            get
            {
                return LT.NAGT ? (WT == 0 ? Design.DD : Design.UD) : (WT == 0 ? Design.VG() : Design.LG());
            }
        }
        public override QED[,] CT
        {
            get
            {
                return LT.NAGT
                           ? (WT == 0 ? Design.MD : Design.ED)
                           : (WT == 0 ? Design.TD : Design.GD);
            }
        }
        public override EZP FT(double u, double v)
        {
            var activeFlank = LT.DRCT(WT);
            EZP point;
            if (LT.NAGT)
            {
                var second = v;
                var first = u;
                // The NAGT solver receives v before u, together with Design.EG and the active
                // flank from LT.DRCT(WT).
                var solver = new IED(Design, Design.EG, activeFlank, second, first);
                point = solver.EM;
            }
            else
            {
                var second = v;
                // In this branch v is first converted by LT.TCCT, and JJD is given the design
                // itself rather than a mesh record.
                var position = LT.TCCT(second);
                var first = u;
                var solver = new JJD(Design, activeFlank, position, first);
                point = solver.EM;
            }
            var offset = LT.NQCT(WT);
            var transformed = XG(in point);
            return EZP.SOIT(-offset, in transformed);
        }
        readonly BMD design;
    }
}
