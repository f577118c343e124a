using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // The sections of a grinding worm's threads: the thread's outline, flanks and fillets at each
    // axial pitch along the worm, each swept by the thread's screw as the worm turns.
    public sealed class YCD
    {
        private readonly JBD worm;

        public YCD(JBD P, JID TT)
        {
            worm = P;
        }

        // P sections (whole leads of them, each lead one section a thread), one axial pitch apart
        // from the worm's middle plane, in order along the axis.
        public List<PCD> JT(int P)
        {
            var thread = new Thread(worm);
            GSM outline = thread.TD().MT(new[] { 0.0 }).ElementAt(0);
            GSM leading = thread.GD().MT(new[] { 0.0 }).ElementAt(0);
            GSM trailing = thread.DD().MT(new[] { 0.0 }).ElementAt(0);
            GSM firstFillet = thread.UD().MT(new[] { 0.0 }).ElementAt(0);
            GSM secondFillet = thread.MD().MT(new[] { 0.0 }).ElementAt(0);
            KGE sweep = thread.Thread;
            int count = P / worm.TCJT * worm.TCJT;
            var sections = new List<PCD>();
            for (int k = 0; k < count; k++)
            {
                QZP origin = new QZP(0.0, 0.0, k * thread.VG);
                var place = new WTE(new OOP(in origin));
                GSM Placed(GSM curve) => curve == null ? null : ESM.P(curve.UU.Select(piece => (GSM)piece.MP(place)));
                GSM profile = Placed(outline);
                sections.Add(new PCD
                {
                    NT = k,
                    PT = 0,
                    IT = sweep,
                    AT = profile,
                    RT = new UNM(profile, sweep),
                    KT = Placed(leading),
                    CT = Placed(trailing),
                    FT = Placed(firstFillet),
                    XT = Placed(secondFillet)
                });
            }
            return sections;
        }

        // The worm's thread, made by its rack.
        private sealed class Thread : ACD
        {
            private readonly JBD worm;

            public Thread(JBD P) : base(P)
            {
                worm = P;
                OG = QG();
            }

            protected override KKM VT => worm.FPV.MOV;
            protected override KKM LT => worm.FPV.MOV;
        }
    }
}
