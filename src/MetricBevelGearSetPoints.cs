/*
 * Adds motion and transform calculations to flank points of a bevel gear set, plus a point type
 * that builds its CJD from stored values. RED holds an angle LT and an offset WT, fills fillet
 * values through the setting's XT, and in UJ derives a rotation GJ from the current point and
 * normal. JJ and QJ shift the point by BE.MEL, compute GJ and treat NaN as failure. XJ composes a
 * transform from TJ, LT, WT and GJ, so QJ sets TJ before reading it.
 */
using System;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public abstract class RED : RJD
    {
        protected double LT;
        protected double WT;
        private double mMeanRotation;
        private double mRotation;
        
        protected RED() { }

        /// <summary>
        /// Angle and offset come from setting.BT, with zero rotation.
        /// </summary>
        protected RED(BMD setting, ActiveConicalFlank flank) : this(setting, flank, setting.BT.DWET, setting.BT.LJL, 0) { }

        protected RED(BMD setting, ActiveConicalFlank flank, double angle, double offset, double rotation) : base(setting, flank)
        {
            LT = angle;
            WT = offset;
            UA = rotation;
        }

        /// <summary>
        /// Called by NM during the fillet calculation and directly by JJ; XT on PJ fills the fillet
        /// values after the base step.
        /// </summary>
        protected override void CU()
        {
            base.CU();
            PJ.XT(this);
        }

        /// <summary>The bevel gear set</summary>
        public WIU BE { get { return NJ.BT; } }

        protected double SE { get { return Math.Sin(LT); } }

        protected double HJ { get { return Math.Cos(LT); } }

        public double TJ { get { return mMeanRotation; } set { mMeanRotation = value; } }

        public double GJ { get { return mRotation; } }

        /// <summary>
        /// -1 for a right-hand OJ, +1 otherwise.
        /// </summary>
        protected int DJ { get { return OJ.YSRT == Hand.Right ? -1 : +1; } }

        /// <summary>Populate <see cref="GJ"/></summary>
        protected void UJ()
        {
            var point = UM;
            var origin = QZP.KOA;
            var radial = QZP.HVIT(ref point, ref origin);
            // The three components mix the tangent with the normal, weighted by DJ, WT, SE, HJ and
            // 1/LBZ; RRG.UT turns them into an angle whose sign DJ sets. A NaN result marks
            // failure for callers.
            var tangent = EZP.SOIT(ref radial, EM);
            var x = tangent.IOA * SE + DJ * WT * EM.IOA * HJ;
            var y = DJ * (tangent.ROA * SE + DJ * WT * EM.ROA * HJ);
            var z = (1 / BE.LBZ + HJ) * tangent.QOA - DJ * WT * EM.QOA * SE;
            var rotation = DJ * RRG.UT(x, y, z, false);
            mRotation = rotation;
        }

        public bool JJ(ref EZP axis, ref EZP velocity, ref EZP relativeVelocity, ref QZP point, ref EZP normal, ref EZP filletNormal)
        {
            axis = new EZP(-KM * HJ, KM * DJ * SE, 0);
            velocity = new EZP(KM * (1 / BE.LBZ + HJ), -KM * DJ * SE, 0);
            JA();
            CU();
            var location = UM;
            UM = location.VQUG(BE.MEL);
            UJ();
            // By this point axis and velocity already hold new values, while the other outputs are
            // left untouched.
            if (double.IsNaN(GJ))
                return false;
            location = UM;
            // The point, the normal and the fillet normal are all turned by -GJ.
            point = JZP.CT(ref location, -GJ);
            var direction = EM;
            direction = direction.WJUG(-GJ);
            normal = EZP.SOIT(ref direction, KM);
            direction = JM;
            filletNormal = direction.WJUG(-GJ);
            location = QZP.KOA;
            direction = EZP.SOIT(ref velocity, QZP.HVIT(ref point, ref location));
            var offsetAxis = EZP.SOIT(ref axis, EZP.ZVOT);
            relativeVelocity = EZP.HVIT(ref direction, EZP.SOIT(ref offsetAxis, WT));
            // Undoes the MEL shift made before UJ.
            this.UM = this.UM.VQUG(-BE.MEL);
            return true;
        }

        private CALLEMEX.MathUtility.Vector6D QJ()
        {
            UM = UM.VQUG(BE.MEL);
            UJ();
            if (double.IsNaN(GJ))
            {
                VE();
                // Point and normal are reset by VE, and all six components are NaN.
                return new CALLEMEX.MathUtility.Vector6D(double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN);
            }
            // TJ must be set before XJ is read, since XJ uses it.
            TJ = GJ * BE.LBZ;
            var location = QZP.SOIT(XJ, UM);
            var direction = EZP.SOIT(XJ, EM);
            direction = direction.GEY();
            return new CALLEMEX.MathUtility.Vector6D(ref location, ref direction);
        }

        /// <summary>
        /// RJ runs JA first; KJ skips it.
        /// </summary>
        public CALLEMEX.MathUtility.Vector6D RJ()
        {
            JA();
            return QJ();
        }

        public CALLEMEX.MathUtility.Vector6D KJ()
        {
            return QJ();
        }

        public BBP XJ
        {
            get
            {
                // Combined in this order: mean rotation by -TJ, tilt by DJ * LT, shift along z by
                // WT, then rotation by -GJ.
                var rotation = BBP.SMUG(-mRotation);
                var tilt = BBP.TEUG(DJ * LT);
                var shift = new QZP(0, 0, WT);
                var translation = BBP.DEUG(ref shift);
                var meanRotation = BBP.SMUG(-TJ);
                return BBP.SOIT(BBP.SOIT(BBP.SOIT(meanRotation, tilt), translation), rotation);
            }
        }
    }

    public sealed class CED : IED
    {
        private readonly double mFirstValue;
        private readonly double mSecondValue;
        private readonly double mThirdValue;

        /// <summary>
        /// Takes the three CJD values from the setting; the other constructor receives them
        /// directly.
        /// </summary>
        public CED(TMD setting, double first, double second) : base(setting.UAMT.VPMT, setting.RAMT.ELMT, setting.ZRGT, first, second)
        {
            mFirstValue = setting.CZMT;
            mSecondValue = setting.KZMT;
            mThirdValue = setting.BPMT.WT;
        }

        public CED(TMD setting, double first, double second, double firstValue, double secondValue, double thirdValue) : base(setting.UAMT.VPMT, setting.RAMT.ELMT, setting.ZRGT, first, second)
        {
            mFirstValue = firstValue;
            mSecondValue = secondValue;
            mThirdValue = thirdValue;
        }

        /// <summary>
        /// Builds a CJD from NJ, the flank and the three stored values.
        /// </summary>
        protected override CJD OU()
        {
            return new CJD(NJ, RM, mFirstValue, mSecondValue, mThirdValue);
        }
    }
}
