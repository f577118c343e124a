/*
 * Adjusts a contact point and picks nodes out of the mesh owned by a DZU. KT rewrites the UZP's
 * second value from a clamped defect height, and only for one removal method. RT lays the nodes of
 * one flank out in an FT by XT grid. IG mirrors a node across the first index.
 */
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility;
using System;
using System.Linq;

namespace CALLEMEX
{
    public sealed class ODU : VTU
    {
        public ODU(WGU P, int TT) : base(P, TT) { }

        public new DZU NT => (DZU)base.NT;

        /// <summary>
        /// Any removal method other than OtherFlankWithProjectionToCentreLine returns P unchanged.
        /// Otherwise the defect height comes from a radius derived from P.ROA. When ZBV times that
        /// height is at most QWO, QWO replaces the height.
        /// </summary>
        protected override UZP KT(UZP P)
        {
            if (NT.QTGT.YQFT.IKXT != CALLEMEX.Gears.RemovalOfLocalDisplacementsFromBendingStiffnessMethod.OtherFlankWithProjectionToCentreLine)
            { return P; }
            var ROAin = P.ROA;
            var TipRadius = CGM.DD(NT, ROAin);
            var DefectHeight = NT.DSFT(TipRadius);
            if (NT.ZBV * DefectHeight <= NT.QWO)
            { DefectHeight = NT.QWO; }
            return new UZP(P.QOA, CGM.ED(NT, DefectHeight));
        }

        public int AG => XT;

        public new WRU IT => (WRU)base.IT;

        /// <summary>
        /// Nodes of other flanks leave null slots. Linear element order demands a full grid and
        /// throws on any gap. Other orders may return nulls.
        /// </summary>
        public override FHU[,] RT(CALLEMEX.Gears.GearFlanks P)
        {
            var TT = new FHU[FT, XT];
            foreach (YGU item in JG.Cast<YGU>())
            {
                if (item.ZRGT == P)
                { TT[item.PFQT, item.NFQT] = item; }
            }
            if (IT.QSV == ElementOrder.Linear)
            {
                if (TT.Cast<YGU>().Any(x => x == null))
                { throw new InvalidOperationException("Ordered Nodes must all be valid."); }
            }
            return TT;
        }

        /// <summary>
        /// The first index is mirrored and the second is kept. With CT = 10 and PFQT = 2, the
        /// result is the node at [7, NFQT].
        /// </summary>
        public YGU IG(YGU P)
        {
            var GT = P.PFQT;
            var TT = P.NFQT;
            var DT = CT - 1 - GT;
            var XT = TT;
            return (YGU)EG[DT, XT];
        }
    }
}
