using System;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear Set.
    /// </summary>
    [Description("Hypoid Virtual Cylindrical Gear Set ISO 10300 Method B2")]
    public sealed class HypoidVirtualCylindricalGearPair : BaseCalculatorVirtualCylindricalGearPair
    {
        public HypoidVirtualCylindricalGearPair(QAU P, bool TT) : base(new HypoidVirtualCylindricalGear(P, TT, true), new HypoidVirtualCylindricalGear(P, TT, false), P)
        {
        }

        private double DrivePressureAngle => calcGear.Definition.DrivePressureAngle;

        private double CoastPressureAngle => calcGear.Definition.CoastPressureAngle;

        private double DedendumAngle => PinionData.DedendumAngle;

        protected double PinionPitchRadius => VirtualPinion.Pitch_Radius;

        private double WheelPitchRadius => VirtualWheel.Pitch_Radius;

        [LHV("ISO 10300-1:2014", "B 3")]
        [ReportedProperty("Angle Between Direction Of Contact And The Pitch Tangent", "ζ<sub>R</sub>-λ", MeasurementType.Angle, new ReportOption[] { })]
        public double AngleBetweenContactAndPitchTangent
        {
            get
            {
                double spiralAngle = PinionData.MeanSpiralAngle;
                double zeta = Zeta_R;
                double leadAngle = WheelData.LeadAngle;
                // The result is a tangent-based ratio, not an angle, although it is reported with
                // the Angle measurement type.
                return MathUtil.Tangent(zeta) * (1 + WheelData.MeanPitchRadius * Math.Cos(spiralAngle) / (PinionData.MeanPitchRadius * Math.Cos(leadAngle) * Math.Cos(zeta)));
            }
        }

        /// <summary>
        /// AngleBetweenContactAndPitchTangent is a divisor here, so a zero value makes this
        /// infinite.
        /// </summary>
        protected override double Length_of_Contact_Mid => (Math.Cos(Beta) / AngleBetweenContactAndPitchTangent + Math.Sin(Beta)) * Face_Width / (MathUtil.Pi * Normal_Module);

        [ReportedProperty("Drive Flank Pressure Angel In Wheel Root Coordinates", "α<sub>Dnf</sub>", MeasurementType.Angle, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "84")]
        public double DriveFlankRootPressureAngle => DrivePressureAngle - DedendumAngle * Math.Sin(Beta);

        [ReportedProperty("Coast Flank Pressure Angel In Wheel Root Coordinates", "α<sub>Cnf</sub>", MeasurementType.Angle, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "85")]
        public double CoastFlankRootPressureAngle => CoastPressureAngle + DedendumAngle * Math.Sin(Beta);

        [LHV("ISO 10300-3:2014", "86")]
        [ReportedProperty("Average Pressure Angle Unbalance", "Δα<sub>1</sub>", MeasurementType.Angle, new ReportOption[] { })]
        public double AveragePressureAngleUnbalance => (DriveFlankRootPressureAngle - CoastFlankRootPressureAngle) / 2;

        [ReportedProperty("Limit Pressure Angle In Wheel Root Coordinates", "α<sub>f</sub>", MeasurementType.Angle, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "87")]
        public double LimitRootPressureAngle => LimitPressureAngle - DedendumAngle * Math.Sin(Beta);

        private double TanLimitRootPressureAngle => Math.Tan(LimitRootPressureAngle);

        [Description("As defined in ISO 23509:2006 Figure 16. An assumption has been made that this is the same as the wheel finish cutter point width.")]
        [ReportedProperty("Wheel Mean Slot Width", "W<sub>2</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        public double WheelMeanSlotWidth => calcWheel.Definition.FinishCutterPointWidth;

        private double MeanPressureAngle => (DrivePressureAngle + CoastPressureAngle) / 2;

        [ReportedProperty("Relative Distance From Blade Edge To Centreline", "g<sub>rb</sub>", MeasurementType.Number, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "88")]
        public double RelativeDistanceFromBladeEdgeToCentreline
        {
            get
            {
                double dedendum = PinionData.Dedendum;
                return (dedendum * Math.Tan(MeanPressureAngle) + WheelMeanSlotWidth * 0.5) * Math.Cos(MeanPressureAngle) / MeanRadius;
            }
        }

        [ReportedProperty("Wheel Angle From Centreline To Pinion Tip On Drive Side", "θ<sub>D1</sub>", MeasurementType.Angle, new ReportOption[] { })]
        public double ThetaD1 => SolveThetaD1();

        /// <summary>
        /// InitialWheelAngle seeds the pinion-tip search, while the pitch-point and fillet searches
        /// start from values derived from it or from ThetaD.
        /// </summary>
        private double SolveThetaD1() => FindRoot(PinionTipResidual, InitialWheelAngle);

        /// <summary>
        /// Logarithmic-spiral growth of the radius: theta of zero gives zero, and a positive theta
        /// with a positive tan gives a larger radius.
        /// </summary>
        public double DeltaRadius(double theta) => WheelPitchRadius * (Math.Exp(theta * TanLimitRootPressureAngle) - 1);

        public double Height(double deltaR, double theta)
        {
            double pressureAngle = DriveFlankRootPressureAngle;
            double bladeDistance = RelativeDistanceFromBladeEdgeToCentreline;
            // Height is zero at theta zero only when bladeDistance is zero; the pitch-point root
            // solves for that zero.
            return (WheelPitchRadius + deltaR) * Math.Sin(pressureAngle + theta) - (WheelPitchRadius * Math.Sin(pressureAngle) - bladeDistance);
        }

        private double PinionTipDistance(double deltaR, double theta)
        {
            double angle = DriveFlankRootPressureAngle + theta;
            double radius = PinionPitchRadius - deltaR;
            // The square root argument is negative when radius·cos(angle) exceeds the pinion pitch
            // radius, giving NaN and a NaN residual.
            return Math.Sqrt(MathUtils.Squared(PinionPitchRadius) - MathUtils.Squared(radius * Math.Cos(angle))) - radius * Math.Sin(angle);
        }

        [LHV("ISO 10300-3:2014", "107")]
        [ReportedProperty("Δr<sub>1</sub>", "Δr<sub>1</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        public double DeltaR1 => DeltaRadius(ThetaD1);

        [ReportedProperty("h<sub>1</sub>", "h<sub>1</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "108")]
        public double H1 => Height(DeltaR1, ThetaD1);

        [ReportedProperty("h<sub>1o</sub>", "h<sub>1o</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "109")]
        public double H1o => PinionTipDistance(DeltaR1, ThetaD1);

        [ReportedProperty("Wheel Angle From Centreline To Tooth Surface At Pitch Point On Drive Side", "θ<sub>D</sub>", MeasurementType.Angle, new ReportOption[] { })]
        public double ThetaD => FindRoot(PitchPointResidual, -InitialWheelAngle / 3);

        [LHV("ISO 10300-3:2014", "120")]
        [ReportedProperty("Δr", "Δr", MeasurementType.LengthShort, new ReportOption[] { })]
        public double DeltaR => DeltaRadius(ThetaD);

        [ReportedProperty("h", "h", MeasurementType.LengthShort, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "121")]
        public double H => Height(DeltaR, ThetaD);

        [ReportedProperty("Initial Value For The Wheel Angle From Centreline To Fillet Point On Drive Flank", "θ<sub>D2</sub>", MeasurementType.Angle, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "122")]
        public double ThetaD2Initial
        {
            get
            {
                double radius = WheelPitchRadius + DeltaR;
                double rootRadius = VirtualWheel.Root_Radius;
                double factor = 1;
                // Equal radii keep factor 1; the first two cases move the guess toward or away
                // from ThetaD depending on which side of the root radius it lies.
                if (radius > rootRadius)
                    factor = 0.8;
                if (radius < rootRadius)
                    factor = 1.2;
                return factor * ThetaD;
            }
        }

        /// <summary>
        /// Depends on ThetaD through the initial guess, so this search runs only after the
        /// pitch-point root has been found.
        /// </summary>
        private double SolveThetaD2() => FindRoot(FilletResidual, ThetaD2Initial);

        private double FilletDistance(double deltaR, double theta)
        {
            double pressureAngle = DriveFlankRootPressureAngle;
            double angle = pressureAngle + theta;
            double radius = PinionPitchRadius + deltaR;
            // The sign is chosen by comparing the pitch-point offset with the blade distance,
            // which selects the root branch of the circle intersection.
            double sign = WheelPitchRadius * Math.Sin(pressureAngle) > RelativeDistanceFromBladeEdgeToCentreline ? -1 : 1;
            return sign * Math.Sqrt(MathUtils.Squared(PinionPitchRadius) - MathUtils.Squared(radius * Math.Cos(angle))) + radius * Math.Sin(angle);
        }

        [ReportedProperty("Wheel Angle From Centreline To Fillet Point On Drive Flank", "θ<sub>D2</sub>", MeasurementType.Angle, new ReportOption[] { })]
        public double ThetaD2 => SolveThetaD2();

        [LHV("ISO 10300-3:2014", "123")]
        [ReportedProperty("Δr<sub>2</sub>", "Δr<sub>2</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        public double DeltaR2 => DeltaRadius(ThetaD2);

        [ReportedProperty("h<sub>2</sub>", "h<sub>2</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "124")]
        public double H2 => Height(DeltaR2, ThetaD2);

        [LHV("ISO 10300-3:2014", "125")]
        [ReportedProperty("h<sub>2o</sub>", "h<sub>2o</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        public double H2o => FilletDistance(DeltaR2, ThetaD2);

        [ReportedProperty("Length Of Action From Pinion Tip To Pitch Circle In Normal Section", "g<sub>vα1</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "127")]
        public double LengthOfActionPinion => LengthOfAction(true);

        [ReportedProperty("Length Of Action From Wheel Tip To Pitch Circle In Normal Section", "g<sub>vα2</sub>", MeasurementType.LengthShort, new ReportOption[] { })]
        [LHV("ISO 10300-3:2014", "128")]
        public double LengthOfActionWheel => LengthOfAction(false);

        /// <summary>
        /// Each property below recomputes its roots from scratch; nothing is cached, so every read
        /// solves again.
        /// </summary>
        private double LengthOfAction(bool pinion)
        {
            double height = pinion ? H1 : H2;
            double deltaR = pinion ? DeltaR1 : DeltaR2;
            double theta = pinion ? ThetaD1 : ThetaD2;
            // Measured from the pitch-point radius change, so the action length is relative to the
            // pitch point rather than to the pitch circle.
            double relativeDeltaR = deltaR - DeltaR;
            // This is the cosine rule, using sin(alpha + theta) as the cosine of the included
            // angle.
            double squared = MathUtils.Squared(height) + MathUtils.Squared(relativeDeltaR) - 2 * height * relativeDeltaR * Math.Sin(DriveFlankRootPressureAngle + theta);
            return Math.Sqrt(squared);
        }

        [LHV("ISO 10300-3:2014", "131")]
        [ReportedProperty("Modified Contact Ratio For Hypoid Gears", "ε<sub>αγ</sub>", MeasurementType.Number, new ReportOption[] { })]
        public double ModifiedContactRatio => Math.Sqrt(MathUtils.Squared(Profile_Contact_Ratio) + MathUtils.Squared(Length_of_Contact_Mid));

        /// <summary>
        /// Length of Contact
        /// </summary>
        protected override double Length_of_Contact => LengthOfActionPinion + LengthOfActionWheel;

        /// <summary>
        /// Contact Ratio
        /// </summary>
        protected override double Trans_Contact => ModifiedContactRatio;

        private static double FindRoot(RootFunction function, double initialGuess)
        {
            // The search is bounded to plus or minus pi; a root outside that range cannot be
            // returned.
            var range = new DoubleRange(-MathUtil.Pi, MathUtil.Pi);
            // The two tolerances, 1e-9 and 1e-8, are passed straight to the solver; the residuals
            // take no extra arguments.
            var solver = new RootFinder(function, range, 1e-09, 1e-08, Array.Empty<object>());
            solver.SetInitialGuess(initialGuess);
            return solver.Solve();
        }

        private double PinionTipResidual(double theta, object[] args)
        {
            double deltaR = DeltaRadius(theta);
            double height = Height(deltaR, theta);
            double distance = PinionTipDistance(deltaR, theta);
            return distance - height;
        }

        private double PitchPointResidual(double theta, object[] args)
        {
            double deltaR = DeltaRadius(theta);
            return Height(deltaR, theta);
        }

        private double FilletResidual(double theta, object[] args)
        {
            double deltaR = DeltaRadius(theta);
            double height = Height(deltaR, theta);
            double distance = FilletDistance(deltaR, theta);
            return distance - height;
        }
    }
}
