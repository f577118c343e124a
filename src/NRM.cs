/*
 * Extension methods on curves: the P overloads pass a curve and a target point to TT, while GT and
 * DT turn each curve in a sequence into its own list of points.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
	public static class NRM
	{
		public static GSM P(this NHE P, UZP TT, ETE GT)
		{
			return NRM.TT(P, TT, GT);
		}

		public static GSM P(this IZM P, UZP TT, ETE GT)
		{
			return NRM.TT(P, TT, GT);
		}

		private static GSM TT(this LZM P, UZP TT, ETE GT)
		{
			// If the curve's JR point already compares equal to TT, the curve is returned as it
			// is; otherwise U is built from JR to TT.
			if (((DNP<UZP>)KSM.ET).Compare(((GSM)P).JR, TT) == 0)
				return P;
			ETE U = QTE.MN(((GSM)P).JR, TT);
			if (GSM.IC(GT, null))
			{
				// When GT is given and M reports entries, U is rebuilt to end at the QT point that
				// DG picks from M.
				List<GRN> M = U.SQ(GT);
				if (M.TG())
				{
					UZP E = M.DG().QT;
					U = QTE.MN(((GSM)P).JR, E);
					if (((DNP<UZP>)KSM.ET).Compare(((GSM)P).JR, E) == 0)
						return P;
				}
			}
			return new HHE(P, U);
		}

		public static List<List<QZP>> GT(this IEnumerable<GSM> P, int TT, int GT = 0)
		{
			return P.Select(JT =>
			{
				return JT.TRange.GriddedValues(TT, false).Select(UT =>
				{
					EZP MT = JT.DK(UT, GT);
					return new QZP(ref MT);
				}).ToList();
			}).ToList();
		}

		public static List<List<QZP>> DT(this IEnumerable<GSM> P, int TT, int GT, int DT = 0)
		{
			return P.Select(LT =>
			{
				// DT takes its parameters from PR with both tolerances at 1e-10, where GT uses TT
				// gridded values of TRange.
				return LT.PR(TT, GT, 1e-10, 1e-10).Select(WT =>
				{
					EZP YT = LT.DK(WT, DT);
					return new QZP(ref YT);
				}).ToList();
			}).ToList();
		}
	}
}
