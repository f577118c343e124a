using System;
using System.Linq;

namespace CALLEMEX
{
    // A finite element node model as a drawing object: its nodes and the models it is made of.
    public class YIN : COM
    {
        public NNN AT { get; set; } = new NNN();

        public double RotationAngle { get; private set; }
        public EZP RotationAxis { get; private set; } = EZP.ZVOT;
        public EZP Translation { get; private set; } = EZP.Identity;

        // Adds the model P: its nodes join this model's nodes and are numbered on from them.
        public void QT(YIN P)
        {
            int next = AT.Count == 0 ? 0 : AT.Where(node => node != null).Select(node => node.CQWT).DefaultIfEmpty(-1).Max() + 1;
            foreach (ENN node in P.AT.Where(node => node != null && !AT.Contains(node)))
            {
                node.CQWT = next++;
                AT.Add(node);
            }
            FGO(P);
        }

        public void Add(YIN P) => QT(P);

        // Sets the rotation about an axis and the translation the model is drawn with.
        public void SetTransform(double angle, ref EZP axis, ref EZP translation)
        {
            RotationAngle = angle;
            RotationAxis = axis;
            Translation = translation;
        }

        // Rotates the nodes by P about the axis TT and then moves them by GT.
        public void OT(double P, ref EZP TT, ref EZP GT)
        {
            AT.AG(P, ref TT);
            AT.XG(ref GT);
        }
    }
}
