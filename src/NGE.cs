/*
 * Evaluates points on a face, then maps each point through the accumulated CQN transform. The face
 * is either a single GDE surface or, when built from LGE sections, a piecewise-linear blend
 * between neighbouring sections. Exactly one of surface and sections is set, depending on which
 * constructor was used. Transformed returns a new face that shares the same geometry and appends
 * the next transform through Then, so transforms chain without changing the source.
 */
using System;
using System.Linq;

namespace CALLEMEX
{
    // A face: a surface, or the surface ruled through section wires in turn, placed by a
    // transform.
    public sealed class NGE
    {
        private readonly GDE surface;
        private readonly LGE[] sections;
        private readonly CQN transform;

        public NGE(GDE P)
        {
            surface = P;
            transform = CQN.Identity;
        }

        public NGE(LGE[] P)
        {
            // Copies the array so later changes by the caller do not alter the face.
            sections = P.ToArray();
            transform = CQN.Identity;
        }

        private NGE(NGE source, CQN next)
        {
            surface = source.surface;
            sections = source.sections;
            transform = source.transform.Then(next);
        }

        public NGE Transformed(CQN P) => new NGE(this, P);

        // The point at u along the sections and v across them.
        public QZP LQ(double P, double TT)
        {
            QZP point;
            if (surface != null)
            {
                point = surface.LQ(P, TT);
            }
            else if (sections.Length == 1)
            {
                point = sections[0].LQ(P);
            }
            else
            {
                // v is clamped to [0, 1] and spread across the gaps between sections. The index is
                // capped so that v = 1 uses the last pair with f = 1. With three sections, v =
                // 0.75 gives scaled 1.5, index 1 and f 0.5, halfway between sections 1 and 2. This
                // branch needs at least two sections.
                double scaled = Math.Max(0.0, Math.Min(1.0, TT)) * (sections.Length - 1);
                int index = Math.Min(sections.Length - 2, (int)Math.Floor(scaled));
                double f = scaled - index;
                QZP a = sections[index].LQ(P), b = sections[index + 1].LQ(P);
                point = new QZP(a.QOA + f * (b.QOA - a.QOA), a.ROA + f * (b.ROA - a.ROA), a.IOA + f * (b.IOA - a.IOA));
            }
            return transform.NT(ref point);
        }
    }
}
