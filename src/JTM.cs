/*
 * Extension helpers for gear geometry. P builds a QZP from a profile point, with optional
 * mirroring of its first coordinate. TT reports whether a root circle section exists. GT returns
 * the curve of a flank section.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
	public static class JTM
	{
		public static QZP P(this KGM P, double TT, double GT, bool DT)
		{
            UZP point = P.WD(P.XNV).VQ(GT);
            // DT negates the point's first coordinate, and TT becomes the third coordinate. JZP.JT
            // then receives CGM.AT(P) scaled by TT.
            QZP result = new QZP((DT ? -point.QOA : point.QOA) , point.ROA, TT);
            result = JZP.JT(ref result, CGM.AT(P) * TT);
            return result;
		}

        public static bool TT(this DZU P)
        {
            return P.KCL[FlankSections.RootCircle] != null;
        }

        public static CEN GT(this DZU P, FlankSections TT, int GT)
        {
            // When Status.EHGT is set, returns a CEN holding only UZP.COA, whatever section was
            // asked for.
            if (P.Status.EHGT)
            {
                CEN result = new CEN();
                result.FGO(UZP.COA);
                return result;
            }

            if (P.KCL[TT] == null)
                return null;

            // A missing section gives null. Otherwise the section's SD is called with GT, 6
            // segments and tolerances of 1e-10.
            int segments = 6;
            return P.KCL[TT].SD(GT, segments, 1e-10, 1e-10);
        }
	}
}
