namespace CALLEMEX
{
	/// <summary>
	/// Defines, in the X-Z plane, a tip circle that is radiused to meet the bottom of the active fillet given a tip circle radius and rack tip
	/// circle center elevation.
	/// </summary>
	internal sealed class QRM : CRM
	{
		/// <summary>
		/// Cached point lists stay null until first read, then are reused; NG fills them with one
		/// shared empty list instead.
		/// </summary>
		private readonly PDM P;
		private readonly CRM TT;

		public QRM(PDM P, CRM TT)
		{
			this.P = P;
			this.TT = TT;
		}

		public YHE XT { get { return TT.XT; } }

		public double AT
		{
			get
			{
				// Starts from the wrapped curve's value and can only raise it, never lower it
				// below TT.AT.
				double T = TT.AT;
				double U = double.PositiveInfinity;
				foreach (QYU X in P.RIV.JTGT)
				{
					DZU Y = X.OTGT(P.RIV);
					// Skips entries flagged AGY, with a NaN HWO or with a non-positive NVFT; a
					// negative Z is also ignored below.
					if (!Y.AGY && !double.IsNaN(Y.HWO) && !(Y.NVFT <= 0))
					{
						double Z = X.TDUT - (Y.HWO + P.OUQT) / 2;
						if (!(Z < 0))
							U = System.Math.Min(U, Z);
					}
				}
				// With no usable entry U stays infinite, so it falls back to zero and the result
				// becomes max(TT.AT, P.OUQT).
				if (double.IsInfinity(U))
					U = 0;
				return System.Math.Max(T, P.OUQT + U);
			}
		}

		public GSM IT
		{
			get
			{
				double A = P.MMXT / 2;
				double B = System.Math.Acos(P.RIV.ZNJT * System.Math.Cos(P.DVGT) / A);
				// Acos gives NaN when its argument leaves [-1, 1]; no curve is built in that case.
				if (double.IsNaN(B))
					return null;
				double T = 0, U = (System.Math.PI * P.RIV.UBO - CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(P.RIV.JSFT.WTXT[QQG.TT(P.VCL)])) / (P.RIV.ZBV * P.RIV.YDL * System.Math.Cos(P.RIV.MBO)), X = 0;
				int Y = 0, Z = 100;
				bool AA = false;
				double S = P.OUQT / 2;
				// Steps A toward S by 5% of (S - MMXT/2) per pass until T no longer exceeds U,
				// giving up after 101 passes.
				do
				{
					X = 0.5 * (KWP.RT(S) - KWP.RT(A)) / (S - A * System.Math.Sin(B));
					T = XBP.NU(B) - XBP.NU(P.DVGT) + System.Math.Atan(X * System.Math.Cos(B) / (A - X * System.Math.Sin(B)));
					A += 0.05 * (S - P.MMXT / 2);
					Y++;
					AA = Y > Z;
				}
				while (T > U && !AA);

				// When the loop gives up, X falls back to a quarter of the gap between MMXT/2 and
				// S, before the sign flip below.
				if (AA)
					X = -0.25 * (P.MMXT / 2 - S);
				X *= -1;

				// X is used as a radius below, so it is kept positive, at least 1e-9.
				double eps = 1e-9;
				if (X <= eps)
					X = eps;
				double V = (P.RIV.ZBV * S - X) * System.Math.Sin(U - T), W = (P.RIV.ZBV * S - X) * System.Math.Cos(U - T);
				JNP Q = new JNP(0.5 * System.Math.PI + (U - T), System.Math.Tan(B) - XBP.NU(P.DVGT), false);
				IZM R = new IZM(new UZP(V, W), X, Q);
				UZP M = ((GSM)XT).VQ(((GSM)XT).BD(System.Math.Abs(P.MMXT / 2)));
				// From the involute's form point along the line to the arc's end, then round the arc to the root
				// circle, so the fillet ends on the root as the drawing's root arc takes it.
				GSM arc = ((GSM)R).KK();
				return new HHE(QTE.MN(M, arc.ER), arc);
			}
		}

		public bool PT { get { return TT.PT; } }

		public double NT() { return TT.NT(); }
	}
}
