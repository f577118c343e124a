/*
 * Supplies flank grids and surface points for one conical flank from mesh-analysis results. When
 * LT.NAGT is true it reads the analysis pinion record; otherwise it reads a mesh record from FGGT.
 * FT(u, v) solves a point with OED or JJD, mirrors it through XG and shifts it by the negated
 * LT.NQCT(WT) offset.
 */
using System;

namespace CALLEMEX
{
    public sealed class GRU : BQU
    {
        public GRU(RNU gearData, QMD meshAnalysis, Gears.GearDesigns.Conical.ConicalFlanks conicalFlank) : base(gearData, conicalFlank)
        {
            analysis = meshAnalysis;
        }

        ODD PinionData
        {
            get
            {
                // PinionData may only be read when LT.NAGT is true; in the other case KT, CT and
                // FT read MeshData instead.
                if (!LT.NAGT)
                    throw new InvalidOperationException("Should not be called when gear is wheel");
                return (ODD)analysis.PCW((JCU)LT, -1);
            }
        }

        public LNU NG { get { return LT.QTGT; } }

        MMD MeshData
        {
            get
            {
                if (LT.NAGT)
                    return (MMD)analysis.FGGT(LT.HYTT, NG.DAGT.HYTT, -1, -1);
                return (MMD)analysis.FGGT(NG.NFCT.HYTT, NG.DAGT.HYTT, -1, -1);
            }
        }

        public override QED[,] KT
        {
            get
            {
                // A flank value of 0 selects XIMT or VG(), and any other value selects AIMT or
                // LG(); CT below follows the same pattern.
                return LT.NAGT
                           ? (WT == 0
                                  ? PinionData.XIMT.KSMT
                                  : PinionData.AIMT.KSMT)
                           : (WT == 0 ? MeshData.VPMT.VG() : MeshData.VPMT.LG());
            }
        }
        public override QED[,] CT
        {
            get
            {
                return LT.NAGT
                           ? (WT == 0
                                  ? PinionData.XIMT.RVMT
                                  : PinionData.AIMT.RVMT)
                           : (WT == 0 ? MeshData.VPMT.TD : MeshData.VPMT.GD);
            }
        }
        public override EZP FT(double u, double v)
        {
            var activeFlank = LT.DRCT(WT);
            EZP point;
            if (LT.NAGT)
            {
                var flankData = PinionData.MLMT(WT);
                var second = v;
                var first = u;
                var solver = new OED(flankData.QZMT, first, second);
                point = solver.EM;
            }
            else
            {
                var second = v;
                // Here v goes through LT.TCCT into a position before JJD solves along u, while the
                // NAGT branch hands u and v to OED directly.
                var position = LT.TCCT(second);
                var first = u;
                var solver = new JJD(MeshData.VPMT, activeFlank, position, first);
                point = solver.EM;
            }
            var offset = LT.NQCT(WT);
            var transformed = XG(in point);
            return EZP.SOIT(-offset, in transformed);
        }
        private readonly QMD analysis = null;
    }
}
