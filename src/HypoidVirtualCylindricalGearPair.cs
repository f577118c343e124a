using System;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear Set of hypoid gears.
    /// Lengths are relative, divided by the wheel reference value QHDT, as in the other B2 classes.
    /// </summary>
    [Description("Hypoid Virtual Cylindrical Gear Set ISO 10300 Method B2")]
    public sealed class HypoidVirtualCylindricalGearPair : JPG
    {
        public HypoidVirtualCylindricalGearPair(QAU P, bool TT) : base(new HypoidVirtualCylindricalGear(P, TT, true), new HypoidVirtualCylindricalGear(P, TT, false), P)
        {
        }

        private double DrivePressureAngle => ISGT.QTGT.JRL;

        private double CoastPressureAngle => ISGT.QTGT.ERL;

        /// <summary>
        /// Dedendum angle of the wheel, whose root the B2 coordinates are taken in.
        /// </summary>
        private double DedendumAngle => DAGT.YEL;

        private double PinionPitchRadius => VirtualPinion.FHDT;

        private double WheelPitchRadius => VirtualWheel.FHDT;

        private static double MeanPitchRadius(RNU P) => P.XQL * Math.Sin(P.GQL);

        /// <summary>
        /// The angle between the direction of contact and the pitch tangent, from its cotangent:
        /// tan(zeta)(1 + r_m2 cos(beta_m1) / (r_m1 cos(lambda_2) cos(zeta))), with zeta the offset
        /// angle in the pitch plane; a right angle for bevel gears (zeta zero).
        /// </summary>
        [LHV("ISO 10300-1:2014", "B 3")]
        [SFL("Angle Between Direction Of Contact And The Pitch Tangent", "ζ<sub>R</sub>-λ", MeasurementType.Angle)]
        public double AngleBetweenContactAndPitchTangent
        {
            get
            {
                double zeta = RRL;
                double cotangent = Math.Tan(zeta) * (1 + MeanPitchRadius(DAGT) * Math.Cos(GAGT.KDL) / (MeanPitchRadius(GAGT) * Math.Cos(HDDT) * Math.Cos(zeta)));
                return Math.Atan2(1, cotangent);
            }
        }

        /// <summary>
        /// Face contact ratio of hypoid gears (ISO 10300-1:2014 B 4b); equal to the bevel gears' b sin(beta_v) / (pi m_mn)
        /// when the direction of contact is square to the pitch tangent.
        /// </summary>
        protected override double YMV => (Math.Cos(YHDT) / Math.Tan(AngleBetweenContactAndPitchTangent) + Math.Sin(YHDT)) * DAGT.JRV / (Math.PI * DTDT);

        [SFL("Drive Flank Pressure Angel In Wheel Root Coordinates", "α<sub>Dnf</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-3:2014", "84")]
        public double BBGT => DrivePressureAngle - DedendumAngle * Math.Sin(YHDT);

        [SFL("Coast Flank Pressure Angel In Wheel Root Coordinates", "α<sub>Cnf</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-3:2014", "85")]
        public double ZBGT => CoastPressureAngle + DedendumAngle * Math.Sin(YHDT);

        [LHV("ISO 10300-3:2014", "86")]
        [SFL("Average Pressure Angle Unbalance", "Δα<sub>1</sub>", MeasurementType.Angle)]
        public double SBGT => (BBGT - ZBGT) / 2;

        [SFL("Limit Pressure Angle In Wheel Root Coordinates", "α<sub>f</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-3:2014", "87")]
        public double HZGT => LGDT - DedendumAngle * Math.Sin(YHDT);

        private double TanLimitRootPressureAngle => Math.Tan(HZGT);

        [Description("As defined in ISO 23509:2006 Figure 16. An assumption has been made that this is the same as the wheel finish cutter point width.")]
        [SFL("Wheel Mean Slot Width", "W<sub>2</sub>", MeasurementType.LengthShort)]
        public double GZGT => DAGT.MQL == null ? double.NaN : DAGT.MQL.FJCT;

        private double MeanPressureAngle => (DrivePressureAngle + CoastPressureAngle) / 2;

        /// <summary>
        /// The wheel's relative mean dedendum and half its slot width give the distance of the blade
        /// edge from the tooth space centreline.
        /// </summary>
        [SFL("Relative Distance From Blade Edge To Centreline", "g<sub>rb</sub>", MeasurementType.Single)]
        [LHV("ISO 10300-3:2014", "88")]
        public double UZGT => (VirtualWheel.XHDT * Math.Tan(MeanPressureAngle) + GZGT / QHDT * 0.5) * Math.Cos(MeanPressureAngle);

        /// <summary>
        /// Half the angular pitch of the virtual wheel seeds the pinion tip search; the pitch point
        /// and fillet searches start from values derived from it or from ThetaD.
        /// </summary>
        private double InitialWheelAngle => PGDT / 2;

        [SFL("Wheel Angle From Centreline To Pinion Tip On Drive Side", "θ<sub>D1</sub>", MeasurementType.Angle)]
        public double ThetaD1 => FindRoot(PinionTipResidual, InitialWheelAngle);

        /// <summary>
        /// Logarithmic-spiral growth of the relative wheel radius: theta of zero gives zero.
        /// </summary>
        public double JZGT(double P) => WheelPitchRadius * (Math.Exp(P * TanLimitRootPressureAngle) - 1);

        /// <summary>
        /// Distance from the instantaneous pitch point to the drive flank along the normal; zero
        /// at the pitch point.
        /// </summary>
        public double QZGT(double P, double TT)
        {
            double pressureAngle = BBGT;
            return (WheelPitchRadius + P) * Math.Sin(pressureAngle + TT) - (WheelPitchRadius * Math.Sin(pressureAngle) - UZGT);
        }

        /// <summary>
        /// Distance along the normal from the instantaneous pitch point to the pinion tip circle.
        /// </summary>
        private double PinionTipDistance(double deltaR, double theta)
        {
            double angle = BBGT + theta;
            double radius = PinionPitchRadius - deltaR;
            return Math.Sqrt(KWP.RT(VirtualPinion.IHDT) - KWP.RT(radius * Math.Cos(angle))) - radius * Math.Sin(angle);
        }

        [LHV("ISO 10300-3:2014", "107")]
        [SFL("Δr<sub>1</sub>", "Δr<sub>1</sub>", MeasurementType.Single)]
        public double KZGT => JZGT(ThetaD1);

        [SFL("h<sub>1</sub>", "h<sub>1</sub>", MeasurementType.Single)]
        [LHV("ISO 10300-3:2014", "108")]
        public double H1 => QZGT(KZGT, ThetaD1);

        [SFL("h<sub>1o</sub>", "h<sub>1o</sub>", MeasurementType.Single)]
        [LHV("ISO 10300-3:2014", "109")]
        public double H1o => PinionTipDistance(KZGT, ThetaD1);

        [SFL("Wheel Angle From Centreline To Tooth Surface At Pitch Point On Drive Side", "θ<sub>D</sub>", MeasurementType.Angle)]
        public double ThetaD => FindRoot(PitchPointResidual, -InitialWheelAngle / 3);

        [LHV("ISO 10300-3:2014", "120")]
        [SFL("Δr", "Δr", MeasurementType.Single)]
        public double AZGT => JZGT(ThetaD);

        [SFL("h", "h", MeasurementType.Single)]
        [LHV("ISO 10300-3:2014", "121")]
        public double H => QZGT(AZGT, ThetaD);

        [SFL("Initial Value For The Wheel Angle From Centreline To Fillet Point On Drive Flank", "θ<sub>D2</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-3:2014", "122")]
        public double ThetaD2Initial
        {
            get
            {
                double radius = WheelPitchRadius + AZGT;
                double rootRadius = WheelPitchRadius - VirtualWheel.XHDT;
                double factor = 1;
                if (radius > rootRadius)
                    factor = 0.8;
                if (radius < rootRadius)
                    factor = 1.2;
                return factor * ThetaD;
            }
        }

        /// <summary>
        /// Distance along the normal from the instantaneous pitch point to the wheel tip circle,
        /// on the side of the pitch point away from the pinion tip.
        /// </summary>
        private double WheelTipDistance(double deltaR, double theta)
        {
            double pressureAngle = BBGT;
            double angle = pressureAngle + theta;
            double radius = WheelPitchRadius + deltaR;
            double sign = WheelPitchRadius * Math.Sin(pressureAngle) > UZGT ? -1 : 1;
            return sign * Math.Sqrt(KWP.RT(VirtualWheel.IHDT) - KWP.RT(radius * Math.Cos(angle))) + radius * Math.Sin(angle);
        }

        [SFL("Wheel Angle From Centreline To Fillet Point On Drive Flank", "θ<sub>D2</sub>", MeasurementType.Angle)]
        public double ThetaD2 => FindRoot(WheelTipResidual, ThetaD2Initial);

        [LHV("ISO 10300-3:2014", "123")]
        [SFL("Δr<sub>2</sub>", "Δr<sub>2</sub>", MeasurementType.Single)]
        public double DeltaR2 => JZGT(ThetaD2);

        [SFL("h<sub>2</sub>", "h<sub>2</sub>", MeasurementType.Single)]
        [LHV("ISO 10300-3:2014", "124")]
        public double H2 => QZGT(DeltaR2, ThetaD2);

        [LHV("ISO 10300-3:2014", "125")]
        [SFL("h<sub>2o</sub>", "h<sub>2o</sub>", MeasurementType.Single)]
        public double H2o => WheelTipDistance(DeltaR2, ThetaD2);

        [SFL("Length Of Action From Pinion Tip To Pitch Circle In Normal Section", "g<sub>vα1</sub>", MeasurementType.Single)]
        [LHV("ISO 10300-3:2014", "127")]
        public double BZGT => LengthOfAction(true);

        [SFL("Length Of Action From Wheel Tip To Pitch Circle In Normal Section", "g<sub>vα2</sub>", MeasurementType.Single)]
        [LHV("ISO 10300-3:2014", "128")]
        public double ZZGT => LengthOfAction(false);

        /// <summary>
        /// Distance between the contact point at the tip and the contact at the pitch point, by the
        /// cosine rule, with sin(alpha + theta) as the cosine of the included angle.
        /// </summary>
        private double LengthOfAction(bool pinion)
        {
            double theta = pinion ? ThetaD1 : ThetaD2;
            double deltaR = JZGT(theta);
            double height = QZGT(deltaR, theta);
            double relativeDeltaR = deltaR - AZGT;
            double squared = KWP.RT(height) + KWP.RT(relativeDeltaR) - 2 * height * relativeDeltaR * Math.Sin(BBGT + theta);
            return Math.Sqrt(squared);
        }

        [LHV("ISO 10300-3:2014", "131")]
        [SFL("Modified Contact Ratio For Hypoid Gears", "ε<sub>vγ</sub>", MeasurementType.Single)]
        public double HSGT => Math.Sqrt(KWP.RT(FYGT) + KWP.RT(ZHDT));

        /// <summary>
        /// Length of action: from the pinion tip and from the wheel tip to the pitch point.
        /// </summary>
        protected override double LMV => BZGT + ZZGT;

        /// <summary>
        /// Contact ratio: the modified contact ratio.
        /// </summary>
        protected override double WMV => HSGT;

        private static double FindRoot(CRN function, double initialGuess)
        {
            var range = new DoubleRange(-Math.PI, Math.PI);
            var solver = new IRN(function, range, 1e-09, 1e-08, Array.Empty<object>());
            solver.QD(initialGuess);
            return ((FRN)solver).FU();
        }

        private double PinionTipResidual(double theta, object[] args)
        {
            double deltaR = JZGT(theta);
            return PinionTipDistance(deltaR, theta) - QZGT(deltaR, theta);
        }

        private double PitchPointResidual(double theta, object[] args) => QZGT(JZGT(theta), theta);

        private double WheelTipResidual(double theta, object[] args)
        {
            double deltaR = JZGT(theta);
            return WheelTipDistance(deltaR, theta) - QZGT(deltaR, theta);
        }
    }
}
