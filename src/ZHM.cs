/*
 * Defines OT directly as two pieces of the form A·RT(x) + B·x + C in the depth converted by QXY.
 * The first piece uses the surface value as its constant term, and both pieces meet
 * valueAtCaseDepth at the converted case depth. Beyond endPosition the value is the core value LT,
 * and NT rescales OT through YT.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public sealed class ZHM : VHM
    {
        double valueAtCaseDepth;
        double offset;
        double firstA;
        double firstB;
        double firstC;
        double secondA;
        double secondB;
        double secondC;
        double endPosition;
        public ZHM(double P, double TT, double GT, double DT)
            : base(P, TT, GT)
        {
            valueAtCaseDepth = DT;
            offset = 0;
            CalculateCoefficients();
        }

        /// <summary>
        /// Static, so one converter is shared by all instances.
        /// </summary>
        static readonly KFV converter = SCV.SD.DIQG;
        void CalculateCoefficients()
        {
            double e = converter.QXY(WT);
            double fn = converter.QXY(offset);
            // Dividing by RT(e) - 2·fn·e, with firstB built from the same fn, makes the first
            // piece equal valueAtCaseDepth at e whatever fn is.
            firstA = (valueAtCaseDepth - VT) / (KWP.RT(e) - 2 * fn * e);
            firstB = -2 * firstA * fn;
            firstC = VT;
            double c = 2 * firstA * e + firstB;
            endPosition = FindEndPosition(e, c);
            secondA = c / (2 * (e - endPosition));
            secondB = -2 * secondA * endPosition;
            // secondC is solved so that the second piece also equals valueAtCaseDepth at e,
            // joining the two pieces there.
            secondC = valueAtCaseDepth - secondA * KWP.RT(e) - secondB * e;
        }

        double FindEndPosition(double P, double TT)
        {
            List<double> a = new List<double>
            {
                -KWP.RT(P) * TT - 2 * P * (LT - valueAtCaseDepth),
                2 * P * TT + 2 * (LT - valueAtCaseDepth),
                -TT
            };

            // Takes the largest value JG returns for these coefficients; LINQ Max throws if there
            // are none.
            return new WYP(a).JG().Max();
        }

        public override double NT(double P)
        {
            return YT(P);
        }

        public override double OT(double P)
        {
            double f = converter.QXY(WT);
            double feta = P * f;
            if (feta > endPosition)
            {
                return LT;
            }
            if (feta < f)
            {
                return firstA * KWP.RT(feta) + firstB * feta + firstC;
            }
            return secondA * KWP.RT(feta) + secondB * feta + secondC;
        }
    }
}
