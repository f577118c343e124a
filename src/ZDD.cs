using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Class for pinion/wheel loaded tooth contact point matching
    /// </summary>
    public abstract class ZDD
    {
        /// <summary>
        /// Gleason-Hypoid gear machinery
        /// </summary>
        private readonly GGD machine;
        /// <summary>
        /// Coordinates of contact point on gear
        /// </summary>
        private readonly KNM gearPoint;
        /// <summary>
        /// Coordinates of contact point on pinion
        /// </summary>
        private readonly KNM pinionPoint;

        /// <summary>
        /// Compare pinion/gear contact points for sorting
        /// </summary>
        public sealed class BDD : IComparer<ZDD>
        {
            /// <summary>
            /// Create a ZDD.BDD
            /// </summary>
            public BDD() { }

            /// <summary>
            /// Compares two ZDD's
            /// </summary>
            /// <param name="x">First ZDD to compare</param>
            /// <param name="y">Second ZDD to compare</param>
            /// <returns>-1, if x&lt;y, 0 if x==y, 1 if x &gt; y</returns>
            public int Compare(ZDD x, ZDD y)
            {
                // Ordering uses only the gear point's LU value. Two ZDD objects with equal LU
                // compare as equal even if their pinion points differ, so the order is not stable
                // under List.Sort.
                return x.ET.LU.CompareTo(y.ET.LU);
            }
        }

        /// <summary>
        /// Value supplied by the derived class
        /// </summary>
        public abstract double UT { get; }

        /// <summary>
        /// Constructor for a ZDD
        /// </summary>
        /// <param name="P">KNM for the Gear</param>
        /// <param name="TT">KNM for the Pinion</param>
        /// <param name="GT">GGD Cutter</param>
        protected ZDD(KNM P, KNM TT, GGD GT)
        {
            this.gearPoint = P;
            this.pinionPoint = TT;
            this.machine = GT;
        }

        /// <summary>
        /// Gleason-Hypoid cutter/machine
        /// </summary>
        public GGD MT
        {
            get
            {
                return this.machine;
            }
        }

        /// <summary>
        /// KNM for the Gear contact point
        /// </summary>
        public KNM ET
        {
            get
            {
                return this.gearPoint;
            }
        }

        /// <summary>
        /// KNM for the Pinion contact point
        /// </summary>
        public KNM JT
        {
            get
            {
                return this.pinionPoint;
            }
        }

        /// <summary>
        /// Contact measure of the pinion
        /// </summary>
        /// <param name="P">Scaling value for the tooth being evaluated</param>
        public double QT(double P)
        {
            QZP X = this.JT.UM;
            QZP Y = JZP.CT(ref X, P);
            // Neither A nor the surrounding values are used in the returned measure; only the NT
            // of G and EM is.
            double A = P * JZP.BT(ref X);
            EZP G = QZP.HVIT(ref Y, ref X);
            EZP I = this.JT.EM;
            return Math.Abs(JZP.NT(ref G, ref I));
        }

        /// <summary>
        /// Contact measure of the gear
        /// </summary>
        /// <param name="P">Scaling value for the tooth being evaluated</param>
        public double RT(double P)
        {
            EZP T = this.JT.EM;
            // G is the pinion EM vector scaled by P. The result is the absolute value of the QOA
            // component of G combined with the HVIT of UM and KOA.
            EZP G = EZP.SOIT(P, ref T);
            EZP I = EZP.YVOT;
            QZP J = this.JT.UM;
            QZP H = QZP.KOA;
            EZP Q = QZP.HVIT(ref J, ref H);
            I = G.DYDG(ref Q);
            return Math.Abs(I.QOA);
        }

        /// <summary>
        /// Compute the principal curvatures of the composed surface
        /// </summary>
        /// <param name="P">Curvature, principal orientation 1</param>
        /// <param name="TT">Curvature, principal orientation 2</param>
        /// <param name="GT">Rotated angle to align with the principal directions</param>
        public void KT(out double P, out double TT, out double GT)
        {
            // Handedness signs are +1 for Right and -1 for any other value.
            // i1 follows the hand of the wheel (MD), i2 that of the pinion (UD).
            int i1 = this.MT.IT.MD.YSRT == Handedness.Right ? 1 : -1;
            int i2 = this.MT.IT.UD.YSRT == Handedness.Right ? 1 : -1;

            EZP ex = this.JT.QM;
            EZP tp = this.ET.QM;
            EZP tx, tt;
            // The pinion tangent is taken into the wheel frame at this contact (pinion turned by
            // KT, wheel by the roll CT); the wheel tangent and normal are in that frame already.
            EZP xb = EZP.Multiply(MT.IT.TransformAt(MT.KT.KT, MT.KT.CT), ex);
            tx = JZP.HG(ref xb, true);
            xb = tp;
            tt = JZP.HG(ref xb, true);

            EZP uxy = JZP.HG(this.ET.EM, true);
            EZP t1x = EZP.SOIT(ref uxy, tx);
            EZP t2t = EZP.SOIT(ref uxy, tt);

            // Relative angle between the pinion and gear surface frames, taken as the arctangent
            // of a ratio of two NT products. Math.Atan keeps it within ±π/2, and a zero
            // denominator gives ±π/2 rather than an exception.
            double ST = Math.Atan(JZP.NT(ref t1x, ref tt) / JZP.NT(ref tx, ref tt));
            double A = Math.Sin(ST);
            double C = Math.Cos(ST);

            // The i2 sign flips the normal curvatures XU and AU with the handedness of UD, while
            // the twist term IU is left unsigned.
            double Il = i2 * this.JT.XU;
            double Ix = i2 * this.JT.AU;
            double Im = this.JT.IU;
            // Rotate the pinion curvature terms through ST so they are expressed in the gear
            // frame. Irt and Imm are the normal curvatures along the two axes, and Irm is the
            // twist term; for ST = 0 they reduce to Il, Im and Ix.
            double Irt = Il * C * C + 2.0 * Im * A * C + Ix * A * A;
            double Irm = (Ix - Il) * A * C + Im * (C * C - A * A);
            double Imm = Il * A * A - 2.0 * Im * A * C + Ix * C * C;

            double Gl = i2 * this.ET.XU;
            double Gx = i2 * this.ET.AU;
            double Gm = this.ET.IU;
            // The composed surface is the gear curvature plus the rotated pinion curvature, added
            // component by component.
            double Grt = Gl + Irt;
            double Grm = Gm + Irm;
            double Gmm = Gx + Imm;

            //'Determine the angle to the principal coordinate system
            GT = 0.5 * Math.Atan(2.0 * Grm / (Gmm - Grt));

            // GT is half an arctangent, so it lies within ±π/4. When Gmm equals Grt, the division
            // yields ±infinity and GT becomes ±π/4. If Grm is also zero, the result is NaN and so
            // are both curvatures.
            double E = Math.Sin(GT);
            double F = Math.Cos(GT);

            //'Determine the principal curvatures for the composed surface
            P = i1 * (Grt * F * F - 2.0 * Grm * E * F + Gmm * E * E);
            TT = i1 * (Grt * E * E + 2.0 * Grm * E * F + Gmm * F * F);
        }

        /// <summary>
        /// Return a summary of the ZDD
        /// </summary>
        public override string ToString()
        {
            return string.Format("Wheel point: {0}; Pinion Point: {1}", ET, JT);
        }
    }

    /// <summary>
    /// Object that contains the tooth surface-pass definition for pinions.
    /// </summary>
    [System.ComponentModel.Description("Pinion Conical Machine Settings Specified")]
    public sealed class TUD: KDD
    {
        #region //Constructor
        /// <summary>
        /// Constructor for definition object that contains the tooth surface-pass definition for pinions.
        /// </summary>
        /// <param name="P">Machine-Tool-Settings</param>
        /// <param name="TT">Machine settings</param>
        /// <param name="GT">Root angle settings</param>
        public TUD(TMD P, WED TT, HQD GT) : base(P,TT)
        {
            // A new HQD is built from GT, so SPMT does not hold the caller's instance.
            SPMT = new HQD(GT);
        }
        #endregion //Constructor

        public override void EXV()
        {
            
        }

    }

}
