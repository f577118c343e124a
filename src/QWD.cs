/*
 * Finds the angles u at which −sin(a)·(x·cos u + y·sin u) + cos(a)·z equals the target TT, where
 * (x, y, z) is the stored point and a is the negated constructor angle, and wraps each angle in an
 * MWD. XT solves this in closed form, QT pairs each root with a fresh RVM built over the point and
 * IT, and IT maps a point through the transform CT builds for that angle.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public sealed class QWD : ZNM<MWD>

    {
        readonly double TT;
        QZP GT;
        readonly double DT;
        readonly double UT;
        readonly double MT;
        readonly double ET;
        readonly double JT;

        /// <summary>
        /// The third argument is stored negated as DT, with its sine and cosine cached in ET and
        /// JT; the fourth becomes the divisor UT in CT.
        /// </summary>
        public QWD(in QZP P, double TT, double GT, double DT, double UT, DoubleRange MT, double ET)
        {
            this.GT = P;
            this.TT = TT;
            this.DT = -GT;
            this.UT = DT;
            this.MT = UT;
            this.ET = Math.Sin(this.DT);
            JT = Math.Cos(this.DT);
        }

        /// <summary>
        /// Tolerance used by AT; being public and static, a change affects every instance.
        /// </summary>
        public static double P = 1E-10;

        public override IEnumerable<MWD> QT()
        {
            foreach (var P in XT())
                yield return new MWD(KT, P);
        }

        protected override LVM RT
        {
            get
            {
                return new LVM(AT);
            }
        }

        protected override RVM KT
        {
            get
            {
                var P = new RVM(ref GT, IT);
                return P;
            }
        }

        public OOP CT(double P)
        {
            // UT must be nonzero. Example: P = 0 makes both angles 0 and gives the entries (−JT,
            // 0, −ET, 0, 0, −1, 0, MT, −ET, 0, JT, 0).
            double TT = P / UT;
            var u = TT;
            var N = P;
            var T = MT;
            var Q = Math.Cos(u);
            var n = Math.Sin(u);
            var mK = Math.Cos(N);
            var m = Math.Sin(N);
            var mx = new OOP(-JT * Q * mK + n * m, -JT * Q * m - n * mK, -ET * Q, n * T, JT * n * mK + Q * m, JT * n * m - Q * mK, ET * n, Q * T, -ET * mK, -ET * m, JT, 0);
            return mx;
        }

        public double FT(double P, in QZP TT)
        {
            var u = P;
            var DT = Math.Cos(u);
            var UT = Math.Sin(u);
            var mQ = -ET * DT * TT.QOA - ET * UT * TT.ROA + JT * TT.IOA;
            return mQ;
        }

        IEnumerable<double> XT()
        {
            var P = this.DT;
            var TT = this.GT.QOA;
            var GT = this.GT.ROA;
            var DT = this.GT.IOA;
            var UT = this.TT;
            var MT = GT / TT;
            var ET = this.ET;
            var JT = this.JT;
            // Dividing by −ET·x gives cos u + (y/x)·sin u = XT, and with YT = atan(x/y) this
            // becomes sin(u + YT) = XT·sin YT. Example: x = y = 1 and XT = 1 give YT = π/4 and ZT
            // = 0.
            var XT = (UT - JT * DT) / (-ET * TT);
            var YT = Math.Atan(1 / MT);
            var ZT = Math.Asin(XT * Math.Sin(YT)) - YT;
            var TU = new List<double>();
            // NaN means there is no real root, either because |XT·sin YT| > 1 or because x = 0.
            if (!double.IsNaN(ZT))
                TU.Add(ZT);
            // Unless JKJT is set (the default settings leave it false), only this first root is
            // returned.
            if (!UWD.LYY.JKJT)
                return TU;

            // Each extra candidate is kept only if it passes the WG check against TT at 1E-10 and
            // differs by at least 1E-10 from every angle already kept.
            var u = Math.PI;
            var UU = YT - u;
            var VU = Math.Asin(XT * Math.Sin(UU)) - UU;
            var PU = Math.PI - Math.Asin(XT * Math.Sin(UU)) - UU;
            var WU = Math.PI - Math.Asin(XT * Math.Sin(YT)) - YT;

            if (!double.IsNaN(VU) && (-ET * Math.Cos(VU) * TT - ET * Math.Sin(VU) * GT + JT * DT).WG(UT, 1E-10) && !TU.Any(eU => Math.Abs(VU - eU) < 1E-10))
                TU.Add(VU);

            if (!double.IsNaN(PU) && (-ET * Math.Cos(PU) * TT - ET * Math.Sin(PU) * GT + Math.Cos(P) * DT).WG(UT, 1E-10) && !TU.Any(eU => Math.Abs(PU - eU) < 1E-10))
                TU.Add(PU);

            if (!double.IsNaN(WU) && (-ET * Math.Cos(WU) * TT - ET * Math.Sin(WU) * GT + JT * DT).WG(UT, 1E-10) && !TU.Any(eU => Math.Abs(WU - eU) < 1E-10))
                TU.Add(WU);

            return TU;
        }

        bool AT(QZP P)
        {
            return P.IOA.WG(TT, QWD.P);
        }

        QZP IT(QZP P, double TT)
        {
            var GT = CT(TT);
            var DT = QZP.SOIT(GT,P);
            return DT;
        }


    }
}
