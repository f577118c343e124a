using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Form Wheel Grinding Process Simulation")]
    /// <summary>
    /// The grinding process simulation.
    /// </summary>
    public sealed class LKD : TCD
    {
        #region Private Fields

        private DBP leftSinCurve; // Left Sin Curve
        private DBP rightSinCurve; // Right Sin Curve

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("Delta1")]
        private double axialOffset;

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("Rho")]
        private double tiltRadius;

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("Zeta")]
        private double tiltAngle;

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("DeltaD")]
        private double diameterDeviation;

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("DeltaR")]
        private double axialRunout;

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("DeltaC")]
        private double axialRunoutRadius;

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("Lamda1")]
        private double relativeTiltX;

        /// <summary>
        /// Calculation variable
        /// </summary>
        [BJV("Lamda2")]
        private double relativeTiltY;

        private bool anglesCalculated;
        private double sinTheta;
        private double cosTheta;
        private double sinPhi;
        private double cosPhi;
        private double sinAlpha;
        private double cosAlpha;
        private double sinLambda;
        private double cosLambda;
        private double tanBeta;

        protected const string GrindingWheelProfileDrawing = "Actual Grinding Wheel Profile";
        protected const string GearProfileDrawing = "Actual Gear Profile";
        #endregion

        #region Constructor

        /// <summary>
        /// Constructs a new <see cref="LKD"/> using the associated form wheel. 
        /// </summary>
        /// <param name="formWheel">
        /// The form wheel used to create the curve.
        /// </param>
        public LKD(JKD formWheel) : base(formWheel) => InitialiseSinCurves();

        /// <summary>
        /// Constructs a new <see cref="LKD"/> from xml.
        /// </summary>
        /// <param name="cutter">
        /// The form wheel for grinding.
        /// </param>
        /// <param name="element">
        /// The xml data to populate fields.
        /// </param>
        public LKD(JKD cutter, System.Xml.XmlElement element) : base(cutter, element)
        {
            // Files without the sine curve elements get the default curves; when the left element
            // is present, the right one is read too.
            if (element[$"DeltaLeftSinCurve"] == null)
            {
                // Older file
                InitialiseSinCurves();
            }
            else
            {
                leftSinCurve = new DBP(element[$"DeltaLeftSinCurve"]);
                rightSinCurve = new DBP(element[$"DeltaRightSinCurve"]);
            }
        }

        #endregion

        #region Messages and exceptions

        private static readonly CALLEMEX.Utility.Translation.TranslatableString0Parameters MessageGrindingSimulationDidNotCompleteSuccessfully = (CALLEMEX.Utility.Translation.TranslatableString0Parameters)"Finish Process Simulation calculations did not complete successfully.";

        [CALLEMEX.Utility.Translation.ParameterDescriptionAttribute("gear name", "cutter name", "min value")]
        private static readonly CALLEMEX.Utility.Translation.TranslatableString3Parameters MessageGearCannotBeManufacturedByGrindWheelFormat = (CALLEMEX.Utility.Translation.TranslatableString3Parameters)"{0} cannot be manufactured by the current form wheel ({1}). Please select a form wheel with a radius less than: {2}.";

        #endregion


        #region Overrides

        /// <summary>
        /// Writes the object to the xml element.
        /// </summary>
        /// <param name="element">
        /// The element to write to.
        /// </param>
        protected override void YGO(System.Xml.XmlElement element)
        {
            base.YGO(element);
            // The sine curves are written after the base data under the element names the xml
            // constructor reads.
            MCET.NT(element, "DeltaLeftSinCurve");
            ECET.NT(element, "DeltaRightSinCurve");
        }

        #endregion


        #region Profile Error Functions

        /// <summary>
        /// Sets the default sine curves of the flank errors.
        /// </summary>
        private void InitialiseSinCurves()
        {
            // Both flanks start with identical default curves; each is a separate instance so the
            // flanks can be edited independently.
            leftSinCurve = new DBP(2.0, 1E-06, 0.0);
            rightSinCurve = new DBP(2.0, 1E-06, 0.0);
        }

        public SYD BKET => YAET.AJET;

        /// <summary>
        /// Radius of the form wheel.
        /// </summary>
        public double ZKET => BKET.OXV;

        /// <summary>
        /// This property represents the beginning of the sine curve that represents
        /// the left flank error (Star, Helix or Pitch)
        /// </summary>
        [System.ComponentModel.Category("Left Flank Errors")]
        [System.ComponentModel.Description("0 To 180 Degrees")]
        [SFL("Left Starting Angle", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle, new UVL[]
        {}, Shorthand = "Starting Angle")]
        public double SKET
        {
            get => leftSinCurve.QG;
            set
            {
                leftSinCurve.QG = value;
                // Each setter calls CTV after storing the value, so cached splines and angles are
                // rebuilt from the new value.
                CTV();
            }
        }

        /// <summary>
        /// This property represents the amplitude of the sine curve that represents the
        /// left flank error (Star, Helix or Pitch)
        /// </summary>
        [System.ComponentModel.Category("Left Flank Errors")]
        [SFL("Left Amplitude", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[]
        {}, Shorthand = "Amplitude")]
        public double HCET
        {
            get => leftSinCurve.RG;
            set
            {
                leftSinCurve.RG = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the number of cycles of the sine curve that represents the
        /// left flank error (Start, Helix or Pitch).
        /// </summary>
        [System.ComponentModel.Category("Left Flank Errors")]
        [SFL("Left Number of Cycles", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Numeric, new UVL[]
        {}, Shorthand = "Number of Cycles")]
        public double TCET
        {
            get => leftSinCurve.KG;
            set
            {
                leftSinCurve.KG = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the beginning of the sine curve that represents
        /// the right flank error (Star, Helix or Pitch)
        /// </summary>
        [System.ComponentModel.Category("Right Flank Errors")]
        [System.ComponentModel.Description("0 To 180 Degrees")]
        [SFL("Right Starting Angle", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle, new UVL[]
        {}, Shorthand = "Starting Angle")]
        public double GCET
        {
            get => rightSinCurve.QG;
            set
            {
                rightSinCurve.QG = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the amplitude of sine curve that represents
        /// the right flank error (Star,Helix, Pitch)
        /// </summary>

        [System.ComponentModel.Category("Right Flank Errors")]
        [SFL("Right Amplitude", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[]
        {}, Shorthand = "Amplitude")]
        public double DCET
        {
            get => rightSinCurve.RG;
            set
            {
                rightSinCurve.RG = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the number of cycles of the sine curve that represents the
        /// right flank error (Star, Helix or Pitch).
        /// </summary>
        [System.ComponentModel.Category("Right Flank Errors")]
        [SFL("Right Number of Cycles", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Numeric, new UVL[]
        {}, Shorthand = "Number of Cycles")]
        public double UCET
        {
            get => rightSinCurve.KG;
            set
            {
                rightSinCurve.KG = value;
                CTV();
            }
        }

        /// <summary>
        /// This object represents the left flank error
        /// </summary>
        public DBP MCET => leftSinCurve;

        /// <summary>
        /// This object represents the right flank error
        /// </summary>
        public DBP ECET => rightSinCurve;

        /// <summary>
        /// This property represents the axial offset of the grind wheel.
        /// </summary>
        [SFL("Grind Wheel Axial Offset", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[]
        {})]
        public double JCET
        {
            get => axialOffset;
            set
            {
                axialOffset = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the radius on the grind wheel where is it tilt is going to be measured
        /// </summary>
        [SFL("Grind Wheel Tilt Radius", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.DiameterOrRadiusOrLength, new UVL[]
        {})]
        [System.ComponentModel.Description("Radius on the Grind Wheel where the tilt is measured")]
        public double QCET
        {
            get => tiltRadius;
            set
            {
                tiltRadius = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the tilt angle of the grind wheel from its nominal position.
        /// </summary>
        [SFL("Grind Wheel Tilt Angle", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.AngleSmall, new UVL[]
        {})]
        [System.ComponentModel.Description("Tilt angle of the Grind Wheel from its nominal position")]
        public double RCET
        {
            get => tiltAngle;
            set
            {
                tiltAngle = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the grind wheel diameter deviation
        /// </summary>
        [SFL("Grind Wheel Diameter Deviation", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[]
        {})]
        public double KCET
        {
            get => diameterDeviation;
            set
            {
                diameterDeviation = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the grind wheel axial runout
        /// </summary>
        [SFL("Grind Wheel Axial Runout Reading", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[]
        {})]
        public double AZGT
        {
            get => axialRunout;
            set
            {
                axialRunout = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the grind wheel radius that the axial runout is measured at.
        /// </summary>
        [SFL("Grind Wheel Axial Runout Radius", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.DiameterOrRadiusOrLength, new UVL[]
        {})]
        public double CCET
        {
            get => axialRunoutRadius;
            set
            {
                axialRunoutRadius = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the relative tilt of the axis of rotation of the gear and grind
        /// wheel in the X direction.
        /// </summary>
        [SFL("Gear Relative Tilt X", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.AngleSmall, new UVL[]
        {})]
        public double FCET
        {
            get => relativeTiltX;
            set
            {
                relativeTiltX = value;
                CTV();
            }
        }

        /// <summary>
        /// This property represents the relative tilt of the axis of rotation of the gear and grind
        /// wheel in the Y direction.
        /// </summary>
        [SFL("Gear Relative Tilt Y", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.AngleSmall, new UVL[]
        {})]
        public double XCET
        {
            get => relativeTiltY;
            set
            {
                relativeTiltY = value;
                CTV();
            }
        }

        /// <summary>
        /// Angle theta referenced in the macro
        /// </summary>
        public double ACET => XIET * (0.5 * Math.PI - RIV.MBO);

        public double HDUT => ZKET + RIV.TSJT;

        /// <summary>
        /// Cached angle sigma0 of the calculation
        /// </summary>
        public double ICET
        {
            get
            {
                CalculateAngles();
                // Sigma0 is cached under a string key; the cache is cleared by OAV, and the local
                // angle cache is reset at the same time.
                if (!base.Cache.FT("Sigma0", out double sigma0))
                {
                    double newAlpha;
                    newAlpha = RIV.YYRT * RIV.YDL / 2.0 - CGM.RG(RIV, RIV.YDL, CALLEMEX.Utility.Property.OverridableBase<double>.TGUG((CALLEMEX.Utility.Property.OverridableBase<double>)YAET.TRET.AEJT.WTXT.ROXT));
                    newAlpha /= RIV.YDL;
                    // Subtracts XBP.NU of the helix angle DVGT from the per-diameter half-space
                    // angle.
                    sigma0 = newAlpha - XBP.NU(RIV.DVGT);
                    ((MGV<string, object>)base.Cache)["Sigma0"] = sigma0;
                }
                return sigma0;
            }
        }

        /// <summary>
        /// Returns the range of roll values over which the cutting points are calculated
        /// </summary>
        public CALLEMEX.MathUtility.DoubleRange PCET
        {
            get
            {
                if (RIV.AGY)
                {
                    // Uses absolute radii so the roll range works whatever the sign of the base
                    // radius DGTT.
                    double baseRadius = Math.Abs(RIV.DGTT);
                    double upperRadius = Math.Abs(0.5 * RIV.HWO);
                    double lowerRadius = Math.Abs(RIV.TSJT);
                    // Clamps the upper radius to at least the base radius so the square root for
                    // the end roll is never negative.
                    upperRadius = Math.Max(upperRadius, baseRadius);
                    // Roll value = sqrt(r^2 - rb^2)/rb; e.g. r = 50, rb = 40 gives 30/40 = 0.75. A
                    // lower radius below the base radius gives NaN.
                    double start = Math.Sqrt(lowerRadius * lowerRadius - baseRadius * baseRadius) / baseRadius;
                    double end = Math.Sqrt(upperRadius * upperRadius - baseRadius * baseRadius) / baseRadius;
                    return new CALLEMEX.MathUtility.DoubleRange(start, end);
                }
                double radius = RIV.DGTT;
                double startRadius = YAET.WJET.UKQT.QWO / 2.0;
                double startRoll = Math.Sqrt(startRadius * startRadius - radius * radius) / radius;
                // The 0.25 factor turns the squared diameter from KWHT into a squared radius.
                double endRoll = Math.Sqrt(0.25 * KWP.RT((CALLEMEX.Utility.Property.OverridableBase<double>)RIV.KWHT) - radius * radius) / radius;
                return new CALLEMEX.MathUtility.DoubleRange(startRoll, endRoll);
            }
        }

        /// <summary>
        /// Solves for the angle at the specified roll value and flank.
        /// </summary>
        public double NCET(double diameter, CALLEMEX.Gears.CylindricalFlanks flank)
        {
            // A zero MBO makes Math.Tan(ACET) zero below, so the cotangent would be infinite; zero
            // is returned instead.
            if (RIV.MBO == 0.0)
                return 0.0;
            double schnittTipDiameter = ZIET;
            // Cotangent of ACET; it feeds both g1 and g2.
            double tangent = 1d / Math.Tan(ACET);
            double radius = RIV.DGTT;
            double g1 = (-(schnittTipDiameter * HDUT * tangent + radius * radius)) / (schnittTipDiameter * schnittTipDiameter);
            double g2 = radius * (HDUT + schnittTipDiameter * tangent) / (schnittTipDiameter * schnittTipDiameter);
            double g3 = ICET + diameter + radius * radius * diameter / (schnittTipDiameter * schnittTipDiameter);
            double guess = (ICET + diameter) / AIET(flank);
            // The root is searched twice, once from the guess toward +FT/2 and once toward -FT/2;
            // whichever is valid and smaller in magnitude is kept.
            IRN solver = new IRN(new CRN(RollAngleFunction),
                new CALLEMEX.MathUtility.DoubleRange(guess, .5 * Math.PI), 1e-9, 1e-9,
                new object[] { flank, g1, g2, g3, diameter });
            double root = ((FRN)solver).FU();
            solver = new IRN(new CRN(RollAngleFunction),
                new CALLEMEX.MathUtility.DoubleRange(guess, -.5 * Math.PI), 1e-9, 1e-9,
                new object[] { flank, g1, g2, g3, diameter });
            double pos = ((FRN)solver).FU();
            // NaN marks a failed search; if only one side failed the other is used, and NaN comes
            // back only when both fail.
            if (double.IsNaN(root))
            {
                if (double.IsNaN(pos))
                {
                    return double.NaN; // both are being invalid so it does't matter
                }
                return pos;
            }
            if (double.IsNaN(pos))
            {
                return root;
            }
            // With two valid roots the one nearest zero is preferred.
            if (Math.Abs(root) > Math.Abs(pos))
                return pos;
            return root;
        }

        /// <summary>
        /// Residual of the cutting condition in rho; the solver drives this to zero. g1..g3 are
        /// precomputed by NCET so that only the angle varies per call.
        /// </summary>
        private double RollAngleFunction(double angle, params object[] parameters)
        {
            var flank = (CALLEMEX.Gears.CylindricalFlanks)parameters[0];
            double g1 = (double)parameters[1];
            double g2 = (double)parameters[2];
            double g3 = (double)parameters[3];
            double diameter = (double)parameters[4];

            double rho = ICET + diameter - AIET(flank) * angle;
            // Tan and Sin of rho appear as divisors, so rho at a multiple of pi gives an infinite
            // residual.
            double f = rho + g1 / Math.Tan(rho) + g2 / Math.Sin(rho) - g3;
            return f;
        }
        /// <summary>
        /// This function returns a list of the cutting points. This list is ordered from the root to the tip.
        /// </summary>
        public List<UZP> VCET(CALLEMEX.Gears.CylindricalFlanks P)
        {
            var pitchList = new List<UZP>();
            // GriddedValues(DIET - 1, false) is expected to yield DIET roll values, so this list
            // lines up index for index with SinCurveErrors in YCET.
            foreach (double d in PCET.GriddedValues(DIET - 1, false))
            {
                UZP gearXY = CuttingPoint(d, P);
                pitchList.Add(gearXY);
            }
            return pitchList;
        }

        private UZP CuttingPoint(double pitchDiameter, CALLEMEX.Gears.CylindricalFlanks P)
        {
            double radius = RIV.DGTT;
            double schnittTipDiameter = ZIET;
            double angle = NCET(pitchDiameter, P);
            // Must use the same rho expression as RollAngleFunction so the point lies on the
            // solved root.
            double rho = ICET + pitchDiameter - AIET(P) * angle;
            double sinRho = Math.Sin(rho);
            double cosRho = Math.Cos(rho);
            double centerOffsetX = radius * cosRho + radius * pitchDiameter * sinRho;
            double centerOffsetZ = -AIET(P) * (radius * sinRho - radius * pitchDiameter * cosRho);
            double dZcPartial = schnittTipDiameter * angle;
            // Both the X offset and the axial part are scaled by ZBV; the Z offset already carries
            // the flank sign through AIET.
            centerOffsetX *= RIV.ZBV;
            dZcPartial *= RIV.ZBV;
            double x = HDUT - centerOffsetX;
            // The axial parts are rotated by the theta angle (sin TFET, cos GFET) into the wheel
            // frame.
            double y = -centerOffsetZ * GFET - dZcPartial * TFET;
            double z = -centerOffsetZ * TFET + dZcPartial * GFET;
            // The wheel profile is kept as (radius from wheel axis, axial position).
            double sqrt = Math.Sqrt(x * x + y * y);
            double sa = z;
            return new UZP(sqrt, sa);
        }

        /// <summary>
        /// Returns a list of cutting points with no corrections
        /// </summary>
        private double[] SinCurveErrors(CALLEMEX.Gears.CylindricalFlanks P)
        {
            DBP sine = P == CALLEMEX.Gears.CylindricalFlanks.Left ? leftSinCurve : rightSinCurve;
            double[] errors = new double[DIET];
            for (int i = 0; i < DIET; i++)
            {
                // Samples index i maps to i/(DIET - 1), so arguments run from 0 up to 1
                // (for DIET = 5: 0, 0.25, 0.5, 0.75, 1); the array has exactly DIET entries, one
                // per cutting point of VCET.
                errors[i] = sine.RT(i / (double)(DIET - 1));
            }
            return errors;
        }

        /// <summary>
        /// Returns a list of cutting points using wheel offsets and tilts
        /// </summary>
        public List<UZP> YCET(CALLEMEX.Gears.CylindricalFlanks P)
        {
            // YCET indexes errorCorrection by the position in the cutting point list, so both must
            // hold the same number of points.
            double[] errorCorrection = SinCurveErrors(P);
            List<UZP> list = VCET(P);

            List<UZP> gwsList = new List<UZP>();
            for (int i = 0; i < list.Count; i++)
            {
                // Order matters: flank error, then axial offset, then tilt about the tilt radius,
                // then diameter deviation, then runout rotation; reordering the steps changes the
                // result because the rotations do not commute with the shifts.
                UZP errorXY = new UZP(list[i].QOA, list[i].ROA + errorCorrection[i]);
                UZP offsetXY = new UZP(errorXY.QOA, errorXY.ROA + JCET);
                // Rotates the point by the tilt angle about the point (QCET, 0), so points at the
                // tilt radius move only axially; with a zero tilt angle this reduces to the
                // unchanged point.
                UZP runoutTiltXY = new UZP((offsetXY.QOA - QCET) * UFET - offsetXY.ROA * DFET + QCET,
                    (offsetXY.QOA - QCET) * DFET + offsetXY.ROA * UFET);
                // Half the diameter deviation is added because the X coordinate is a radius.
                UZP diaDevXY = new UZP(runoutTiltXY.QOA + .5 * KCET, runoutTiltXY.ROA);
                double partialTheta = 0;
                // The runout rotation is skipped when either reading or radius is zero, which also
                // avoids dividing by a zero radius.
                if (!XBP.UD(AZGT, 0.0) && !XBP.UD(CCET, 0.0))
                {
                    // Small-angle estimate: half the runout reading over its radius, signed by
                    // flank; e.g. reading 0.01 at radius 100 gives 0.00005 rad.
                    partialTheta = -AIET(P) * 0.5 * AZGT / CCET;
                }
                double c = Math.Cos(partialTheta);
                double s = Math.Sin(partialTheta);
                UZP axialRunoutXY = new UZP(diaDevXY.QOA * c - diaDevXY.ROA * s, diaDevXY.QOA * s + diaDevXY.ROA * c);
                gwsList.Add(axialRunoutXY);
            }
            return gwsList;
        }

        /// <summary>
        /// Returns the grind wheel spline for the specified flank
        /// </summary>
        public WBM BCET(CALLEMEX.Gears.CylindricalFlanks P)
        {
            CalculateAngles();
            WBM spline;
            if (P == CALLEMEX.Gears.CylindricalFlanks.Right)
            {
                // Splines are cached per flank; the cache is cleared together with the angles in
                // OAV.
                if (!((MGV<string, object>)base.Cache).FT<WBM>("RightFlankGrindingWheelSpline", out spline))
                {
                    spline = new WBM(YCET(CALLEMEX.Gears.CylindricalFlanks.Right));
                    ((MGV<string, object>)base.Cache)["RightFlankGrindingWheelSpline"] = spline;
                }
                return spline;
            }
            if (!((MGV<string, object>)base.Cache).FT<WBM>("LeftFlankGrindingWheelSpline", out spline))
            {
                spline = new WBM(YCET(CALLEMEX.Gears.CylindricalFlanks.Left));
                ((MGV<string, object>)base.Cache)["LeftFlankGrindingWheelSpline"] = spline;
            }
            return spline;
        }

        #endregion

        #region IParameterObject Members

        protected override ZKD[] PAV(CALLEMEX.MastaAPIUtility.TaskProgress P)
        {
            // Progress counts TIET - 1 steps; one is added per face position and completion is
            // signalled at the end.
            CALLEMEX.MastaAPIUtility.TaskProgress prog =
                P.CreateNewTask("Profile Error Transverse Calculation", this.TIET - 1, true, false, false);
            ZKD[] ret = new ZKD[this.TIET];
            for (int i = 0; i < this.TIET; ++i)
            {
                ret[i] = new ZKD(this, this.KIET[i]);
                for (int j = 0; j < this.ZAET; ++j)
                {
                    OKD newFlank = new OKD(this, CALLEMEX.Gears.CylindricalFlanks.Left, this.KIET[i], this.SAET[j]);
                    // Any flank that cannot be built aborts the whole calculation, marks YIET
                    // false and returns null, so updateStatus reports the incomplete simulation.
                    if (newFlank.LT == null)
                    {
                        YIET = false;
                        return null;
                    }
                    ret[i].UT(new BKD(this, newFlank.LT.ToArray(), this.KIET[i], this.SAET[j], CALLEMEX.Gears.CylindricalFlanks.Left));
                }

                for (int j = 0; j < this.ZAET; ++j)
                {
                    OKD newFlank = new OKD(this, CALLEMEX.Gears.CylindricalFlanks.Right, this.KIET[i], this.SAET[j]);
                    if (newFlank.LT == null)
                    {
                        YIET = false;
                        return null;
                    }
                    ret[i].UT(new BKD(this, newFlank.LT.ToArray(), this.KIET[i], this.SAET[j], CALLEMEX.Gears.CylindricalFlanks.Right));
                }

                // Cancellation is checked only after both flanks of a face position are finished.
                if (prog.IsAborting)
                {
                    prog.UpdateStatus("User Cancelled");
                    return null;
                }

                prog.IncrementProgress(1);
            }
            prog.Complete();
            return ret;
        }
        #endregion

        #region Helpers
        
        /// <summary>
        /// Returns the flank sampling for the generated gear flank shapes
        /// </summary>
        public int ZCET => 20;

        /// <summary>
        /// Returns flank profile points for the specified side in xy space
        /// </summary>
        public List<QZP> SCET(CALLEMEX.Gears.CylindricalFlanks P, int TT)
        {
            List<QZP> toReturn = new List<QZP>();
            // Samples GIET face positions symmetrically across the width JRV, centred on zero.
            foreach (double locationOnDiameter in new CALLEMEX.MathUtility.DoubleRange(-0.5 * RIV.JRV, 0.5 * RIV.JRV).GriddedValues(GIET - 1, false))
            {
                OKD flank = new OKD(this, P, locationOnDiameter, TT);
                QZP zyxSingleFlankPoint = flank.IT;
                toReturn.Add(zyxSingleFlankPoint);
            }
            return toReturn;
        }

        /// <summary>
        /// Returns the profile shape.
        /// </summary>
        public override WKD NAV(CALLEMEX.Gears.CylindricalFlanks P, int TT, CALLEMEX.MastaAPIUtility.TaskProgress GT)
        {
            double z = RIV.ZNJT;
            OKD cpy = new OKD(this, P, 0.0, TT);
            QZP xzy = cpy.IT;
            // Reference rotation of the mid-face flank point; angles below are measured from it,
            // so the mid-face entry is zero before the lead correction.
            double zs = z * System.Math.Atan2(xzy.ROA, xzy.QOA);
            System.Collections.Generic.List<UZP> rad = new System.Collections.Generic.List<UZP>();
            foreach (QZP zyxSingleFlankPoint in this.SCET(P, TT))
            {
                // Removes the nominal helix twist, axial position times tan beta times XIET, so
                // only the deviation remains.
                double diff = zyxSingleFlankPoint.IOA * this.RFET * this.XIET;
                double angleToRotorAxis = z * System.Math.Atan2(zyxSingleFlankPoint.ROA, zyxSingleFlankPoint.QOA) - zs;
                rad.Add(new UZP(zyxSingleFlankPoint.IOA, angleToRotorAxis - diff));
            }

            WKD ptFlank = new WKD(this, rad.ToArray(), z, TT, P);
            return ptFlank;
        }

        public UZP HFET(in QZP P, CALLEMEX.Gears.CylindricalFlanks TT)
        {
            double alpha = RIV.ZNJT;
            double beta = RIV.DVGT;
            double hf = RIV.QHTT;
            double mn = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG((CALLEMEX.Utility.Property.OverridableBase<double>)RIV.JSFT.WNJT.JOXT);
            double tipRel = RIV.UBO;
            double r = JZP.YT(in P);
            double rb = System.Math.Abs(RIV.DGTT);
            // A point inside the base circle gives NaN here, and COA is returned for it.
            double h = System.Math.Sqrt(r * r - rb * rb);
            if (double.IsNaN(h))
                return UZP.COA;
            double thetaB = 0.5 * Math.PI / hf - RIV.ZBV * XBP.NU(beta)
                - mn * tipRel * System.Math.Tan(beta) / alpha;
            // Belt width is the roll length minus the involute arc relative to the reference angle
            // thetaB, then signed by flank.
            double beltWidth = h - (System.Math.Acos(rb / r) - RIV.ZBV * AIET(TT) * (System.Math.Atan2(P.ROA, P.QOA) - thetaB)) * rb;
            beltWidth *= -AIET(TT);
            return new UZP(h, beltWidth);
        }

        public override void OAV()
        {
            base.OAV();

            // Clears the angle cache so the next read recomputes the sines and cosines from the
            // current setup values.
            anglesCalculated = false;
        }
        
        public override double[] VAV(CALLEMEX.Gears.CylindricalFlanks P, CALLEMEX.MastaAPIUtility.TaskProgress TT)
        {
            TT.UpdateStatus("Pitch Error Calculation");
            
            // Pitch errors are not modelled here: one zero per SYO entry is returned.
            double[] ret = new double[RIV.SYO];
            for (int i = 0; i < ret.Length; ++i)
            {
                ret[i] = 0.0;
            }
            return ret;
        }        

        /// <summary>
        /// Calculates major geometric calculations that are not dependent on the gear geometry
        /// </summary>
        private void CalculateAngles()
        {
            // Every setup-value setter calls CTV; the cached values are reused until OAV clears
            // this flag.
            if (anglesCalculated)
                return;
            anglesCalculated = true;
            sinTheta = System.Math.Sin(ACET);
            cosTheta = System.Math.Cos(ACET);
            sinPhi = System.Math.Sin(RCET);
            cosPhi = System.Math.Cos(RCET);
            sinAlpha = System.Math.Sin(FCET);
            cosAlpha = System.Math.Cos(FCET);
            // The Y tilt is projected through the X tilt: lambda = atan(cos(alpha) * tan(XCET)),
            // which equals XCET when alpha is zero.
            double lambda = System.Math.Atan(cosAlpha * System.Math.Tan(XCET));
            sinLambda = System.Math.Sin(lambda);
            cosLambda = System.Math.Cos(lambda);
            tanBeta = System.Math.Tan(RIV.MBO);
        }

        /// <summary>
        /// Angle theta referenced in the macro
        /// </summary>
        public double TFET
        {
            get { CalculateAngles(); return sinTheta; }
        }
        /// <summary>
        /// Angle theta referenced in the macro
        /// </summary>

        public double GFET
        {
            get { CalculateAngles(); return cosTheta; }
        }
        /// <summary>
        /// Angle phi referenced in the macro
        /// </summary>

        public double DFET
        {
            get { CalculateAngles(); return sinPhi; }
        }
        /// <summary>
        /// Angle phi referenced in the macro
        /// </summary>

        public double UFET
        {
            get { CalculateAngles(); return cosPhi; }
        }
        /// <summary>
        /// Angle alpha referenced in the macro
        /// </summary>

        public double MFET
        {
            get { CalculateAngles(); return sinAlpha; }
        }
        /// <summary>
        /// Angle alpha referenced in the macro
        /// </summary>

        public double EFET
        {
            get { CalculateAngles(); return cosAlpha; }
        }
        /// <summary>
        /// angle Lambda referenced in the macro
        /// </summary>

        public double JFET
        {
            get { CalculateAngles(); return sinLambda; }
        }
        /// <summary>
        /// angle Lambda referenced in the macro
        /// </summary>

        public double QFET
        {
            get { CalculateAngles(); return cosLambda; }
        }
        /// <summary>
        /// beta of calculations
        /// </summary>

        public double RFET
        {
            get { CalculateAngles(); return tanBeta; }
        }
        /// <summary>
        /// Returns a drawable with the grind wheel profile on it
        /// </summary>
        public TBM KFET
        {
            get
            {
                var rightSpline = this.YCET(CALLEMEX.Gears.CylindricalFlanks.Right);
                var leftSpline = this.YCET(CALLEMEX.Gears.CylindricalFlanks.Left);
                NBM rightFlank = new NBM(rightSpline);
                NBM leftFlank = new NBM(leftSpline);
                rightFlank.EU.DT = new PYM(System.Drawing.Color.Red, 1.0);
                TBM toReturn = new TBM();
                toReturn.EM(rightFlank);
                toReturn.EM(leftFlank);
                return toReturn;
            }
        }
        /// <summary>
        /// Returns a drawable with the gear profile on it.
        /// </summary>
        public TBM CFET
        {
            get
            {
                var left = new OKD(this, CALLEMEX.Gears.CylindricalFlanks.Left, 0.0, 0);
                var right = new OKD(this, CALLEMEX.Gears.CylindricalFlanks.Right, 0.0, 0);
                var rightSpline = right.CT.Select(zyx => JZP.EG(in zyx));
                var leftSpline = left.CT.Select(zyx => JZP.EG(in zyx));
                NBM rightFlank = new NBM(
                    rightSpline);
                NBM leftFlank = new NBM(
                    leftSpline);
                // One pitch spacing, 2*FT/SYO; the circles are drawn from -half a pitch to +half a
                // pitch around the tooth.
                double spacing = 2 * Math.PI / RIV.SYO;
                HBM baseLine = new HBM(
                    UZP.KOA, RIV.ZNJT, -.5 * spacing, spacing);
                HBM hfLine = new HBM(
                    UZP.KOA, .5 * RIV.HWO, -.5 * spacing, spacing);
                HBM daLine = new HBM(
                    UZP.KOA, .5 * RIV.TWO, -.5 * spacing, spacing);
                HBM dfLine = new HBM(
                    UZP.KOA, .5 * RIV.UYO, -.5 * spacing, spacing);
                dfLine.EU.DT = new PYM(System.Drawing.Color.Red, 1.0);
                QZP center = right.IT;
                // The crosshair sits at the mid-face right flank reference point and is sized at
                // 5% of UBO.
                BYM crossHair = new BYM(JZP.EG(in center), .05 * RIV.UBO);
                crossHair.EU.MT = CALLEMEX.Geometry.TwoD.DrawAction.Stroke;
                TBM prime = new TBM();
                prime.EM(rightFlank);
                prime.EM(leftFlank);
                prime.EM(baseLine);
                prime.EM(hfLine);
                prime.EM(daLine);
                prime.EM(dfLine);
                prime.EM(crossHair);
                return prime;
            }
        }
        
        /// <summary>
        /// Returns a drawable for the specified string parameter. "Actual Grinding Wheel Profile"
        /// or "Actual Gear Profile".
        /// </summary>
        public TBM FFET(string P)
        {
            if (P == GrindingWheelProfileDrawing)
            {
                return KFET;
            }
            else if (P == GearProfileDrawing)
            {
                return CFET;
            }
            else
            {
                return new TBM();
            }
        }
        /// <summary>
        /// Invokes <see cref="TCD.OptionsForDrawing(string)"/>. Do not call directly, instead
        /// use the polymorphic version.
        /// </summary>
        /// <param name="drawing"></param>
        /// <returns></returns>
        public override System.Collections.Generic.List<LYM> OptionsForDrawing(string drawing)
        {
            // Both custom drawings offer no options; other names go to the base class.
            if (drawing == GrindingWheelProfileDrawing)
            {
                return new System.Collections.Generic.List<LYM>();
            }
            else if (drawing == GearProfileDrawing)
            {
                return new System.Collections.Generic.List<LYM>();
            }
            else
            {
                /* base call */
                return base.OptionsForDrawing(drawing);
            }
        }
        public override System.Collections.Generic.List<string> AvailableDrawings
        {
            get
            {
                var ret = base.AvailableDrawings;
                ret.Add(GrindingWheelProfileDrawing);
                ret.Add(GearProfileDrawing);
                return ret;
            }
        }
        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            if (drawingName == GearProfileDrawing)
            {
                var drawable = new VYM();
                drawable.NAIT(CFET.CU);
                return drawable;
            }
            else if (drawingName == GrindingWheelProfileDrawing)
            {
                var drawable = new VYM();
                drawable.NAIT(KFET.CU);
                return drawable;
            }
            /* base call */
            return base.CreateDrawable(drawingName, selectedDrawingOptions);
            
        }

        public override YQE LAV
        {
            get
            {
                var toReturn = base.LAV;
                // These extra reports are added only when NBO.P is set.
                if (NBO.P)
                {
                    toReturn.FGO(new VerticalSpace(50));
                    toReturn.FGO(new JRE("The following reports are only display during debug time"));

                    var central = new OKD(this, CALLEMEX.Gears.CylindricalFlanks.Left, 0.0, 0);
                    var right = new OKD(this, CALLEMEX.Gears.CylindricalFlanks.Right, 0.0, 0);
                    toReturn.FGO(XFET(this.YCET(CALLEMEX.Gears.CylindricalFlanks.Right), "Actual Grinding Wheel Right", "X", "Y"));
                    toReturn.FGO(XFET(this.YCET(CALLEMEX.Gears.CylindricalFlanks.Left), "Actual Grinding Wheel Left", "X", "Y"));
                    toReturn.FGO(XFET(right.CT, "Actual Gear Profile Right", "X", "Y", "Z"));
                    toReturn.FGO(XFET(central.CT, "Actual Gear Profile Left", "X", "Y", "Z"));
                }
                return toReturn;
            }
        }
        private static PRE XFET(System.Collections.Generic.IEnumerable<UZP> rightSpline, string name, string xLabel, string yLabel)
        {
            PRE ret = new PRE();
            ret.IXPT(name, 2);
            foreach (var zyx in rightSpline)
            {
                ret.ONB(zyx.QOA, zyx.ROA);
            }
            return ret;
        }

        private static PRE XFET(System.Collections.Generic.List<QZP> profile, string name, string xLabel, string yLabel, string zLabel)
        {
            PRE ret = new PRE();
            ret.IXPT(name, 3);
            foreach (var zyx in profile)
                ret.ONB(zyx.QOA, zyx.ROA, zyx.IOA);
            return ret;
        }

        /// <summary>
        /// Invalid reports
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var prop in base.invalidReportableProperties)
                    yield return prop;
                yield return () => QIET;
                yield return () => RIET;
            }
        }
        
        public double AFET
        {
            get
            {
                if (RIV.AGY)
                {
                    // With AGY set, the allowed wheel radius is 49% of HWO; otherwise it is a
                    // fixed 10.
                    return System.Math.Abs(.49 * RIV.HWO);
                }
                else
                {
                    return 10;
                }
            }
        }

        /// <summary>
        /// Checks that the form wheel radius is not larger than the gear allows
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // An oversized wheel is reported and the method returns, so the incomplete-simulation
            // message is not added on top.
            if (ZKET > AFET)
            {
                WXL message = PXL.ET(status, MessageGearCannotBeManufacturedByGrindWheelFormat,
                    RIV.Name, ((HDV)MQL).Name, ((GFV)SCV.SD).TEQG(AFET, true));
                // The offer to create a suitable cutter is attached only when YAET exists, since
                // CreateSuitableCutter calls it.
                if (!(YAET is null))
                {
                    message.YBRG = SuitableCutterActions;
                }
                return;
            }
            if (FNET && !this.YIET)
            {
                PXL.JT(status, MessageGrindingSimulationDidNotCompleteSuccessfully);
            }
        }
        
        private System.Collections.Generic.IEnumerable<SPV> SuitableCutterActions()
        {
            return new AOV[] { new FOV(CreateSuitableCutter, "creating new suitable cutter.") };
        }

        private void CreateSuitableCutter()
        {
            YAET.JQET(false);
        }
        #endregion
    }
}
