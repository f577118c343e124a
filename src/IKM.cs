using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Places the gears of a cylindrical gear set in its plane and draws them there: each gear
    /// (or clone) as its tip, reference and root circles with a mark that turns with it. The set
    /// as a whole is drawn meshing, the root gear turning one pitch over a cycle and each gear
    /// turning with it at its tooth ratio, an external mesh reversing the sense.
    /// </summary>
    public sealed class IKM : MYM
    {
        private readonly PWU set;

        public IKM(PWU P)
        {
            set = P;
        }

        public string DrawingName => set.Name + " Meshing";

        // The drawing of a gear or clone in its place, turned by GT.
        public TBM FFET(DZU P, int TT, double GT = 0.0)
        {
            TBM drawing = new TBM();
            UZP centre = UZP.KOA;
            drawing.EM(new BYM(centre, 0.5 * Math.Abs(P.HWO)));
            drawing.EM(new BYM(centre, 0.5 * Math.Abs(P.YDL)));
            drawing.EM(new BYM(centre, 0.5 * Math.Abs(P.TWO)));
            drawing.EM(new NBM(centre, new UZP(0.5 * Math.Abs(P.HWO), 0.0)));
            drawing.MU(GT);
            drawing.JU = P.INFT(TT);
            return drawing;
        }

        // The angle each gear turns through at phase P: the root gear one pitch over a cycle.
        public Dictionary<DZU, double> Angles(double P)
        {
            var angles = new Dictionary<DZU, double>();
            DZU root = set.YYTT;
            if (root == null)
            {
                return angles;
            }
            var sense = new Dictionary<DZU, int> { { root, 1 } };
            var queue = new Queue<DZU>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                DZU gear = queue.Dequeue();
                foreach (QYU mesh in set.JTGT.Where(m => m.ITGT == gear || m.PTGT == gear))
                {
                    DZU mate = mesh.OTGT(gear);
                    if (!sense.ContainsKey(mate))
                    {
                        sense[mate] = mesh.IsInternal ? sense[gear] : -sense[gear];
                        queue.Enqueue(mate);
                    }
                }
            }
            foreach (var pair in sense)
            {
                // Equal pitch line travel: the root turns 2 pi / zroot, each gear zroot / z times
                // that, i.e. one pitch of its own.
                angles[pair.Key] = pair.Value * P * 2.0 * Math.PI / Math.Abs(pair.Key.QHTT);
            }
            return angles;
        }

        public WYM XAAT(double P)
        {
            TBM drawing = new TBM();
            Dictionary<DZU, double> angles = Angles(P);
            foreach (DZU gear in set.NTGT)
            {
                angles.TryGetValue(gear, out double angle);
                for (int i = -1; i < gear.EBRT; i++)
                {
                    drawing.EM(FFET(gear, i, angle));
                }
            }
            return drawing;
        }

        public VYM DrawingAtPhase(double P, params string[] TT) => new VYM(XAAT(P), true);
    }
}
