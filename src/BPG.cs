/*
 * Works out, for one gear of a bevel pair, where the load acts on the tooth and the tooth shape at
 * its weakest root section, then hands the chosen values to the base class through the overridden
 * properties. The load point along the path of action takes one of three formulas: straight/zerol
 * when IsStraightOrZerol holds, otherwise the pinion form when CCDT is true and the wheel form
 * when it is false. That load point feeds UXDT, MXDT, JXDT and EXDT. A numeric solver then finds
 * the critical-section parameter at which BalanceResidual reaches zero. From it come the angle,
 * offsets, half thickness, load height and form factor. Nothing is cached, so every getter
 * recomputes its whole chain from the inherited state on each read.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MathUtility;
    using System.Collections;
    [DescriptionAttribute("ISO 10300 Single Flank Rating Bevel Method B2")]
    public sealed class BPG : ENG
    {
        public BPG(OPG P, CPG<DPG> TT) : 
                base(P, TT)
        {
        }
        /// <summary>
        /// FUV must hold an XPG. Otherwise the "as" cast yields null and every load-position
        /// property throws a NullReferenceException when read.
        /// </summary>
        private XPG MethodData
        {
            get
            {
                return (object)this.FUV as XPG;
            }
        }
        private double SpiralTerm
        {
            get
            {
                return this.RWDT.GDDT;
            }
        }
        private bool IsStraightOrZerol
        {
            get
            {
                return XBP.WG(this.IKGT.KDL, 0, 1E-09);
            }
        }
        /// <summary>
        /// CCDT selects the mate's virtual gear. True takes DRDT and false takes URDT; UXDT reads
        /// its radii.
        /// </summary>
        private DPG MateVirtualGear => this.CCDT ? this.DRDT : this.URDT;
        private double BaseRadius
        {
            get
            {
                return this.PWDT.VHDT;
            }
        }
        private double LoadPositionDenominator
        {
            get
            {
                return this.MethodData.FKDT;
            }
        }
        private double LoadPositionNumerator
        {
            get
            {
                return this.MethodData.IEDT;
            }
        }
        private double LoadPositionFactor
        {
            get
            {
                return this.MethodData.PEDT;
            }
        }
        /// <summary>
        /// Follows the same CCDT split as MateVirtualGear: false reads VWDT and true reads LWDT.
        /// CXDT, FXDT and every fillet step use this value.
        /// </summary>
        private double EdgeRadius
        {
            get
            {
                if ((this.CCDT == false))
                {
                    return this.VWDT;
                }
                return this.LWDT;
            }
        }
        private double ToolAddendum
        {
            get
            {
                return this.PWDT.XHDT;
            }
        }
        private double PitchRadius
        {
            get
            {
                return this.PWDT.FHDT;
            }
        }
        [LHV("ISO 10300-3:2014", "56")]
        [SFL("Point Of Load Application On Path Of Action For Maximum Root Stress For Straight" +
            " Bevel And Zerol Bevel Gear", "y<sub>3</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double WFDT
        {
            get
            {
                return ((this.RKDT / 2) + ((KWP.RT(this.RKDT) * this.LoadPositionNumerator) / KWP.RT(this.LoadPositionDenominator)));
            }
        }
        [LHV("ISO 10300-3:2014", "57")]
        [SFL("Point Of Load Application On Path Of Action For Maximum Root Stress For Spiral B" +
            "evel Pinions", "y<sub>31</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double YFDT
        {
            get
            {
                return this.SpiralLoadPointPosition(true);
            }
        }
        private double SpiralLoadPointPosition(bool isPinion)
        {
            double sign = (isPinion ? 1 : -1);
            // The sign term is added for the pinion and subtracted for the wheel. With KTDT at 0,
            // sin is 0, so that term vanishes and pinion and wheel give the same position.
            double position = ((this.RKDT / 2) + 
                        (((KWP.RT(this.RKDT) * this.LoadPositionNumerator * KWP.RT(Math.Cos(this.KTDT))) + 
                          (sign * this.SpiralTerm * this.RKDT * this.LoadPositionFactor * this.NWDT * Math.Sin(this.KTDT)))
                          / KWP.RT(this.LoadPositionDenominator)));
            return position;
        }
        [LHV("ISO 10300-3:2014", "58")]
        [SFL("Point Of Load Application On Path Of Action For Maximum Root Stress For Spiral B" +
            "evel Wheels", "y<sub>32</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double ZFDT
        {
            get
            {
                return this.SpiralLoadPointPosition(false);
            }
        }
        [LHV("ISO 10300-3:2014", "60")]
        [SFL("Distance From Mean Section To Point Of Load Application For Straight Bevel And " +
            "Zerol Bevel Gear", "x<sub>00</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double SFDT
        {
            get
            {
                // Equation 61 at a zero spiral angle, in metres as OEV's readers take it.
                return ((this.SpiralTerm * this.RKDT * this.LoadPositionFactor * this.NWDT * this.AWDT) / KWP.RT(this.LoadPositionDenominator));
            }
        }
        [LHV("ISO 10300-3:2014", "61")]
        [SFL("Distance From Mean Section To Point Of Load Application For Spiral Bevel Pinion" +
            "s", "x<sub>001</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double HXDT
        {
            get
            {
                return this.SpiralLoadPointDistance(true);
            }
        }
        private double SpiralLoadPointDistance(bool isPinion)
        {
            double sign = (isPinion ? 1 : -1);
            // Here the sign term is subtracted for the pinion and added for the wheel, the
            // opposite of SpiralLoadPointPosition. Again, with KTDT at 0 the sin factor removes it
            // and both calls agree.
            double distance = (((this.SpiralTerm * this.RKDT * this.LoadPositionFactor * this.NWDT * 
                                 KWP.RT(Math.Cos(this.KTDT)) * this.AWDT) -
                                (sign * KWP.RT(this.SpiralTerm) * this.LoadPositionNumerator * 
                                 Math.Sin(this.KTDT) * this.AWDT)) / 
                               KWP.RT(this.LoadPositionDenominator));
            return distance;
        }
        [LHV("ISO 10300-3:2014", "62")]
        [SFL("Distance From Mean Section To Point Of Load Application For Spiral Bevel Wheels" +
            "", "x<sub>002</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double GXDT
        {
            get
            {
                return this.SpiralLoadPointDistance(false);
            }
        }
        /// <summary>
        /// Picks which y the pressure-angle chain uses. The branch order matters: the
        /// straight/zerol test comes first, so a straight gear never reaches the CCDT split. CCDT
        /// false takes the wheel value ZFDT and true the pinion value YFDT.
        /// </summary>
        private double LoadPointPosition
        {
            get
            {
                if (this.IsStraightOrZerol)
                {
                    return this.WFDT;
                }
                if (this.CCDT == false)
                {
                    return this.ZFDT;
                }
                return this.YFDT;
            }
        }
        [LHV("ISO 10300-3:2014", "63")]
        [SFL("Normal Pressure Angle At Point Of Load", "α<sub>L</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double UXDT
        {
            get
            {
                // tan α_L = (y + a_v·sin α − sqrt(r_a² − r_b²)) / r_b: y runs along the path of contact from
                // where the mate's tip meets this gear, so r_a and r_b under the root are the mate's; α is the
                // virtual gears' pressure angle, that of their base radii.
                double tanPressureAngle = ((this.LoadPointPosition + 
                               (this.RWDT.MVGT * Math.Sin(this.PWDT.OHDT)) - 
                                Math.Sqrt((KWP.RT(this.MateVirtualGear.IHDT) - KWP.RT(this.MateVirtualGear.VHDT)))) / this.BaseRadius);
                // Math.Atan keeps the result within (−π/2, π/2). A NaN from the square root, which
                // occurs when the difference under it is negative, passes straight through.
                return Math.Atan(tanPressureAngle);
            }
        }
        [SFL("One-Half Of Angle Subtended By Normal Circular Tooth Thickness At Point Of Load " +
            "Application", "ξ<sub>h</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        [LHV("ISO 10300-3:2014", "64")]
        public double MXDT
        {
            get
            {
                // Half angle = half the thickness divided by the pitch radius (both relative), minus
                // inv(α_L), plus inv(α) at the pitch circle: the involute relation between the two.
                double angle = ((((this.PWDT.AHDT / 2) / this.PitchRadius) - XBP.NU(this.UXDT)) + 
                            XBP.NU(this.PWDT.OHDT));
                return angle;
            }
        }
        [SFL("Relative Distance From Pitch Circle To Pinion Point Of Load And The Wheel Tooth " +
            "Centreline", "Δr<sub>y0</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "65")]
        public double EXDT
        {
            get
            {
                // This is the radius at which the line at angle JXDT meets the base circle, minus
                // the pitch radius. For example, a base radius of 40, cos JXDT of 0.95 and a pitch
                // radius of 42 give 42.105 − 42 = 0.105, a point just outside the pitch circle.
                return ((this.BaseRadius / (Math.Cos(this.JXDT))) - this.PitchRadius);
            }
        }
        [LHV("ISO 10300-3:2014", "66")]
        [SFL("α<sub>h</sub>", "α<sub>h</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double JXDT
        {
            get
            {
                // JXDT depends on UXDT twice, directly and through MXDT, so every read
                // re-evaluates the load-point chain.
                return (this.UXDT - this.MXDT);
            }
        }
        [SFL("Mean Transverse Radius To Point Of Load Application", "r<sub>my0</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "67")]
        public double QXDT
        {
            get
            {
                double radialDistance = this.EXDT;
                double referenceRadius = this.PWDT.KHDT;
                // CWDT is scaled by the ratio of the shifted radius to the reference radius, and
                // then the EXDT offset, weighted by AWDT, is added. For example, a KHDT of 50 and
                // an OEV of 2 scale CWDT by 1.04. OEV itself comes from SFDT, GXDT or HXDT,
                // depending on the case.
                double radius = (((this.CWDT * (referenceRadius + this.OEV)) / referenceRadius) + 
                            (radialDistance * this.AWDT));
                return radius;
            }
        }
        /// <summary>
        /// Searches for the critical-section parameter between g_f0 and g_f0 plus half the pitch
        /// radius, half a radian of roll (ξ = g / r). Returns NaN when the solver finds no root, and that NaN then passes into every
        /// quantity derived from it.
        /// </summary>
        private double SolveCriticalSectionParameter()
        {
            DoubleRange range = new DoubleRange(XXDT, 
                                               (XXDT + (this.PitchRadius * 0.5)));
            // BalanceResidual ignores the object[] argument; the wrapper exists only to match the
            // solver's callback shape.
            Func<double, object[], double> balance = new Func<double, object[], double>(BalanceResidual);
            IRN solver = new IRN(new CRN(balance.Invoke), range, 1E-09, 1E-08);
            // Seeds ten starting points spaced 0.005·r apart from g_f0, covering the first 4.5%
            // of the search span.
            for (int guessIndex = 0; guessIndex < 10; guessIndex++)
            {
                // With a pitch radius of 40, the seeds run from XXDT to XXDT + 1.8 in steps of
                // 0.2, while the search range spans 20.
                solver.QD(XXDT + (0.005 * this.PitchRadius) * guessIndex);
            }
            double root = ((FRN)solver).FU();
            if (!double.IsNaN(root))
            {
                return root;
            }
            return double.NaN;
        }
        /// <summary>
        /// There is no cached value, so each read runs a full solve. OXDT and LXDT each read AXDT
        /// and PXDT, which means two solves apiece, and MADT chains many more.
        /// </summary>
        private double CriticalSectionParameter
        {
            get
            {
                return this.SolveCriticalSectionParameter();
            }
        }
        [SFL("g<sub>0</sub>", "g<sub>0</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "71")]
        public double CXDT
        {
            get
            {
                double pointWidth = this.PWDT.AHDT;
                // g0 = half the tooth thickness + tool addendum·tan α + edge radius·(1 − sin α)/cos α,
                // where the centre of the tool's edge radius lies, tangent to its tip line and flank.
                // When α is 0, it lies an edge radius beyond the flank.
                double result = (0.5 * pointWidth + 
                            (this.ToolAddendum * Math.Tan(this.OWDT)) + 
                             (this.EdgeRadius * ((1 - Math.Sin(this.OWDT)) / Math.Cos(this.OWDT))));
                return result;
            }
        }
        [SFL("g<sub>yb</sub>", "g<sub>yb</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "72")]
        public double FXDT
        {
            get
            {
                // The tool addendum less the edge radius. For example, an addendum of 5 and an
                // edge radius of 1 give 4.
                return (this.ToolAddendum - this.EdgeRadius);
            }
        }
        [SFL("Initial Guess g<sub>f0</sub>", "g<sub>0</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "73")]
        public double XXDT
        {
            get
            {
                // This sum is both the lower end of the solver's range and the origin of its
                // seeds. The search therefore never tests a parameter below CXDT + FXDT.
                return (this.CXDT + this.FXDT);
            }
        }
        [SFL("Assumed Angle In Locating Weakest Section", "ξ", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        [LHV("ISO 10300-3:2014", "74")]
        public double AXDT
        {
            get
            {
                return this.AssumedAngle(this.CriticalSectionParameter);
            }
        }
        private double AssumedAngle(double parameter)
        {
            // Converts a parameter length to a roll angle on the pitch circle. For example, g = 10
            // and r = 40 give 0.25 rad.
            return (parameter / this.PitchRadius);
        }
        [SFL("g<sub>xb</sub>", "g<sub>xb</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "75")]
        public double PXDT
        {
            get
            {
                return this.OffsetXb(this.CriticalSectionParameter);
            }
        }
        private double OffsetXb(double parameter)
        {
            // For any parameter inside the search range this is at least FXDT, because the range
            // starts at CXDT + FXDT.
            return (parameter - this.CXDT);
        }
        [SFL("g<sub>za</sub>", "g<sub>za</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "76")]
        public double OXDT
        {
            get
            {
                return this.OffsetZa(this.AXDT, this.PXDT);
            }
        }
        private double OffsetZa(double angle, double offsetXb)
        {
            // OffsetZa and OffsetZb together rotate the pair (FXDT, offsetXb) by the angle. At
            // angle 0 they reduce to FXDT and offsetXb.
            return ((this.FXDT * Math.Cos(angle)) - (offsetXb * Math.Sin(angle)));
        }
        [SFL("g<sub>zb</sub>", "g<sub>zb</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "77")]
        public double LXDT
        {
            get
            {
                return this.OffsetZb(this.AXDT, this.PXDT);
            }
        }
        private double OffsetZb(double angle, double offsetXb)
        {
            return ((this.FXDT * Math.Sin(angle)) + (offsetXb * Math.Cos(angle)));
        }
        [LHV("ISO 10300-3:2014", "78")]
        [SFL("Angle Between Tangent Of Root Fillet At Weakest Point And Centreline Of Tooth", "τ", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double YXDT
        {
            get
            {
                return this.FilletTangentAngle(this.OXDT, this.LXDT);
            }
        }
        private double FilletTangentAngle(double offsetZa, double offsetZb)
        {
            // Atan2 takes the signs of both offsets into account, so τ lies in (−π, π] and does
            // not fold into a half-plane the way Atan of the ratio would.
            return Math.Atan2(offsetZa, offsetZb);
        }
        [SFL("One-Half Tooth Thickness At Critical Section", "S<sub>N</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "79")]
        public double ZXDT
        {
            get
            {
                return this.HalfThickness(this.AXDT, this.YXDT, this.LXDT);
            }
        }
        private double HalfThickness(double angle, double tangentAngle, double offsetZb)
        {
            // The pitch-circle chord term, less the edge-radius projection and the rotated offset.
            // A negative result means the trial section falls outside the tooth.
            return ((this.PitchRadius * Math.Sin(angle)) - (this.EdgeRadius * Math.Cos(tangentAngle)) - offsetZb);
        }
        [SFL("Load Height From Critical Section", "h<sub>N</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "80")]
        public double HADT
        {
            get
            {
                return this.LoadHeight(this.AXDT, this.YXDT, this.OXDT);
            }
        }
        private double LoadHeight(double angle, double tangentAngle, double offsetZa)
        {
            double radialDistance = this.EXDT;
            // Adds four terms: the EXDT radial shift, the drop of the pitch circle over the angle,
            // the edge-radius projection and the rotated offset. At angle 0 with τ = π/2, this
            // becomes EXDT + EdgeRadius + offsetZa.
            double height = (radialDistance + (this.PitchRadius * (1 - Math.Cos(angle))) + (this.EdgeRadius * Math.Sin(tangentAngle)) + offsetZa);
            return height;
        }
        [LHV("ISO 10300-3:2014", "81")]
        [SFL("Iteration Balance Value For Tooth Form Factor", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.None)]
        public double GADT
        {
            get
            {
                return this.BalanceValue(this.ZXDT, this.YXDT, this.HADT);
            }
        }
        private double BalanceValue(double halfThickness, double tangentAngle, double loadHeight)
        {
            // The half thickness multiplied by cot τ and divided by the load height. A τ whose
            // tangent is 0 makes the cotangent infinite, and a zero load height divides by zero.
            // Both produce non-finite doubles rather than exceptions.
            return (((halfThickness * (1 / Math.Tan(tangentAngle))) / loadHeight));
        }
        [SFL("Tooth Strength Factor", "x<sub>N</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-3:2014", "82")]
        public double UADT
        {
            get
            {
                return (KWP.RT(this.ZXDT) / this.HADT);
            }
        }
        [SFL("Tooth Form Factor For Bevel Gear", "Y", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.None)]
        [LHV("ISO 10300-3:2014", "83")]
        public double MADT
        {
            get
            {
                // When JXDT is 0 the tangent term drops out and the result is (2/3)·UADT. For
                // example, a UADT of 2 gives 1.333. A denominator that reaches zero yields an
                // infinite factor.
                return ((2d / 3d)) * (1 / ((1 / this.UADT) - ((Math.Tan(this.JXDT) / 3) / this.ZXDT)));
            }
        }
        /// <summary>
        /// Chooses the same way as LoadPointPosition, but with the distance properties. QXDT reads
        /// this value, so the branch sets both the load point and the mean radius.
        /// </summary>
        protected override double OEV
        {
            get
            {
                if (this.IsStraightOrZerol)
                {
                    return this.SFDT;
                }
                if ((this.CCDT == false))
                {
                    return this.GXDT;
                }
                return this.HXDT;
            }
        }
        protected override double VEV
        {
            get
            {
                return this.UADT;
            }
        }
        protected override double LEV
        {
            get
            {
                return this.HADT;
            }
        }
        protected override double WEV
        {
            get
            {
                return this.MADT;
            }
        }
        protected override double YEV
        {
            get
            {
                return this.QXDT;
            }
        }
        protected override double BEV
        {
            get
            {
                return this.ZXDT;
            }
        }
        protected override double ZEV
        {
            get
            {
                // This is the same MethodData value that LoadPositionFactor returns.
                return this.MethodData.PEDT;
            }
        }
        /// <summary>
        /// Yields the base class's entries first and then the properties that do not apply to this
        /// gear's case. The lambdas are built as expression trees and not invoked, so listing them
        /// runs no calculation, including no solve.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (this.IsStraightOrZerol)
                {
                    yield return () => this.ZFDT;
                    yield return () => this.YFDT;
                    yield return () => this.HXDT;
                    yield return () => this.GXDT;
                }
                else
                {
                    yield return () => this.WFDT;
                    yield return () => this.SFDT;
                    // CCDT true uses the pinion formulas, so it marks the wheel-only properties as
                    // not applicable; false does the reverse.
                    if (this.CCDT)
                    {
                        yield return () => this.ZFDT;
                        yield return () => this.GXDT;
                    }
                    else
                    {
                        yield return () => this.YFDT;
                        yield return () => this.HXDT;
                    }
                }
            }
        }
        /// <summary>
        /// Evaluates the whole critical-section chain for a trial parameter instead of reading the
        /// properties, because those properties would trigger a solve of their own. The steps must
        /// run in this order, since each one feeds the next. The result is zero where the balance
        /// value equals 2, the root the solver looks for.
        /// </summary>
        private double BalanceResidual(double parameter, object[] arguments)
        {
            double angle = this.AssumedAngle(parameter);
            double offsetXb = this.OffsetXb(parameter);
            double offsetZa = this.OffsetZa(angle, offsetXb);
            double offsetZb = this.OffsetZb(angle, offsetXb);
            double tangentAngle = this.FilletTangentAngle(offsetZa, offsetZb);
            double halfThickness = this.HalfThickness(angle, tangentAngle, offsetZb);
            double loadHeight = this.LoadHeight(angle, tangentAngle, offsetZa);
            return (this.BalanceValue(halfThickness, tangentAngle, loadHeight) - 2);
        }
    }
}
