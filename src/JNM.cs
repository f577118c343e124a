using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // Chaining of curve segments into wires.
    public static class JNM
    {
        private const double Tolerance = 1e-6;

        // The segments in chain order: each next one is the one with an end nearest the end of
        // the chain so far, turned round when its last point is the nearer.
        public static IEnumerable<IOM> TT(IEnumerable<IOM> P)
        {
            var left = P.ToList();
            if (left.Count == 0) yield break;
            IOM current = left[0];
            left.RemoveAt(0);
            yield return current;
            QZP end = current.KT();
            while (left.Count > 0)
            {
                int best = 0;
                bool flip = false;
                double nearest = double.MaxValue;
                for (int i = 0; i < left.Count; i++)
                {
                    double toStart = JZP.NG(end, left[i].CT()), toEnd = JZP.NG(end, left[i].KT());
                    if (toStart < nearest) { nearest = toStart; best = i; flip = false; }
                    if (toEnd < nearest) { nearest = toEnd; best = i; flip = true; }
                }
                IOM next = flip ? new XGE(left[best], true) : left[best];
                left.RemoveAt(best);
                end = next.KT();
                yield return next;
            }
        }

        // The segments, in the order given, joined into one wire: a segment is turned round when
        // its last point meets the wire's end; a gap is bridged by a line, and the wire is closed
        // by one when TT is set.
        public static LGE P(List<IOM> P, bool TT)
        {
            var curves = new List<XGE>();
            foreach (IOM segment in P)
            {
                bool flip = false;
                if (curves.Count > 0)
                {
                    QZP end = curves[curves.Count - 1].KT();
                    flip = JZP.NG(end, segment.KT()) < JZP.NG(end, segment.CT());
                    QZP start = flip ? segment.KT() : segment.CT();
                    if (JZP.NG(end, start) > Tolerance) curves.Add(new XGE(new WOM(ref end, ref start), false));
                }
                curves.Add(new XGE(segment, flip));
            }
            if (TT && curves.Count > 0)
            {
                QZP last = curves[curves.Count - 1].KT(), first = curves[0].CT();
                if (JZP.NG(last, first) > Tolerance) curves.Add(new XGE(new WOM(ref last, ref first), false));
            }
            return new LGE(curves, Tolerance);
        }
    }
}
