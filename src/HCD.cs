/*
 * Simulates gear cutting with a shaper to predict the profile, lead and pitch deviations that
 * shaper, gear-mounting and machine errors leave on the cut gear. The error inputs are fields
 * exposed as properties. Each simulation reads them, builds the nominal shaper and gear geometry
 * and steps through cutting strokes; for each stroke, TransformProfilePoint and the root-finders
 * FindContactAtHeight, FindContactAtRadius and FindPointAtRadius locate where a shaper flank point
 * lands in gear coordinates. PAV reruns CalculateProfileErrors on every call, while
 * CalculateLeadAndPitchErrors runs once and fills leadProfiles and pitchCurve, which NAV and VAV
 * share until OAV clears errorsCalculated. Deviations are binned along roll length or face height,
 * keeping one extreme per bin, and stored per tooth under keys whose sign marks the flank:
 * negative for left, positive for right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// HCD extends TCD. Its constructors pass straight through to TCD, and the overrides YGO, OAV,
    /// PAV, NAV, VAV, invalidReportableProperties and LAV are the points where the base class
    /// reaches into this simulation.
    /// </summary>
    [Description("Shaping Process Simulation")]
    public sealed class HCD : TCD
    {
        /// <summary>
        /// Tooth increment for the outer loop of CalculateProfileErrors. At 1 every gear tooth is
        /// simulated, which PAV depends on because it looks up the profile of any tooth index
        /// listed in SAET.
        /// </summary>
        private readonly int
            toothStep = 1;

        /// <summary>
        /// Rake angle error in radians. Both simulations add it to the shaper's XPJT to form the
        /// shaper lead angle that TransformProfilePoint receives.
        /// </summary>
        private double bladeRakeAngleError;
        /// <summary>
        /// X deviation of the machine, read over testDistanceInX. Their ratio is the X slope of the
        /// machine tilt, and the 0.1 default keeps the divisor nonzero.
        /// </summary>
        [BJV("DeviationInXDirection")] private double deviationInX;
        [BJV("TestDistanceInXDirection")] private double testDistanceInX = 0.1;
        private double bladeFlankAngleError;
        /// <summary>
        /// The simulations negate this deviation before dividing it by testDistanceInY to get the Y
        /// slope. DXET and UXET use it without the sign change.
        /// </summary>
        [BJV("DeviationInYDirection")] private double deviationInY;
        [BJV("TestDistanceInYDirection")] private double testDistanceInY = 0.1;
        /// <summary>
        /// Runout readings at two axial sections of the gear, each with the angle of its maximum.
        /// Half their vector sum gives the gear eccentricity, and their vector difference over
        /// distanceBetweenSections gives the gear tilt.
        /// </summary>
        [BJV("GearFirstSectionRunout")] private double firstSectionRunout;
        [BJV("GearFirstPhaseMaxAngle")] private double firstPhaseMaxAngle;
        [BJV("GearSecondSectionRunout")] private double secondSectionRunout;
        /// <summary>
        /// Default of 90 degrees, held in radians, so by default the second section's runout lies
        /// at a right angle to the first.
        /// </summary>
        [BJV("GearSecondPhaseMaxAngle")] private double secondPhaseMaxAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(90.0);
        /// <summary>
        /// Divisor for the gear tilt slopes. The 0.05 default keeps it nonzero.
        /// </summary>
        [BJV("GearDistanceBetweenSections")] private double distanceBetweenSections = 0.05;
        /// <summary>
        /// WXET divides by the difference between these two limits. When they are equal it falls
        /// back to the uncorrected angle, which is what happens with both at their zero defaults.
        /// </summary>
        [BJV("ShaperProfileEvaluationUpperLimit")] private double profileEvaluationUpperLimit;
        [BJV("ShaperProfileEvaluationLowerLimit")] private double profileEvaluationLowerLimit;
        /// <summary>
        /// Per-flank pressure angle errors, given as lengths. WXET turns the one for the requested
        /// flank into the corrected angle that sets the shaper base radius in
        /// TransformProfilePoint.
        /// </summary>
        [BJV("ShaperProfilePressureAngleErrorLeftFlank")] private double pressureAngleErrorLeft;
        [BJV("ShaperProfilePressureAngleErrorRightFlank")] private double pressureAngleErrorRight;
        /// <summary>
        /// Face runout. Both simulations turn it into a shaper tilt of atan(faceRunout / EIUT.YDL),
        /// tilted in the direction spindleAngleAtMaxFaceRunout.
        /// </summary>
        [BJV("FaceRunout")] private double shaperFaceRunout;
        /// <summary>
        /// Divisor of BXET. The 0.1 default keeps it nonzero.
        /// </summary>
        [BJV("FaceRunoutCheckDiameter")] private double faceRunoutCheckDiameter = 0.1;
        /// <summary>
        /// Radial runout, 1.0E-05 by default. TransformProfilePoint adds it as an offset of this
        /// length in the direction given by spindleAngleAtMaxRadialRunout.
        /// </summary>
        [BJV("ShaperRotatingRunout")] private double shaperRadialRunout = 1.0E-05;
        [BJV("SpindleRotatingAngleWhenMaxReadingReached")] private double spindleAngleAtMaxFaceRunout;
        /// <summary>
        /// Default of 80 degrees, held in radians.
        /// </summary>
        [BJV("SpindleRotatingAngleWhenMaxRunoutReached")] private double spindleAngleAtMaxRadialRunout = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(80.0);
        /// <summary>
        /// Circumferential feed per stroke. JAET turns it into the feed angle 2 * circumstanceFeed
        /// / EIUT.YTB, which every stroke loop steps by.
        /// </summary>
        [BJV("CircumstanceFeed")] private double circumstanceFeed = 0.0005;
        /// <summary>
        /// Fraction of one feed angle that the shaper turns across a full stroke. With 0.75, the
        /// middle of the stroke sits 0.375 of a feed step past the start of the stroke's feed
        /// cycle.
        /// </summary>
        [BJV("Factor")] private double strokeFactor = 0.75;
        /// <summary>
        /// Stroke length. Stroke positions are measured from its middle, so they run from -stroke/2
        /// to +stroke/2.
        /// </summary>
        [BJV("ShaperStoke")] private double shaperStroke = 0.04;
        /// <summary>
        /// Amplitudes of the sine-shaped shaper pitch error. ShaperPitchError uses them only while
        /// useSinCurveForPitchError is true.
        /// </summary>
        [BJV("ShaperCumulativePitchErrorLeftFlank")] private double cumulativePitchErrorLeft;
        [BJV("ShaperCumulativePitchErrorRightFlank")] private double cumulativePitchErrorRight;
        /// <summary>
        /// Chooses, inside ShaperPitchError, between the sine model built from the cumulative
        /// errors and the per-tooth tables pitchErrorLeft and pitchErrorRight.
        /// </summary>
        [BJV("UseSinCurveForShaperPitchError")]
        private bool useSinCurveForPitchError = true;
        /// <summary>
        /// Per-tooth pitch error tables. The XML constructor loads them when their elements exist;
        /// otherwise LFET and WFET create them on first read.
        /// </summary>
        private BCV pitchErrorLeft;
        private BCV pitchErrorRight;
        /// <summary>
        /// True only after CalculateLeadAndPitchErrors has finished without an abort. leadProfiles
        /// and pitchCurve are current only while it is true, and OAV clears it.
        /// </summary>
        private bool errorsCalculated;
        /// <summary>
        /// Lead deviation curves keyed by flank sign times tooth number: -1 to -n for the left
        /// flank and 1 to n for the right.
        /// </summary>
        private Dictionary<int, CEN> leadProfiles;
        /// <summary>
        /// Pitch deviation per tooth. Left flank points at x = -1 to -n are added first, then right
        /// flank points at 1 to n.
        /// </summary>
        private CEN pitchCurve;

        /* Initializer */
        public HCD(JKD P) : base(P) { }

        /// <summary>
        /// Reads the two optional pitch error tables from named child elements. When an element is
        /// missing its field stays null, and the matching property getter builds a new BCV on first
        /// read.
        /// </summary>
        public HCD(JKD P, XmlElement TT) : base(P, TT) 
        {
            XmlElement leftElement, rightElement;
            if (HRV.LT(TT, "UserSpecifiedShaperPitchErrorLeftFlank", out leftElement))
                pitchErrorLeft = new BCV(leftElement);
            if (HRV.LT(TT, "UserSpecifiedShaperPitchErrorRightFlank", out rightElement))
                pitchErrorRight = new BCV(rightElement);
        }

        /* Don't save data if there's no variation! */
        protected override void YGO(XmlElement P) 
        {
            // Base data is written first. Each pitch table is then written only if its values
            // differ. Reading through LFET and WFET instead of the fields means a missing table is
            // created, and LYOT is called on it with the shaper tooth count, before the spread is
            // taken.
            base.YGO(P);

            /* Checks left flank */
            double leftSpread = new DoubleRange(((ZCV<double>)LFET).JCIT.ToArray()).Spread;
            // Only an exact zero spread skips the table, as with all zeros or all equal values.
            // Any difference, however small, causes it to be saved.
            if (leftSpread != 0.0)
                LFET.ZHV(P, "UserSpecifiedShaperPitchErrorLeftFlank");
            /* Checks right flank */
            double rightSpread = new DoubleRange(((ZCV<double>)WFET).JCIT.ToArray()).Spread;
            if (rightSpread != 0.0)
                WFET.ZHV(P, "UserSpecifiedShaperPitchErrorRightFlank");
        }

        #region "Standard Property"
        /* Shaper Gear */
        public YYD EIUT
        {
            get 
            { 
                // Each read goes to Cache under the "Shaper" key. When Cache.FT returns false,
                // BAET picks between YAET.KJET and YAET.MJET, and the pick is handed to
                // Cache.set_CT under the same key before being returned.
                if (!Cache.FT("Shaper", out YYD shaper))
                {
                    Cache.set_CT("Shaper", shaper = BAET ? YAET.KJET : YAET.MJET);
                }
                return shaper;
            }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Circle Blade Rake Angle Error", MeasurementType.Angle)]
        public double NFET
        {
            get { return bladeRakeAngleError; }
            set
            {
                // Every setter in this class follows this pattern: store the raw value, then call
                // CTV. No setter checks, clamps or converts its input.
                bladeRakeAngleError = value;
                CTV();
            }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Circle Blade Flank Angle Error", MeasurementType.Angle)]
        public double OFET
        {
            get { return bladeFlankAngleError; }
            set
            {
                bladeFlankAngleError = value;
                CTV();
            }
        }


        [Category("Shaper Manufacture Error")]
        [SFL("Use Sin Curve For Shaper Pitch Error?")]
        public bool VFET
        {
            get { return useSinCurveForPitchError; }
            set
            {
                useSinCurveForPitchError = value;
                CTV();
            }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Shaper Pitch Error Left Flank")]
        public BCV LFET
        {
            get
            {
                // Created on first read. LYOT then receives the current shaper tooth count on
                // every read, not only when the table is created.
                if (pitchErrorLeft is null)
                    pitchErrorLeft = new BCV((GFV)SCV.SU, "Shaper Pitch Error Left Flank");
                pitchErrorLeft.LYOT((int)EIUT.SYO);
                return pitchErrorLeft;
            }
            set
            {
                // A table assigned here does not pass through LYOT until the next read of the
                // property.
                pitchErrorLeft = value;
                CTV();
            }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Shaper Pitch Error Right Flank")]
        public BCV WFET
        {
            get
            {
                if (pitchErrorRight is null)
                    pitchErrorRight = new BCV((GFV)SCV.SU, "Shaper Pitch Error Right Flank");
                pitchErrorRight.LYOT((int)EIUT.SYO);
                return pitchErrorRight;
            }
            set
            {
                pitchErrorRight = value;
                CTV();
            }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Shaper Cumulative Pitch Error Left Flank", MeasurementType.Length)]
        public double YFET
        {
            get { return cumulativePitchErrorLeft; }
            set
            {
                cumulativePitchErrorLeft = value;
                CTV();
            }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Shaper Cumulative Pitch Error Right Flank", MeasurementType.Length)]
        public double BFET
        {
            get { return cumulativePitchErrorRight; }
            set
            {
                cumulativePitchErrorRight = value;
                CTV();
            }
        }

        /// <summary>
        /// Gives the pitch error of one shaper tooth on one flank. CalculateLeadAndPitchErrors
        /// calls it to shift each shaper tooth angle by 2 * error / EIUT.YDL.
        /// </summary>
        private double ShaperPitchError(CylindricalFlanks flank, int tooth)
        {
            if (VFET)
            {
                double result;
                // Sine model: half the cumulative error times sin(2π·tooth/teeth), one full period
                // per shaper revolution. With 20 shaper teeth and YFET = 0.00002, tooth 5 gives
                // 0.5·sin(π/2)·0.00002 = 0.00001, and teeth 0 and 10 give zero.
                if (flank == CylindricalFlanks.Left)
                    result = 0.5 * Math.Sin(2 * Math.PI * tooth / EIUT.SYO) * YFET;
                else
                    result = 0.5 * Math.Sin(2 * Math.PI * tooth / EIUT.SYO) * BFET;
                return result;
            }
            else
            {
                // Table model: tooth indexes JCIT directly, so it must lie from 0 to the shaper
                // tooth count minus 1. The caller in CalculateLeadAndPitchErrors wraps the index
                // into that range first.
                if (flank == CylindricalFlanks.Left)
                    return ((ZCV<double>)LFET).JCIT[tooth];
                else
                    return ((ZCV<double>)WFET).JCIT[tooth];
            }
        }
        #endregion

        #region "Machine position assembly error"
        [Category("Machine Error")]
        [SFL("Deviation In X Direction", MeasurementType.Length)]
        public double SFET
        {
            get { return deviationInX; }
            set
            {
                deviationInX = value;
                CTV();
            }
        }

        [Category("Machine Error")]
        [SFL("Test Distance In X Direction", MeasurementType.ShortLength)]
        public double HXET
        {
            get { return testDistanceInX; }
            set
            {
                testDistanceInX = value;
                CTV();
            }
        }

        [Category("Machine Error")]
        [SFL("Deviation In Y Direction", MeasurementType.Length)]
        public double TXET
        {
            get { return deviationInY; }
            set
            {
                deviationInY = value;
                CTV();
            }
        }

        [Category("Machine Error")]
        [SFL("Test Distance In Y Direction", MeasurementType.ShortLength)]
        public double GXET
        {
            get { return testDistanceInY; }
            set
            {
                testDistanceInY = value;
                CTV();
            }
        }

        #region "Autocalculated machine installation"
        /// <summary>
        /// Direction of the machine tilt, taken as Atan2 of the X slope SFET/HXET against the Y
        /// slope TXET/GXET. With SFET = 0.00001, HXET = 0.1 and TXET = 0, the slopes are 0.0001 and
        /// 0, giving π/2.
        /// </summary>
        public double DXET
        {
            get { return Math.Atan2(SFET / HXET, TXET / GXET); }
        }

        /// <summary>
        /// Size of the machine tilt as atan of the length of the two slopes. The example above
        /// gives atan(0.0001), about 0.0001 radians.
        /// </summary>
        public double UXET
        {
            get
            {
                double a = SFET / HXET;
                double b = TXET / GXET;
                return Math.Atan(Math.Sqrt(a * a + b * b));
            }
        }

        /// <summary>
        /// Carries DXET through the tilt UXET as atan2(tan DXET, cos UXET). At zero tilt the cosine
        /// is 1, and the result is DXET brought into the range of atan, (-π/2, π/2).
        /// </summary>
        public double MXET
        {
            get { return Math.Atan2(Math.Tan(DXET), Math.Cos(UXET)); }
        }
        #endregion
		
		#endregion

        #region "Gear spindle dual section error"

        [Category("Gear Mounting Error")]
        [SFL("First Section Runout", MeasurementType.Length)]
        public double EXET
        {
            get { return firstSectionRunout; }
            set
            {
                firstSectionRunout = value;
                CTV();
            }
        }

        [Category("Gear Mounting Error")]
        [SFL("First Phase Maximum Angle", MeasurementType.Angle)]
        public double JXET
        {
            get { return firstPhaseMaxAngle; }
            set
            {
                firstPhaseMaxAngle = value;
                CTV();
            }
        }

        [Category("Gear Mounting Error")]
        [SFL("Second Section Runout", MeasurementType.Length)]
        public double QXET
        {
            get { return secondSectionRunout; }
            set
            {
                secondSectionRunout = value;
                CTV();
            }
        }

        [Category("Gear Mounting Error")]
        [SFL("Second Phase Max Angle", MeasurementType.Angle)]
        public double RXET
        {
            get { return secondPhaseMaxAngle; }
            set
            {
                secondPhaseMaxAngle = value;
                CTV();
            }
        }

        [Category("Gear Mounting Error")]
        [SFL("Distance Between Two Sections", MeasurementType.ShortLength)]
        public double KXET
        {
            get { return distanceBetweenSections; }
            set
            {
                distanceBetweenSections = value;
                CTV();
            }
        }

        #region "Weird calculated error"
        /// <summary>
        /// Gear eccentricity as the mean of the two section runout vectors. With EXET = QXET =
        /// 0.00001, JXET = 0 and RXET = 90°, it is (0.000005, 0.000005, 0). The simulations compute
        /// the same components into eccentricityX and eccentricityY.
        /// </summary>
        public QZP CXET
        {
            get
            {
                return new QZP((EXET * Math.Cos(JXET) + QXET * Math.Cos(RXET)) / 2.0,
                               (EXET * Math.Sin(JXET) + QXET * Math.Sin(RXET)) / 2.0,
                               0.0);
            }
        }

        public double CYL
        {
            // A local is needed because a property's value cannot be passed by ref.
            get { QZP TmpRad = CXET; return JZP.YT(ref TmpRad); }
        }

        public double ZGB
        {
            get { QZP TmpRad = CXET; return JZP.UG(ref TmpRad); }
        }

        /// <summary>
        /// Gear tilt in the X plane: the difference of the two sections' X runout components, set
        /// against the section distance. In the CXET example, (0.00001 - 0) against 0.05 gives
        /// atan(0.0002).
        /// </summary>
        public double FXET
        {
            get { return Math.Atan2(EXET * Math.Cos(JXET) - QXET * Math.Cos(RXET), KXET); }
        }

        /// <summary>
        /// Same for the Y components. In the CXET example, (0 - 0.00001) against 0.05 gives
        /// atan(-0.0002).
        /// </summary>
        public double XXET
        {
            get { return Math.Atan2(EXET * Math.Sin(JXET) - QXET * Math.Sin(RXET), KXET); }
        }

        /// <summary>
        /// Direction of the combined gear tilt from the tangents of the two plane tilts. As in the
        /// simulations' gearTiltDirection, the X part is the first Atan2 argument.
        /// </summary>
        public double AXET
        {
            get { return Math.Atan2(Math.Tan(FXET), Math.Tan(XXET)); }
        }

        /// <summary>
        /// Combined gear tilt as atan of the length of the two plane slopes, the same quantity as
        /// gearTilt in the simulations.
        /// </summary>
        public double IXET
        {
            get
            {
                double kat = Math.Tan(FXET);
                double kag = Math.Tan(XXET);
                return Math.Atan(Math.Sqrt(kat * kat + kag * kag));
            }
        }

        /// <summary>
        /// Carries AXET through the tilt IXET, following the same pattern as MXET.
        /// </summary>
        public double PXET
        {
            get { return Math.Atan2(Math.Tan(AXET), Math.Cos(IXET)); }
        }

        /// <summary>
        /// Pressure angle used for the shaper base radius of one flank in TransformProfilePoint.
        /// Left uses VXET, right uses LXET, and the value is the working shaper angle adjusted by
        /// that flank's error over the evaluation range.
        /// </summary>
        public double WXET(CylindricalFlanks P)
        {
            double k1;
            if (P == CylindricalFlanks.Left)
                k1 = VXET;
            else
                k1 = LXET;
            // Shaper pressure angle corrected for the clearance angle APJT and the rake angle
            // XPJT. This is the same formula as workingShaperPressureAngle in the simulations.
            double k2 = Math.Atan(Math.Tan(EIUT.JBO) / (1.0 - Math.Tan(EIUT.APJT) * Math.Tan(EIUT.XPJT)));
            // Equal evaluation limits would make the next line divide by zero, so the uncorrected
            // angle is returned instead. With both limits at their zero defaults, this return is
            // always taken.
            if (NXET - OXET == 0.0) return k2;
            // The error, as a fraction of the evaluation range, scales cos k2. With k1 = 0 the
            // Acos below returns k2 itself. When NXET exceeds OXET, a positive error shrinks the
            // cosine and so enlarges the angle.
            double k3 = (1.0 - k1 / (NXET - OXET)) * Math.Cos(k2);
            // Math.Acos returns NaN when its argument lies outside [-1, 1], for instance when the
            // error exceeds the evaluation range.
            k3 = Math.Acos(k3);
            return k3;
        }
        #endregion
		
		#endregion

        #region "Shaper Shaft Error"

        #region "Standard"
        [Category("Shaper Manufacture Error")]
        [SFL("Profile Evaluation Upper Limit", MeasurementType.ShortLength)]
        public double NXET
        {
            get { return profileEvaluationUpperLimit; }
            set { profileEvaluationUpperLimit = value; CTV(); }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Profile Evaluation Lower Limit", MeasurementType.ShortLength)]
        public double OXET
        {
            get { return profileEvaluationLowerLimit; }
            set { profileEvaluationLowerLimit = value; CTV(); }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Pressure Angle Error Left Flank", MeasurementType.Length)]
        public double VXET
        {
            get { return pressureAngleErrorLeft; }
            set { pressureAngleErrorLeft = value; CTV(); }
        }

        [Category("Shaper Manufacture Error")]
        [SFL("Pressure Angle Error Right Flank", MeasurementType.Length)]
        public double LXET
        {
            get { return pressureAngleErrorRight; }
            set { pressureAngleErrorRight = value; CTV(); }
        }
        #endregion

        #region "Shaper Installation Error"
        [Category("Shaper Mounting Error")]
        [SFL("Face Runout", MeasurementType.Length)]
        public double YXET
        {
            get { return shaperFaceRunout; }
            set { shaperFaceRunout = value; CTV(); }
        }

        /// <summary>
        /// Face runout over the check diameter ZXET, taken as the tilt without an arctangent. It is
        /// zero at the default face runout.
        /// </summary>
        [SFL("Shaper Tilt Angle", MeasurementType.Angle)]
        public double BXET 
        { 
            get { return YXET / ZXET; } 
        }

        [Category("Shaper Mounting Error")]
        [SFL("Face Runout Check Diameter", MeasurementType.ShortLength)]
        public double ZXET
        {
            get { return faceRunoutCheckDiameter; }
            set { faceRunoutCheckDiameter = value; CTV(); }
        }

        [SFL("Shaper Radial Runout", MeasurementType.Length)]
        [Category("Shaper Mounting Error")]
        public double SXET
        {
            get { return shaperRadialRunout; }
            set { shaperRadialRunout = value; CTV(); }
        }

        [Category("Shaper Mounting Error")]
        [SFL("Spindle Angle at Maximum Face Runout", MeasurementType.Angle)]
        public double HAET
        {
            get { return spindleAngleAtMaxFaceRunout; }
            set { spindleAngleAtMaxFaceRunout = value; CTV(); }
        }

        [SFL("Spindle Angle at Maximum Radial Runout", MeasurementType.Angle)]
        [Category("Shaper Mounting Error")]
        public double TAET
        {
            get { return spindleAngleAtMaxRadialRunout; }
            set { spindleAngleAtMaxRadialRunout = value; CTV(); }
        }

        /// <summary>
        /// Carries HAET through the tilt BXET with atan2(tan HAET, cos BXET), following the same
        /// pattern as MXET and PXET.
        /// </summary>
        public double GAET
        {
            get { return Math.Atan2(Math.Tan(HAET), Math.Cos(BXET)); }
        }
        #endregion
		
		#region "Shaper Setup"
        [Category("Machine Setup")]
        [SFL("Circumstance Feed", MeasurementType.ShortLength)]
        public double DAET
        {
            get { return circumstanceFeed; }
            set { circumstanceFeed = value; CTV(); }
        }

        [Category("Machine Setup")]
        [SFL("Factor", MeasurementType.Ratio)]
        public double UAET
        {
            get { return strokeFactor; }
            set { strokeFactor = value; CTV(); }
        }

        [Category("Machine Setup")]
        [SFL("Shaper Stoke", MeasurementType.ShortLength)]
        public double MAET
        {
            get { return shaperStroke; }
            set { shaperStroke = value; CTV(); }
        }

        #region "Autocalculated Installation"
        /// <summary>
        /// Maps a shaper angle P to a stroke position. The angle is reduced to its remainder within
        /// one feed angle k1, scaled to the stroke through UAET, and shifted so the middle of the
        /// stroke is zero.
        /// </summary>
        public double EAET(double P)
        {
            // Example with EIUT.YTB = 0.1: k1 = 2·0.0005/0.1 = 0.01. Then P = 0.025 gives k2 =
            // 0.005, and the result is 0.04·(0.005/0.75/0.01 - 0.5), about 0.00667.
            double k1 = 2 * DAET / EIUT.YTB;
            // The (int) cast truncates toward zero, so a negative P leaves a negative remainder
            // and a position below -stroke/2.
            double k2 = P - (int)(P / k1) * k1;
            return MAET * (k2 / UAET / k1 - 0.5);
        }

        /// <summary>
        /// Feed angle per stroke, the same expression as k1 in EAET. Both simulations use it as
        /// feedAngle for stroke ranges and shaper angles.
        /// </summary>
        public double JAET { get { return 2 * DAET / EIUT.YTB; } }
        #endregion
		
		#endregion
        #endregion

        #region "Regarding the Generated Tooth Surface"
        [SFL("EAP Diameter", MeasurementType.ShortLength)]
        public double QAET
        {
            // RIV.LOV read as a diameter. RAET works from half of it.
            get { return RIV.LOV; }
        }

        public double RAET
        {
            // CGM.MD at half of QAET. CalculateProfileErrors takes this as eapRoll, which fixes
            // the far end of its profile bins.
            get { return CGM.MD(RIV, 0.5 * QAET); }
        }

        public double KAET
        {
            get { return RIV.QWO; }
        }

        public double CAET
        {
            // Same pattern as RAET, using RIV.QWO.
            get { return CGM.MD(RIV, 0.5 * KAET); }
        }

        public double HDUT
        {
            // Center distance of the current shaper EIUT and gear RIV, from the static helper
            // CenterDistance.
            get { return CenterDistance(EIUT, RIV); }
        }

        public double OJTT
        {
            // Working pressure angle of the current shaper and gear, from the static helper
            // WorkingPressureAngle.
            get { return WorkingPressureAngle(EIUT, RIV); }
        }
        #endregion

        #region "Supplementary Hidden Function"
        /// <summary>
        /// Simulates the profile of every gear tooth on both flanks. For each stroke, the roll
        /// parameter of the shaper involute is swept. Each roll is solved to the shaper angle where
        /// the point reaches the target height, and the point's deviation from the nominal involute
        /// is binned by roll length. The method returns null when the task aborts.
        /// </summary>
        private Dictionary<int, CEN> CalculateProfileErrors
            (DZU gear, TaskProgress progress)
        {
            Dictionary<int, CEN> result = new Dictionary<int, CEN>();
            // The bins are fixed arrays of 5000 slots, indexed from 1. binCount must therefore
            // stay at or below 4999, or a bin write throws IndexOutOfRangeException.
            double[] deviations = new double[5000];
            double[] rollLengths = new double[5000];
            // Slot 0 is unused. Slot 1 holds the right flank's values and slot 2 the left flank's,
            // matching flankIndex below.
            double[] spaceAngles = new double[3];
            double[] firstStrokes = new double[3];
            double[] lastStrokes = new double[3];
            double toothNumber, toothAngle, strokePosition, shaperAngle, pointX, pointY, pointZ, roll;
            double polarAngle = 0.0;
            double arcTangent = 0.0;
            double contactShaperAngle;
            int index, tooth, bin;
            int step = toothStep;

            /* Gear */
            double gearTeeth = gear.QHTT;
            double module = gear.UBO;
            double pressureAngle = gear.JBO;
            double helixAngle = gear.MBO;
            double cosHelix = Math.Cos(helixAngle);
            // Transverse pitch diameter m·z/cos β. For example, module 0.002, 40 teeth and zero
            // helix give 0.08.
            double pitchDiameter = module * gearTeeth / cosHelix;
            double baseRadius = RIV.DGTT;
            double tipDiameter = gear.HWO;
            double thicknessAllowance = OverridableBase<double>.TGUG(gear.JSFT.WTXT.ROXT);
            double transverseAllowance = thicknessAllowance / cosHelix;
            double eapRoll = RAET;
            double transverseModule = module / cosHelix;
            double transversePressureAngle = Math.Atan(Math.Tan(pressureAngle) / cosHelix);
            // Angle that the tooth space takes up at the pitch circle: the transverse circular
            // pitch less the transverse thickness allowance, divided by the pitch diameter and
            // multiplied by RIV.ZBV.
            double spaceAngle = RIV.ZBV * (Math.PI * transverseModule - transverseAllowance) / pitchDiameter;
            // spaceAngles[1] removes the XBP.NU term of the transverse pressure angle from the
            // space angle. spaceAngles[2] mirrors it as 2π minus that value for the left flank.
            spaceAngles[1] = spaceAngle - RIV.ZBV * XBP.NU(transversePressureAngle);
            spaceAngles[2] = 2.0 * Math.PI - spaceAngles[1];

            /* Gear mounting error */
            double firstRunout = EXET;
            double firstAngle = JXET;
            double secondRunout = QXET;
            double secondAngle = RXET;
            double sectionDistance = KXET;
            // Eccentricity from the mean of the two runout vectors, as in CXET, then converted to
            // a length and an angle.
            double eccentricityX = 0.5 * (firstRunout * Math.Cos(firstAngle) + secondRunout * Math.Cos(secondAngle));
            double eccentricityY = 0.5 * (firstRunout * Math.Sin(firstAngle) + secondRunout * Math.Sin(secondAngle));
            double gearEccentricity = Math.Sqrt(eccentricityX * eccentricityX + eccentricityY * eccentricityY);
            double gearEccentricityAngle = Math.Atan2(eccentricityY, eccentricityX);
            // Tilt slopes from the difference of the two runout vectors over the section distance,
            // as in FXET and XXET.
            double tiltX = (firstRunout * Math.Cos(firstAngle) - secondRunout * Math.Cos(secondAngle)) / sectionDistance;
            double tiltY = (firstRunout * Math.Sin(firstAngle) - secondRunout * Math.Sin(secondAngle)) / sectionDistance;
            double gearTilt = Math.Atan(Math.Sqrt(tiltX * tiltX + tiltY * tiltY));
            // The X slope is the first Atan2 argument, as in AXET.
            double gearTiltDirection = Math.Atan2(tiltX, tiltY);

            /* Shaper */
            double shaperDiameter = EIUT.YDL;
            double shaperTeeth = EIUT.SYO;
            double shaperTipDiameter = EIUT.HWO;
            double shaperPressureAngle = EIUT.JBO;
            double shaperThickness = OverridableBase<double>.TGUG(EIUT.AEJT.WTXT.ROXT);
            double thicknessCorrection = 0.0;
            double clearanceAngle = EIUT.APJT;
            double rakeAngle = EIUT.XPJT;
            double rakeAngleError = NFET;
            double leadCorrection = 0.0;

            /* Shaper mounting error */
            double faceRunout = YXET;
            double checkDiameter = shaperDiameter;
            // Shaper tilt uses EIUT.YDL as the check diameter, so ZXET does not enter the
            // simulation.
            double shaperTilt = Math.Atan(faceRunout / checkDiameter);
            double faceRunoutAngle = HAET;
            double radialRunout = SXET;
            double radialRunoutAngle = TAET;

            /* Machine mounting error */
            double deviationX = SFET;
            double distanceX = HXET;
            double slopeX = deviationX / distanceX;
            // The Y deviation is negated before it becomes a slope.
            double deviationY = -TXET;
            double distanceY = GXET;
            double slopeY = deviationY / distanceY;
            double machineTilt = Math.Atan(Math.Sqrt(slopeX * slopeX + slopeY * slopeY));
            double machineTiltDirection = 0.0;
            // With both slopes zero, the direction stays at 0.
            if (Math.Abs(slopeX) + Math.Abs(slopeY) != 0.0)
                machineTiltDirection = Math.Atan2(slopeX, slopeY);
            double circleFeed = DAET;
            double stroke = MAET;
            double factor = UAET;
            double feedAngle = JAET;

            // A feed above a quarter of the transverse pitch only prints a warning. The
            // calculation then goes on with that feed.
            if (circleFeed > 0.25 * Math.PI * transverseModule)
            {
                double limit = 0.2 * Math.PI * transverseModule;
                CALLEMEXConsole.WriteLine("Circle feed too big!\nIt must be less than" + limit.ToString());
            }
            // Shaper pitch diameter is the normal module times the shaper tooth count, with no
            // helix term.
            double shaperPitchDiameter = module * shaperTeeth;
            double workingShaperPressureAngle = Math.Atan(Math.Tan(shaperPressureAngle) / (1.0 - Math.Tan(clearanceAngle) * Math.Tan(rakeAngle)));
            double shaperBaseDiameter = shaperPitchDiameter * Math.Cos(workingShaperPressureAngle);
            double shaperAddendum = 0.5 * (shaperTipDiameter - shaperPitchDiameter);
            // Angular half-width of the shaper tooth, to which the flank sign is applied per tooth
            // below: thickness over pitch diameter plus tan α - α of the working shaper angle.
            double shaperStartAngle = (shaperThickness + thicknessCorrection) / shaperPitchDiameter + Math.Tan(workingShaperPressureAngle) - workingShaperPressureAngle;
            // Lead angle of the cutting edge from the working angle and the clearance angle.
            // leadParameter is the shaper base radius over its tangent. A zero clearance angle
            // makes that tangent zero and leadParameter infinite.
            double leadAngle = Math.Atan(Math.Sin(workingShaperPressureAngle) * Math.Tan(clearanceAngle));
            double leadParameter = 0.5 * shaperBaseDiameter / Math.Tan(leadAngle + leadCorrection);
            double workingPressureAngle = WorkingPressureAngle(EIUT, gear);
            // Center distance (d_shaper + d_gear)/2 · cos α / cos α_w. When the working angle
            // equals α, it is simply the mean pitch diameter.
            double centerDistance = 0.5 * (shaperPitchDiameter + pitchDiameter) * Math.Cos(pressureAngle) / Math.Cos(workingPressureAngle);
            double shaperTipRoll = 0.5 * XBP.FM(EIUT.HWO, EIUT.UBO * EIUT.SYO * Math.Cos(EIUT.JBO));
            // Roll length on the gear where the profile bins start, measured back from the contact
            // at the pitch point by the shaper tip's roll term.
            double profileStart = RIV.ZBV * (centerDistance * Math.Sin(workingPressureAngle) - shaperTipRoll);
            double profileStep = QIET;
            // Number of profile bins from profileStart to eapRoll. With RIV.ZBV = 1, eapRoll
            // 0.012, profileStart 0.002 and step 0.0001, the quotient is 100, plus 0.5 rounds to
            // 100, plus 1 gives 101.
            int binCount = (int)(RIV.ZBV * (eapRoll - profileStart) / profileStep + 0.5) + 1;
            double tanWorkingAngle = Math.Tan(workingPressureAngle);
            // A negative contact start only prints the undercut warning. The simulation still
            // runs.
            double contactStart = centerDistance * Math.Sin(workingPressureAngle) - RIV.ZBV * Math.Sqrt(0.25 * tipDiameter * tipDiameter - baseRadius * baseRadius);
            if (contactStart < 0.0)
                CALLEMEXConsole.WriteLine("Shaper is undercut!\n");
            double startRadius = Math.Sqrt(contactStart * contactStart + 0.25 * shaperBaseDiameter * shaperBaseDiameter);
            // Unless EIUT.CPJT is set, the start radius is raised to at least EIUT.FPJT.
            if (!EIUT.CPJT)
                startRadius = Math.Max(startRadius, EIUT.FPJT);
            double minRoll = 0.5 * Math.Sqrt(2.0 * startRadius / shaperBaseDiameter * (2.0 * startRadius / shaperBaseDiameter) - 1.0);
            double shaperLeadAngle = rakeAngle + rakeAngleError;
            double startAngle;
            // Roll parameter at the shaper tip, sqrt((da/db)² - 1). For example, da/db = 1.2 gives
            // about 0.663.
            double maxRoll = Math.Sqrt(shaperTipDiameter / shaperBaseDiameter * shaperTipDiameter / shaperBaseDiameter - 1.0);
            // Stroke counts before and after the pitch point, rounded to the nearest whole stroke.
            // With maxRoll 0.7, tan α_w 0.4, minRoll 0.2 and feedAngle 0.025, firstStroke = -12
            // and lastStroke = 8.
            double firstStroke = -(int)((maxRoll - tanWorkingAngle) / feedAngle + 0.5);
            double lastStroke = (int)((tanWorkingAngle - minRoll) / feedAngle + 0.5);
            // The left flank mirrors the right one's range. In the example, right runs strokes -12
            // to 7 and left runs -8 to 11, because the upper bound is exclusive.
            firstStrokes[1] = firstStroke;
            firstStrokes[2] = -lastStroke;
            lastStrokes[1] = lastStroke;
            lastStrokes[2] = -firstStroke;
            double targetHeight = 0.0;

            // Progress is counted in gear teeth: one increment per tooth per flank.
            TaskProgress task = progress.CreateNewTask("Profile Error Calculation", (long)((int)(Math.Abs(gearTeeth) * 2.0) - 1), true, false, false);
            foreach (CylindricalFlanks flank in new[] { CylindricalFlanks.Left, CylindricalFlanks.Right })
            {
                // Left reads slot 2 of the range and space arrays and carries sign -1. Right reads
                // slot 1 and carries sign +1.
                int flankIndex = flank == CylindricalFlanks.Left ? 2 : 1;
                double flankSign = flank == CylindricalFlanks.Left ? -1 : 1;
                double signedLeadParameter = leadParameter * flankSign;
                tooth = 1;
                while (tooth <= Math.Abs(gearTeeth))
                {
                    CEN profile = new CEN();
                    toothNumber = tooth;
                    // Angle of the shaper tooth that cuts gear tooth n, advancing one shaper pitch
                    // per gear tooth. With 40 shaper teeth, gear tooth 41 gives 2π and wraps back
                    // to the first shaper tooth.
                    toothAngle = 2.0 * Math.PI * (toothNumber - 1.0) / shaperTeeth;
                    startAngle = shaperStartAngle * flankSign + 2.0 * Math.PI * (toothNumber - 1.0) / shaperTeeth;
                    // Angle of this gear tooth's space, reduced to one turn by removing whole
                    // turns. For example, 7.0 becomes 7.0 - 2π, about 0.717. The (int) cast
                    // truncates, so a negative angle stays negative.
                    double toothSpace = spaceAngles[flankIndex] + RIV.ZBV * 2 * Math.PI * (tooth - 1) / gearTeeth;
                    double reducedSpace = toothSpace - (int)(toothSpace / (2.0 * Math.PI)) * 2 * Math.PI;
                    // Deviation bins are reset before each tooth. The roll length slots are not
                    // reset, and keep values from earlier teeth until they are overwritten.
                    for (index = 1; index < binCount; index++)
                        deviations[index] = -RIV.ZBV * 500;
                    // One pass per stroke. The lower bound is included and the upper bound
                    // excluded.
                    for (int strokeIndex = (int)firstStrokes[flankIndex]; strokeIndex < lastStrokes[flankIndex]; strokeIndex++)
                    {
                        // Shaper angle at which this stroke samples. With targetHeight 0 and
                        // factor 0.75, it is (0.375 + strokeIndex) feed steps past the tooth angle
                        // rounded down to a whole number of feed steps.
                        shaperAngle = ((-targetHeight / stroke + 0.5) * factor + strokeIndex) * feedAngle + (int)(toothAngle / feedAngle) * feedAngle;
                        // Roll sweep for one stroke. The involute arc length grows as ½·rb·roll²,
                        // so dividing rollStep by 0.5·db·roll moves each step about an eighth of a
                        // profile bin along the flank. The sweep starts one step below minRoll, so
                        // the first pass lands on minRoll.
                        double rollStep = 0.125 * profileStep;
                        double rollScale = 0.5 * shaperBaseDiameter * minRoll;
                        roll = minRoll - rollStep / rollScale;
                        do
                        {
                            roll += rollStep / rollScale;
                            rollScale = 0.5 * shaperBaseDiameter * roll;
                            // Finds the shaper angle near shaperAngle at which this roll point
                            // reaches targetHeight. It returns that point in gear coordinates,
                            // together with the stroke position.
                            FindContactAtHeight(roll, shaperAngle, out contactShaperAngle, shaperLeadAngle, shaperPitchDiameter, shaperBaseDiameter, shaperAddendum,
                                startAngle, signedLeadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, out strokePosition,
                                out machineTiltDirection, machineTilt, centerDistance, out gearTiltDirection, gearTilt, gearEccentricity, out gearEccentricityAngle,
                                out pointX, out pointY, out pointZ, factor, feedAngle, stroke, gearTeeth, shaperTeeth, targetHeight, flankSign, flank);
                            // Y is multiplied by RIV.ZBV before the radius and polar angle are
                            // taken.
                            pointY *= RIV.ZBV;
                            double radius = RIV.ZBV * Math.Sqrt(pointX * pointX + pointY * pointY);
                            // Points beyond the gear tip diameter are skipped. The sweep then
                            // continues to the next roll, since continue in a do-while goes to its
                            // condition.
                            if (2.0 * radius > tipDiameter)
                            {
                                if (roll >= maxRoll) break;
                                continue;
                            }
                            // Roll length on the gear base circle for the point's radius.
                            double rollLength = Math.Sqrt(radius * radius - baseRadius * baseRadius);
                            // Polar angle in [0, 2π), measured from the +Y axis toward +X. For
                            // example, x = 1 and y = -1 give atan(-1) + π = 3π/4. Points within
                            // 1e-10 of the X axis are set to π/2 or 3π/2.
                            if (Math.Abs(pointY) > 1.0E-10)
                                arcTangent = Math.Atan(pointX / pointY);
                            if (pointX > 0.0 && pointY > 1.0E-10) polarAngle = arcTangent;
                            if (pointX > 0.0 && pointY < -1.0E-10) polarAngle = Math.PI + arcTangent;
                            if (pointX < 0.0 && pointY < -1.0E-10) polarAngle = Math.PI + arcTangent;
                            if (pointX < 0.0 && pointY > 1.0E-10) polarAngle = 2.0 * Math.PI + arcTangent;
                            if (Math.Abs(pointY) < 1.0E-10)
                            {
                                if (pointX > 0.0)
                                    polarAngle = 0.5 * Math.PI;
                                else polarAngle = 1.5 * Math.PI;
                            }
                            // Distance along the base tangent between the simulated point and the
                            // nominal involute of this tooth space. It is baseRadius times the
                            // flank-signed polar angle, plus the roll angle
                            // atan(rollLength/baseRadius), minus the signed space angle, less the
                            // roll length itself.
                            double deviation = baseRadius * (polarAngle * flankSign + Math.Atan(rollLength / baseRadius) - reducedSpace * flankSign) - rollLength;
                            // Points more than 0.00225 from the nominal involute are not binned.
                            if (Math.Abs(deviation) > 0.0022500000000000003)
                            {
                                if (roll >= maxRoll) break;
                            }
                            else
                            {
                                // Bin by roll length from profileStart. With RIV.ZBV = 1,
                                // profileStart 0.01, step 0.0001 and rollLength 0.0105, the
                                // quotient is 5, plus 0.5 truncates to 5, plus 1 gives bin 6.
                                bin = (int)(RIV.ZBV * (rollLength - profileStart) / profileStep + 0.5) + 1;
                                if (bin > binCount || bin < 1)
                                {
                                    if (roll >= maxRoll) break;
                                }
                                else if (RIV.AGY)
                                {
                                    // Under RIV.AGY each bin keeps its smallest deviation. In the
                                    // branch after it, each bin keeps its largest. The roll length
                                    // of the kept point is stored with it.
                                    if (deviation <= deviations[bin])
                                    {
                                        deviations[bin] = deviation;
                                        rollLengths[bin] = rollLength;
                                    }
                                }
                                else if (deviation >= deviations[bin])
                                {
                                    deviations[bin] = deviation;
                                    rollLengths[bin] = rollLength;
                                }
                            }
                        } while (roll < maxRoll);
                    }

                    // Bins 1 through binCount - 2 become the tooth's profile. x is the roll
                    // length, and y is the deviation times RIV.ZBV and the flank sign.
                    for (index = 1; index < binCount - 1; index++)
                        profile.FGO(rollLengths[index], RIV.ZBV * flankSign * deviations[index]);
                    // Key is the tooth number times the flank sign, so each tooth and flank pair
                    // is added once. A repeated key would make Dictionary.Add throw.
                    result.Add((int)(tooth * flankSign), profile);
                    // An abort returns null part-way. PAV then returns null as well.
                    if (task.IsAborting)
                    {
                        task.UpdateStatus("User Cancelled");
                        return null;
                    }
                    task.IncrementProgress(1);
                    tooth += step;
                }
            }
            task.Complete();
            return result;
        }
        
        /// <summary>
        /// Simulates lead and pitch on both flanks. For each stroke, the pitch-radius point is
        /// followed along the stroke, and its deviation is binned by face height to give the lead.
        /// One extra point at mid-stroke and pitch radius gives that stroke's pitch deviation, and
        /// the largest over all strokes is kept per tooth.
        /// </summary>
        private void CalculateLeadAndPitchErrors(TaskProgress progress)
        {
            Dictionary<int, CEN> profiles = new Dictionary<int, CEN>();
            CEN pitch = new CEN();
            double[] deviations = new double[5000];
            double[] heights = new double[5000];
            double[] firstStrokes = new double[3];
            double[] lastStrokes = new double[3];
            // Indexed by gear tooth number starting at 1, so RIV.SYO must be at least the gear
            // tooth count.
            double[] pitchDeviations = new double[RIV.SYO + 1];
            double toothNumber, toothAngle, strokePosition, shaperAngle, pointX, pointY, pointZ, roll;
            double polarAngle = 0.0;
            int index, tooth;

            /* Gear */
            double gearTeeth = RIV.QHTT;
            double module = RIV.UBO;
            double pressureAngle = RIV.JBO;
            double helixAngle = RIV.MBO;
            double cosHelix = Math.Cos(helixAngle);
            double pitchDiameter = module * gearTeeth / cosHelix;
            double pitchRadius = RIV.ZBV * 0.5 * pitchDiameter;
            // Base radius from the transverse pressure angle: half the pitch diameter times
            // cos(atan(tan α / cos β)).
            double baseRadius = 0.5 * pitchDiameter * Math.Cos(Math.Atan(Math.Tan(pressureAngle) / cosHelix));
            double tipDiameter = RIV.HWO;
            double thicknessAllowance = OverridableBase<double>.TGUG(RIV.JSFT.WTXT.ROXT);
            double transverseAllowance = thicknessAllowance / cosHelix;
            double faceWidth = RIV.JRV;
            double transverseModule = module / cosHelix;
            double transversePressureAngle = Math.Atan(Math.Tan(pressureAngle) / cosHelix);
            double spaceAngle = RIV.ZBV * (Math.PI * transverseModule - transverseAllowance) / pitchDiameter;

            /* Gear mounting error */
            double firstRunout = EXET;
            double firstAngle = JXET;
            double secondRunout = QXET;
            double secondAngle = RXET;
            double sectionDistance = KXET;
            double eccentricityX = 0.5 * (firstRunout * Math.Cos(firstAngle) + secondRunout * Math.Cos(secondAngle));
            double eccentricityY = 0.5 * (firstRunout * Math.Sin(firstAngle) + secondRunout * Math.Sin(secondAngle));
            double gearEccentricity = Math.Sqrt(eccentricityX * eccentricityX + eccentricityY * eccentricityY);
            double gearEccentricityAngle = Math.Atan2(eccentricityY, eccentricityX);
            double tiltX = (firstRunout * Math.Cos(firstAngle) - secondRunout * Math.Cos(secondAngle)) / sectionDistance;
            double tiltY = (firstRunout * Math.Sin(firstAngle) - secondRunout * Math.Sin(secondAngle)) / sectionDistance;
            double gearTilt = Math.Atan(Math.Sqrt(tiltX * tiltX + tiltY * tiltY));
            double gearTiltDirection = Math.Atan2(tiltX, tiltY);

            /* Shaper */
            double shaperDiameter = EIUT.YDL;
            double shaperTeeth = EIUT.SYO;
            double shaperTipDiameter = EIUT.HWO;
            double shaperPressureAngle = EIUT.JBO;
            double shaperThickness = OverridableBase<double>.TGUG(EIUT.AEJT.WTXT.ROXT);
            double thicknessCorrection = 0.0;
            double clearanceAngle = EIUT.APJT;
            double rakeAngle = EIUT.XPJT;
            double rakeAngleError = NFET;
            double leadCorrection = 0.0;

            /* Shaper mounting error */
            double faceRunout = YXET;
            double checkDiameter = shaperDiameter;
            double shaperTilt = Math.Atan(faceRunout / checkDiameter);
            double faceRunoutAngle = HAET;
            double radialRunout = SXET;
            double radialRunoutAngle = TAET;

            /* Machine mounting error */
            double deviationX = SFET;
            double distanceX = HXET;
            double slopeX = deviationX / distanceX;
            double deviationY = -TXET;
            double distanceY = GXET;
            double slopeY = deviationY / distanceY;
            double machineTilt = Math.Atan(Math.Sqrt(slopeX * slopeX + slopeY * slopeY));
            double machineTiltDirection = 0.0;
            if (Math.Abs(slopeX) + Math.Abs(slopeY) != 0.0)
                machineTiltDirection = Math.Atan2(slopeX, slopeY);
            double circleFeed = DAET;
            double stroke = MAET;
            double factor = UAET;
            double feedAngle = JAET;

            if (circleFeed > 0.25 * Math.PI * transverseModule)
            {
                double limit = 0.2 * Math.PI * transverseModule;
                CALLEMEXConsole.WriteLine("Circle feed too big!\nIt must be less than" + limit.ToString());
            }
            double shaperPitchDiameter = module * shaperTeeth;
            double workingShaperPressureAngle = Math.Atan(Math.Tan(shaperPressureAngle) / (1.0 - Math.Tan(clearanceAngle) * Math.Tan(rakeAngle)));
            double shaperBaseDiameter = shaperPitchDiameter * Math.Cos(workingShaperPressureAngle);
            double shaperAddendum = 0.5 * (shaperTipDiameter - shaperPitchDiameter);
            double shaperStartAngle = (shaperThickness + thicknessCorrection) / shaperPitchDiameter + Math.Tan(workingShaperPressureAngle) - workingShaperPressureAngle;
            double leadAngle = Math.Atan(Math.Sin(workingShaperPressureAngle) * Math.Tan(clearanceAngle));
            double leadParameter = 0.5 * shaperBaseDiameter / Math.Tan(leadAngle + leadCorrection);
            double workingPressureAngle = WorkingPressureAngle(EIUT, RIV);
            double centerDistance = 0.5 * (shaperPitchDiameter + pitchDiameter) * Math.Cos(pressureAngle) / Math.Cos(workingPressureAngle);
            double leadStep = RIET;
            // Number of lead bins across the face width. With face width 0.03 and step 0.001, the
            // quotient is 30, plus 0.5 truncates to 30, plus 1 gives 31.
            int binCount = (int)(faceWidth / leadStep + 0.5) + 1;
            double tanWorkingAngle = Math.Tan(workingPressureAngle);
            double contactStart = centerDistance * Math.Sin(workingPressureAngle) - RIV.ZBV * Math.Sqrt(0.25 * tipDiameter * tipDiameter - baseRadius * baseRadius);
            if (contactStart < 0.0)
                CALLEMEXConsole.WriteLine("Shaper is undercut!\n");
            double startRadius = Math.Sqrt(contactStart * contactStart + 0.25 * shaperBaseDiameter * shaperBaseDiameter);
            if (!EIUT.CPJT)
                startRadius = Math.Max(startRadius, EIUT.FPJT);
            double minRoll = 0.5 * Math.Sqrt(2.0 * startRadius / shaperBaseDiameter * (2.0 * startRadius / shaperBaseDiameter) - 1.0);
            double shaperLeadAngle = rakeAngle + rakeAngleError;
            double startAngle;
            double maxRoll = Math.Sqrt(shaperTipDiameter / shaperBaseDiameter * shaperTipDiameter / shaperBaseDiameter - 1.0);
            double firstStroke = -(int)((maxRoll - tanWorkingAngle) / feedAngle + 0.5);
            double lastStroke = (int)((tanWorkingAngle - minRoll) / feedAngle + 0.5);
            firstStrokes[1] = firstStroke;
            firstStrokes[2] = -lastStroke;
            lastStrokes[1] = lastStroke;
            lastStrokes[2] = -firstStroke;
            double targetHeight = 0.0;

            TaskProgress task = progress.CreateNewTask("Calculating Lead and Pitch Errors...", (long)((int)(Math.Abs(gearTeeth) * 2.0) - 1), true, false, false);
            foreach (CylindricalFlanks flank in new[] { CylindricalFlanks.Left, CylindricalFlanks.Right })
            {
                int flankIndex = flank == CylindricalFlanks.Left ? 2 : 1;
                int flankSign = flank == CylindricalFlanks.Left ? -1 : 1;
                double signedLeadParameter = leadParameter * flankSign;
                // Reset once per flank to -100, so the first real deviation of each tooth replaces
                // it.
                for (int i = 0; i < pitchDeviations.Length; i++)
                    pitchDeviations[i] = -100.0;
                for (tooth = 1; tooth <= Math.Abs(gearTeeth); tooth++)
                {
                    CEN leadProfile = new CEN();
                    toothNumber = tooth;
                    // While the right flank (flankIndex 1) is simulated, ShaperPitchError is asked
                    // for the Left table. While the left flank is simulated, it is asked for the
                    // Right table.
                    CylindricalFlanks pitchFlank = flankIndex == 1 ? CylindricalFlanks.Left : CylindricalFlanks.Right;
                    // Wraps the tooth index into the shaper tooth range by repeated subtraction.
                    // With 40 shaper teeth, gear tooth 45 gives 44, then 4.
                    int pitchIndex = (int)toothNumber - 1;
                    while (pitchIndex >= EIUT.SYO)
                        pitchIndex -= (int)EIUT.SYO;
                    // The pitch error is a length at the shaper pitch circle, so 2·error/YDL turns
                    // it into an angle. For example, 0.00001 on a YDL of 0.08 adds 0.00025
                    // radians.
                    toothAngle = 2.0 * Math.PI * (toothNumber - 1.0) / shaperTeeth + 2.0 * ShaperPitchError(pitchFlank, pitchIndex) / EIUT.YDL;
                    startAngle = shaperStartAngle * flankSign + toothAngle;
                    // Nominal arc position of this tooth's flank on the pitch circle. A negative
                    // value is moved up by one circumference.
                    double toothPosition = pitchRadius * (flankSign * spaceAngle + RIV.ZBV * 2 * Math.PI * (tooth - 1) / gearTeeth);
                    if (toothPosition < 0.0)
                        toothPosition += 2.0 * Math.PI * pitchRadius;
                    // Bins are reset per tooth to -500, far below any accepted deviation. The
                    // heights array is not reset.
                    for (index = 1; index < binCount; index++)
                        deviations[index] = -500.0;
                    int strokeFrom, strokeTo;
                    // Under RIV.AGY, the full stroke range is used, widened to at least -1 to 1.
                    // Otherwise a fifth of it is used. With firstStrokes -12 and lastStrokes 8,
                    // the ranges are -12 to 8, or -2 to 1, since -2.4 is truncated to -2 and 8/5
                    // to 1. The upper bound here is included.
                    if (RIV.AGY)
                    {
                        strokeFrom = (int)Math.Min(-1.0, firstStrokes[flankIndex]);
                        strokeTo = Math.Max(1, (int)lastStrokes[flankIndex]);
                    }
                    else
                    {
                        strokeFrom = (int)Math.Min(-1.0, firstStrokes[flankIndex] / 5.0);
                        strokeTo = Math.Max(1, (int)lastStrokes[flankIndex] / 5);
                    }
                    for (int strokeIndex = strokeFrom; strokeIndex <= strokeTo; strokeIndex++)
                    {
                        // Shaper angle at the start of this stroke's feed cycle: the stroke's
                        // whole feed steps, plus the tooth angle rounded down to a whole number of
                        // feed steps.
                        double baseShaperAngle = strokeIndex * feedAngle + (int)(toothAngle / feedAngle) * feedAngle;
                        double positionStep = 0.5 * leadStep;
                        // Half the range of sampled stroke positions: half the face width plus an
                        // eighth of the overrun beyond it. Face width 0.03 and stroke 0.04 give
                        // 0.015 + 0.00125 = 0.01625.
                        double halfRange = 0.5 * faceWidth + 0.125 * (stroke - faceWidth);
                        strokePosition = -halfRange;
                        double deviation = 0.0;
                        do
                        {
                            // The position is stepped before use, so the first sample is at
                            // -halfRange plus half a lead bin.
                            strokePosition += positionStep;
                            // The shaper turns linearly along the stroke. It starts at
                            // baseShaperAngle when strokePosition is -stroke/2 and reaches
                            // factor·feedAngle past it at +stroke/2. FindContactAtHeight inverts
                            // this same mapping.
                            shaperAngle = baseShaperAngle + (strokePosition / stroke + 0.5) * factor * feedAngle;
                            // With the shaper angle and stroke position fixed, solves the roll so
                            // the transformed point lies on the pitch radius, starting from tan of
                            // the transverse pressure angle.
                            FindPointAtRadius(out roll, shaperAngle, shaperLeadAngle, shaperPitchDiameter, shaperBaseDiameter, shaperAddendum, startAngle,
                                signedLeadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, out machineTiltDirection,
                                machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, out gearEccentricityAngle, out pointX,
                                out pointY, out pointZ, gearTeeth, shaperTeeth, targetHeight, flankSign, pitchRadius, transversePressureAngle, flank);
                            pointY *= RIV.ZBV;
                            // Points beyond half the face width on either side are not binned.
                            if (Math.Abs(pointZ) > 0.5 * faceWidth)
                            {
                                if (strokePosition >= halfRange) break;
                            }
                            else
                            {
                                double arcTangent = 0.0;
                                if (Math.Abs(pointY) > 1.0E-10)
                                    arcTangent = Math.Atan(pointX / pointY);
                                if (pointX > 0.0 && pointY > 1.0E-10) polarAngle = arcTangent;
                                if (pointX > 0.0 && pointY < -1.0E-10) polarAngle = Math.PI + arcTangent;
                                if (pointX < 0.0 && pointY < -1.0E-10) polarAngle = Math.PI + arcTangent;
                                if (pointX < 0.0 && pointY > 1.0E-10) polarAngle = 2.0 * Math.PI + arcTangent;
                                if (Math.Abs(pointY) < 1.0E-10 && pointX > 0.0)
                                    polarAngle = 0.5 * Math.PI;
                                if (Math.Abs(pointY) < 1.0E-10 && pointX < 0.0)
                                    polarAngle = 1.5 * Math.PI;
                                // Arc length from the nominal flank position at the pitch circle,
                                // signed by flank and multiplied by cos β.
                                deviation = flankSign * (pitchRadius * polarAngle - toothPosition) * cosHelix;
                                // Bin by face height from the lower face edge. With face width
                                // 0.03, step 0.001 and pointZ 0, the quotient is 15, plus 0.5
                                // truncates to 15, plus 1 gives 16.
                                int bin = (int)((pointZ + 0.5 * faceWidth) / leadStep + 0.5) + 1;
                                if (bin > binCount || bin < 1)
                                {
                                    if (strokePosition >= halfRange) break;
                                }
                                else if (deviation >= deviations[bin])
                                {
                                    // The largest deviation in each bin is kept, together with its
                                    // height.
                                    deviations[bin] = deviation;
                                    heights[bin] = pointZ;
                                }
                            }
                        } while (strokePosition < halfRange);

                        // Mid-stroke shaper angle. Through FindContactAtHeight's mapping,
                        // 0.5·factor·feedAngle past the cycle start is stroke position 0.
                        shaperAngle = baseShaperAngle + 0.5 * factor * feedAngle;
                        // Solves for both the height targetHeight and the radius pitchRadius,
                        // giving the one point that represents this stroke's pitch.
                        FindContactAtRadius(roll, shaperAngle, shaperLeadAngle, shaperPitchDiameter, shaperBaseDiameter, shaperAddendum, startAngle,
                            signedLeadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, machineTiltDirection,
                            machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, gearEccentricityAngle, out pointX,
                            out pointY, pointZ, factor, feedAngle, stroke, gearTeeth,
                            shaperTeeth, targetHeight, flankSign, pitchRadius, transversePressureAngle, flank);
                        pointY = RIV.ZBV * pointY;
                        double pitchArcTangent = 0.0;
                        if (Math.Abs(pointY) > 1.0E-10)
                            pitchArcTangent = Math.Atan(pointX / pointY);
                        if (pointX > 0.0 && pointY > 1.0E-10) polarAngle = pitchArcTangent;
                        if (pointX > 0.0 && pointY < -1.0E-10) polarAngle = Math.PI + pitchArcTangent;
                        if (pointX < 0.0 && pointY < -1.0E-10) polarAngle = Math.PI + pitchArcTangent;
                        if (pointX < 0.0 && pointY > 1.0E-10) polarAngle = 2.0 * Math.PI + pitchArcTangent;
                        if (Math.Abs(pointY) < 1.0E-10 && pointX > 0.0)
                            polarAngle = 0.5 * Math.PI;
                        if (Math.Abs(pointY) < 1.0E-10 && pointX < 0.0)
                            polarAngle = 1.5 * Math.PI;
                        // Pitch deviation as an arc on the pitch circle, without the cos β factor
                        // used for lead. The largest value over all strokes is kept per tooth.
                        deviation = flankSign * (pitchRadius * polarAngle - toothPosition);
                        if (deviation >= pitchDeviations[tooth]) 
                            pitchDeviations[tooth] = deviation;
                    }
                    // Bins 1 through binCount - 2 become the tooth's lead curve: height against
                    // the flank-signed deviation.
                    for (index = 1; index < binCount - 1; index++)
                        leadProfile.FGO(heights[index], flankSign * deviations[index]);
                    profiles.Add(flankSign * tooth, leadProfile);
                    // An abort returns before leadProfiles and pitchCurve are assigned, so they
                    // keep whatever they held before.
                    if (task.IsAborting)
                    {
                        task.UpdateStatus("User Cancelled");
                        return;
                    }
                    task.IncrementProgress(1);
                }
                // After each flank, adds one pitch point per tooth at x = flank sign times the
                // tooth number. The loop bound is RIV.ZBV times the tooth count.
                for (int i = 1; i <= RIV.ZBV * gearTeeth; i++)
                    pitch.FGO((double)(flankSign * i), pitchDeviations[i]);
            }
            task.Complete();
            // The results become visible only here, after both flanks have finished.
            leadProfiles = profiles;
            pitchCurve = pitch;
        }

        /// <summary>
        /// Runs the lead and pitch simulation at most once while errorsCalculated stays true. NAV
        /// and GetPitchCurve call it before reading leadProfiles or pitchCurve.
        /// </summary>
        private void EnsureErrorsCalculated(TaskProgress P)
        {
            if (errorsCalculated) return;
            CalculateLeadAndPitchErrors(P);
            errorsCalculated = true;
            // If the run was aborted, the flag goes back to false so that the next call runs the
            // simulation again.
            if (P.IsAborting)
                errorsCalculated = false;
        }

        public override void OAV()
        {
            base.OAV();
            // Clears the flag after the base call, so the next NAV or VAV repeats the lead and
            // pitch simulation.
            errorsCalculated = false;
        }

        /// <summary>
        /// Finds the shaper angle, starting near startShaperAngle, at which the given roll point
        /// reaches z = targetHeight. It steps until the error changes sign, then narrows that
        /// bracket by false position. The feed cycle is kept fixed throughout, so the stroke
        /// position moves linearly with the angle.
        /// </summary>
        private void FindContactAtHeight(
            double roll, double startShaperAngle, out double shaperAngle, double leadAngle, double pitchDiameter, double baseDiameter, double addendum,
            double startAngle, double leadParameter, double faceRunoutAngle, double shaperTilt, double radialRunout, double radialRunoutAngle, out double strokePosition,
            out double machineTiltDirection, double machineTilt, double centerDistance, out double gearTiltDirection, double gearTilt, double gearEccentricity, out double gearEccentricityAngle,
            out double x, out double y, out double z, double factor, double feedAngle, double stroke,
            double gearTeeth, double shaperTeeth, double targetHeight, double flankSign, CylindricalFlanks flank)
        {
            machineTiltDirection = 0;
            gearEccentricityAngle = 0;
            gearTiltDirection = 0;
            // Initial search step of one feed angle per unit of stroke length.
            double step = feedAngle / stroke;
            shaperAngle = startShaperAngle;
            // The gear turns by the tooth ratio. With 40 shaper teeth and 80 gear teeth, a shaper
            // angle of 0.2 gives a gear angle of 0.1.
            double gearAngle = shaperTeeth * shaperAngle / gearTeeth;
            // Index of the feed cycle, rounded down for non-integer negative quotients. For
            // example, -2.5 truncates to -2 and is lowered to -3, and -0.4 gives 0, which the
            // shaperAngle < 0 test lowers to -1.
            int feedIndex = (int)(shaperAngle / feedAngle);
            if (feedIndex < 0 || (feedIndex == 0 && shaperAngle < 0))
                feedIndex--;
            double phase = shaperAngle - feedIndex * feedAngle;
            // Inverse of the callers' angle-to-position mapping. A phase of 0.375 feed steps with
            // factor 0.75 gives 0.5 - 0.5, so stroke position 0.
            strokePosition = stroke * (phase / (factor * feedAngle) - 0.5);
            TransformProfilePoint(roll, shaperAngle, gearAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, machineTiltDirection, machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, gearEccentricityAngle, out x, out y, out z, flankSign, flank);
            double error = z - targetHeight;
            if (Math.Abs(error) < 0.0000001)
                return;
            double next = error;
            // Bracketing: the step is kept while the error shrinks on the same side. If the error
            // grows, the step is reversed and enlarged by 1.2. The loop stops once the sign
            // changes.
            do
            {
                shaperAngle += step;
                gearAngle = shaperTeeth * shaperAngle / gearTeeth;
                phase = shaperAngle - feedIndex * feedAngle;
                strokePosition = stroke * (phase / (factor * feedAngle) - 0.5);
                TransformProfilePoint(roll, shaperAngle, gearAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, machineTiltDirection, machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, gearEccentricityAngle, out x, out y, out z, flankSign, flank);
                next = z - targetHeight;
                if (Math.Abs(next) < 0.0000001)
                    continue;
                if (next * error > 0.0 && Math.Abs(next) <= Math.Abs(error))
                    error = next;
                else
                if (next * error > 0.0 && Math.Abs(next) > Math.Abs(error))
                    step = -1.2 * step;
            } while (next * error > 0.0);
            // error keeps the sign of the lower side for the rest of the search. A product
            // next·error below zero therefore means the new point replaces the upper end, and one
            // above zero means it replaces the lower end.
            double upper = shaperAngle;
            double lower = shaperAngle - step;
            double lowerError = error;
            double upperError = next;
            do
            {
                // False-position estimate: the zero of the straight line through (lower,
                // lowerError) and (upper, upperError).
                shaperAngle = upper - upperError * (upper - lower) / (upperError - lowerError);
                gearAngle = shaperTeeth * shaperAngle / gearTeeth;
                phase = shaperAngle - feedIndex * feedAngle;
                strokePosition = stroke * (phase / (factor * feedAngle) - 0.5);
                TransformProfilePoint(roll, shaperAngle, gearAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, machineTiltDirection, machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, gearEccentricityAngle, out x, out y, out z, flankSign, flank);
                next = z - targetHeight;
                // Stops when z is within 1e-7 of the target, or when the bracket is narrower than
                // 1e-10 radians.
                if (Math.Abs(next) < 0.0000001 || Math.Abs(upper - lower) < 1.0E-10)
                    return;
                if (next * error < 0)
                {
                    upper = shaperAngle;
                    upperError = next;
                }
                if (next * error == 0)
                    return;
                if (next * error > 0)
                {
                    lower = shaperAngle;
                    lowerError = next;
                }
                // NaN cannot be compared meaningfully, so this case throws
                // InvalidOperationException instead of looping.
                if (double.IsNaN(next) || double.IsNaN(error)) throw new InvalidOperationException("Profile problem.");
            } while (next * error != 0.0);
        }

        /// <summary>
        /// Solves for the roll at which the contact point, placed at targetHeight by
        /// FindContactAtHeight on every evaluation, lies at targetRadius from the gear axis. It
        /// starts at tan(rollAngle) and uses the same bracketing and false-position scheme as
        /// FindContactAtHeight.
        /// </summary>
        private void FindContactAtRadius(
            double roll, double startShaperAngle, double leadAngle, double pitchDiameter, double baseDiameter, double addendum, double startAngle,
            double leadParameter, double faceRunoutAngle, double shaperTilt, double radialRunout, double radialRunoutAngle, double strokePosition, double machineTiltDirection,
            double machineTilt, double centerDistance, double gearTiltDirection, double gearTilt, double gearEccentricity, double gearEccentricityAngle, out double x,
            out double y, double z, double factor, double feedAngle, double stroke, double gearTeeth,
            double shaperTeeth, double targetHeight, double flankSign, double targetRadius, double rollAngle, CylindricalFlanks flank)
        {
            roll = Math.Tan(rollAngle);
            double contactShaperAngle = 0.0;
            FindContactAtHeight(roll, startShaperAngle, out contactShaperAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, out strokePosition, out machineTiltDirection, machineTilt, centerDistance, out gearTiltDirection, gearTilt, gearEccentricity, out gearEccentricityAngle, out x, out y, out z, factor, feedAngle, stroke, gearTeeth, shaperTeeth, targetHeight, flankSign, flank);
            double error = System.Math.Sqrt(x * x + y * y) - targetRadius;
            if (System.Math.Abs(error) < 0.0000001)
                return;
            double next = error;
            // Estimated diameter ratio, squared: the shaper diameter at the current roll,
            // db·sqrt(1 + roll²), offset by twice the radius error, divided by db.
            double ratioSquared =
                (baseDiameter * System.Math.Sqrt(1.0 + roll * roll) + 2.0 * error) / baseDiameter * ((baseDiameter * System.Math.Sqrt(1.0 + roll * roll) + 2.0 * error) / baseDiameter);
            // A ratio below 1 has no real roll parameter, so this case throws instead of taking
            // the square root of a negative number.
            if (ratioSquared < 1.0)
                throw new System.InvalidOperationException("Unable to calculate profile from pitch.");
            // First step is 1.25 times the estimated roll minus the current roll. With db 0.1,
            // roll 0.5 and error 0.001, the ratio is 1.138, sqrt(1.295 - 1) = 0.543, times 1.25
            // gives 0.679, and the step is 0.179.
            double step = 1.25 * System.Math.Sqrt(ratioSquared - 1.0) - roll;
            do
            {
                roll += step;
                FindContactAtHeight(roll, startShaperAngle, out contactShaperAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, out strokePosition, out machineTiltDirection, machineTilt, centerDistance, out gearTiltDirection, gearTilt, gearEccentricity, out gearEccentricityAngle, out x, out y, out z, factor, feedAngle, stroke, gearTeeth, shaperTeeth, targetHeight, flankSign, flank);
                next = System.Math.Sqrt(x * x + y * y) - targetRadius;
                if (System.Math.Abs(next) < 0.0000001)
                    return;
                if (next * error > 0.0 && System.Math.Abs(next) <= System.Math.Abs(error))
                    error = next;
                if (next * error > 0.0 && System.Math.Abs(next) > System.Math.Abs(error))
                    step = -1.2 * step;
            } while (next * error > 0.0);
            double upper = roll;
            double lower = roll - step;
            double lowerError = error;
            double upperError = next;
            double lastX;
            do
            {
                roll = upper - upperError * (upper - lower) / (upperError - lowerError);
                FindContactAtHeight(roll, startShaperAngle, out contactShaperAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, out strokePosition, out machineTiltDirection, machineTilt, centerDistance, out gearTiltDirection, gearTilt, gearEccentricity, out gearEccentricityAngle, out x, out y, out z, factor, feedAngle, stroke, gearTeeth, shaperTeeth, targetHeight, flankSign, flank);
                next = System.Math.Sqrt(x * x + y * y) - targetRadius;
                lastX = x;
                // The bracket tolerance is scaled by db, so it compares a length, 1e-8, rather
                // than a bare roll value.
                if (System.Math.Abs(next) < 0.0000001 || System.Math.Abs(upper - lower) * baseDiameter < 1.0E-8)
                    return;
                if (next * error < 0.0)
                {
                    upper = roll;
                    upperError = next;
                }
                if (next * error == 0.0)
                    return;
                if (next * error > 0.0)
                {
                    lower = roll;
                    lowerError = next;
                }
            } while (next * error != 0.0);
            x = lastX;
        }

        /// <summary>
        /// Like FindContactAtRadius, but the shaper angle and stroke position are held fixed. The
        /// roll is solved directly through TransformProfilePoint, without matching a height, and z
        /// is whatever results at the solved roll.
        /// </summary>
        private void FindPointAtRadius(
            out double roll, double shaperAngle, double leadAngle, double pitchDiameter, double baseDiameter, double addendum, double startAngle,
            double leadParameter, double faceRunoutAngle, double shaperTilt, double radialRunout, double radialRunoutAngle, double strokePosition, out double machineTiltDirection,
            double machineTilt, double centerDistance, double gearTiltDirection, double gearTilt, double gearEccentricity, out double gearEccentricityAngle, out double x,
            out double y, out double z, double gearTeeth, double shaperTeeth, double targetHeight, double flankSign, double targetRadius,
            double rollAngle, CylindricalFlanks flank)
        {
            machineTiltDirection = 0.0;
            gearEccentricityAngle = 0.0;
            // Gear angle fixed by the tooth ratio for the given shaper angle, as in
            // FindContactAtHeight.
            double gearAngle = shaperTeeth * shaperAngle / gearTeeth;
            roll = Math.Tan(rollAngle);
            TransformProfilePoint(roll, shaperAngle, gearAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, machineTiltDirection, machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, gearEccentricityAngle, out x, out y, out z, flankSign, flank);
            double error = System.Math.Sqrt(x * x + y * y) - targetRadius;
            if (System.Math.Abs(error) < 0.0000001)
                return;
            double next = error;
            // Same first-step estimate as in FindContactAtRadius.
            double step = 1.25 * System.Math.Sqrt(
                (baseDiameter * System.Math.Sqrt(1.0 + roll * roll) + 2.0 * error) / baseDiameter * ((baseDiameter * System.Math.Sqrt(1.0 + roll * roll) + 2.0 * error) / baseDiameter) - 1.0) - roll;
            do
            {
                roll += step;
                TransformProfilePoint(roll, shaperAngle, gearAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, machineTiltDirection, machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, gearEccentricityAngle, out x, out y, out z, flankSign, flank);
                next = System.Math.Sqrt(x * x + y * y) - targetRadius;
                if (System.Math.Abs(next) < 0.0000001)
                    return;
                if (next * error > 0.0 && System.Math.Abs(next) <= System.Math.Abs(error))
                    error = next;
                if (next * error > 0.0 && System.Math.Abs(next) > System.Math.Abs(error))
                    step = -1.2 * step;
            } while (next * error > 0.0);
            double upper = roll;
            double lower = roll - step;
            double lowerError = error;
            double upperError = next;
            // The false-position loop also ends when next becomes NaN, leaving the last values in
            // roll, x, y and z.
            do
            {
                roll = upper - upperError * (upper - lower) / (upperError - lowerError);
                TransformProfilePoint(roll, shaperAngle, gearAngle, leadAngle, pitchDiameter, baseDiameter, addendum, startAngle, leadParameter, faceRunoutAngle, shaperTilt, radialRunout, radialRunoutAngle, strokePosition, machineTiltDirection, machineTilt, centerDistance, gearTiltDirection, gearTilt, gearEccentricity, gearEccentricityAngle, out x, out y, out z, flankSign, flank);
                next = System.Math.Sqrt(x * x + y * y) - targetRadius;
                if (System.Math.Abs(next) < 0.0000001 || System.Math.Abs(upper - lower) * baseDiameter < 1.0E-8)
                    return;
                if (next * error < 0.0)
                {
                    upper = roll;
                    upperError = next;
                }
                else
                if (next * error > 0.0)
                {
                    lower = roll;
                    lowerError = next;
                }
            } while (next * error != 0.0 && !double.IsNaN(next));
        }

        /// <summary>
        /// Maps one point of the shaper flank, given by its roll, into gear coordinates. The steps
        /// are: shaper involute and twist, shaper face tilt and radial runout, shaper rotation and
        /// stroke, machine tilt, the move to the gear center with gear rotation and eccentricity,
        /// and finally gear tilt.
        /// </summary>
        private void TransformProfilePoint(
            double roll, double shaperAngle, double gearAngle, double leadAngle, double pitchDiameter, double baseDiameter, double addendum,
            double startAngle, double leadParameter, double faceRunoutAngle, double shaperTilt, double radialRunout, double radialRunoutAngle, double strokePosition,
            double machineTiltDirection, double machineTilt, double centerDistance, double gearTiltDirection, double gearTilt, double gearEccentricity, double gearEccentricityAngle,
            out double x, out double y, out double z, double flankSign, CylindricalFlanks flank)
        {
            /* Involute point of the shaper tooth */
            double baseRadius = 0.5 * EIUT.YDL * Math.Cos(WXET(flank));
            // Involute of the shaper flank, with the base radius taken from WXET for this flank.
            // The flank sign sets the side on which the roll unwinds from startAngle.
            double involuteX = baseRadius * (Math.Sin(startAngle - flankSign * roll) + flankSign * roll * Math.Cos(startAngle - flankSign * roll));
            double involuteY = baseRadius * (Math.Cos(startAngle - flankSign * roll) - flankSign * roll * Math.Sin(startAngle - flankSign * roll));
            // Twist about the shaper axis, proportional to how far the point's diameter lies from
            // the pitch diameter. It is zero where 2·rb·sqrt(1 + roll²) equals the pitch diameter.
            double twist = 0.5 * (pitchDiameter - 2.0 * baseRadius * Math.Sqrt(1.0 + roll * roll)) * Math.Tan(leadAngle) / leadParameter;
            double sinTwist = Math.Sin(twist);
            double cosTwist = Math.Cos(twist);
            double profileX = involuteX * cosTwist - involuteY * sinTwist;
            double profileY = involuteX * sinTwist + involuteY * cosTwist;
            // Axial position: the addendum offset of the cutting face plus the lead advance that
            // goes with the twist.
            double profileZ = -addendum * Math.Tan(leadAngle) - leadParameter * twist;

            /* Shaper face runout and radial runout */
            double sinFace = Math.Sin(faceRunoutAngle);
            double cosFace = Math.Cos(faceRunoutAngle);
            double sinTilt = Math.Sin(shaperTilt);
            double cosTilt = Math.Cos(shaperTilt);
            // Rotate into the face-runout direction, tilt in Y and Z, then rotate back. With zero
            // tilt, the rotation and its inverse cancel, and only the radial runout offset
            // remains.
            double alignedX = profileX * cosFace - profileY * sinFace;
            double alignedY = profileX * sinFace + profileY * cosFace;
            double tiltedY = alignedY * cosTilt - profileZ * sinTilt;
            // Radial runout shifts the point by a fixed vector of length radialRunout, pointing at
            // radialRunoutAngle measured from +Y toward +X.
            double shaperX = alignedX * cosFace + tiltedY * sinFace + radialRunout * Math.Sin(radialRunoutAngle);
            double shaperY = -alignedX * sinFace + tiltedY * cosFace + radialRunout * Math.Cos(radialRunoutAngle);
            double shaperZ = alignedY * sinTilt + profileZ * cosTilt;

            /* Shaper rotation and stroke */
            double sinShaper = Math.Sin(shaperAngle);
            double cosShaper = Math.Cos(shaperAngle);
            // Shaper rotation about its axis. The stroke then moves the point along that axis.
            double spindleX = shaperX * cosShaper - shaperY * sinShaper;
            double spindleY = shaperX * sinShaper + shaperY * cosShaper;
            double spindleZ = shaperZ + strokePosition;

            /* Machine tilt */
            double sinDirection = Math.Sin(machineTiltDirection);
            double cosDirection = Math.Cos(machineTiltDirection);
            double sinMachine = Math.Sin(machineTilt);
            double cosMachine = Math.Cos(machineTilt);
            // Machine tilt follows the same pattern: rotate into the tilt direction, tilt in Y and
            // Z, rotate back.
            double directedX = spindleX * cosDirection - spindleY * sinDirection;
            double directedY = spindleX * sinDirection + spindleY * cosDirection;
            double leanedY = directedY * cosMachine - spindleZ * sinMachine;
            double machineX = directedX * cosDirection + leanedY * sinDirection;
            double machineY = -directedX * sinDirection + leanedY * cosDirection;
            double machineZ = directedY * sinMachine + spindleZ * cosMachine;

            /* Gear rotation and eccentricity */
            double gearFrameX = machineX;
            // Moves into gear coordinates. The gear center lies centerDistance along Y, and the Z
            // axis points the other way.
            double gearFrameY = centerDistance - machineY;
            double gearFrameZ = -machineZ;
            double sinGear = Math.Sin(gearAngle);
            double cosGear = Math.Cos(gearAngle);
            // Rotates by the gear angle in the opposite sense to the shaper rotation, then
            // subtracts the eccentricity vector.
            double rotatedX = gearFrameX * cosGear + gearFrameY * sinGear - gearEccentricity * Math.Cos(gearEccentricityAngle);
            double rotatedY = -gearFrameX * sinGear + gearFrameY * cosGear - gearEccentricity * Math.Sin(gearEccentricityAngle);
            double rotatedZ = gearFrameZ;

            /* Gear tilt */
            double sinGearDirection = Math.Sin(gearTiltDirection);
            double cosGearDirection = Math.Cos(gearTiltDirection);
            double sinGearTilt = Math.Sin(gearTilt);
            double cosGearTilt = Math.Cos(gearTilt);
            // Gear tilt follows the same rotate, tilt and rotate-back pattern, giving the final
            // point.
            double orientedX = rotatedX * cosGearDirection - rotatedY * sinGearDirection;
            double orientedY = rotatedX * sinGearDirection + rotatedY * cosGearDirection;
            double inclinedY = orientedY * cosGearTilt - rotatedZ * sinGearTilt;
            x = orientedX * cosGearDirection + inclinedY * sinGearDirection;
            y = -orientedX * sinGearDirection + inclinedY * cosGearDirection;
            z = orientedY * sinGearTilt + rotatedZ * cosGearTilt;
        }

        /// <summary>
        /// The profile check for shaper tooth index i reads key -(i+1) under Left, and key i+1
        /// under Right. The keys follow the signs set in CalculateProfileErrors. If the left check
        /// fails, YIET is cleared and null is returned.
        /// </summary>
        protected override ZKD[] PAV(TaskProgress P)
        {
            // The profile simulation runs again on every call, and none of its results are stored
            // on the instance.
            Dictionary<int, CEN> profiles = CalculateProfileErrors(RIV, P);
            if (profiles == null)
                return null;
            // All checks from both flanks go into a single ZKD.
            ZKD[] result = new ZKD[1];
            result[0] = new ZKD(this, 0.0);
            for (int i = 0; i < SAET.Length; i++)
            {
                // Keys run from ±1 to ± the gear tooth count. An SAET value outside 0 to teeth - 1
                // makes the Dictionary indexer throw KeyNotFoundException.
                CEN profile = profiles[-(SAET[i] + 1)];
                BKD check = new BKD(this, System.Linq.Enumerable.ToArray(profile),
                    0.0, SAET[i], true, CylindricalFlanks.Left);
                if (check.WT == null)
                {
                    YIET = false;
                    return null;
                }
                result[0].UT(check);
            }
            for (int i = 0; i < SAET.Length; i++)
            {
                CEN profile;
                profile = profiles[SAET[i] + 1];
                BKD check = new BKD(this, System.Linq.Enumerable.ToArray(profile), 0, SAET[i], true, CylindricalFlanks.Right);
                result[0].UT(check);
            }
            return result;
        }

        public override WKD NAV(CylindricalFlanks P, int TT, TaskProgress GT)
        {
            // Runs the lead and pitch simulation if needed. An abort during it, or one already
            // pending, returns null.
            EnsureErrorsCalculated(GT);
            if (GT.IsAborting)
                return null;
            int side = P == CylindricalFlanks.Right ? 1 : -1;
            // Same key scheme as PAV: tooth index TT is read under ±(TT + 1).
            CEN profile = leadProfiles[side * (TT + 1)];
            WKD result = new WKD(this, System.Linq.Enumerable.ToArray(profile), RIV.ZNJT,
                TT, true, P);
            return result;
        }

        private CEN GetPitchCurve(TaskProgress P)
        {
            EnsureErrorsCalculated(P);
            return pitchCurve;
        }

        public override double[] VAV(CylindricalFlanks P, TaskProgress TT)
        {
            // The subtask, sized ZAET*2, is passed on, so a first-time lead and pitch run reports
            // its progress under it.
            TaskProgress task = TT.CreateNewTask("Calculating Pitch Errors...", (long)(ZAET * 2), true, false, false);
            CEN pitch = GetPitchCurve(task);
            double[] result = new double[RIV.SYO];
            // Reads the pitch values by position: 0 up to count-1 for left, the flank simulated
            // first, and count up to 2*count-1 for right.
            int offset = P == CylindricalFlanks.Left ? 0 : RIV.SYO;
            for (int i = 0; i < result.Length; i++)
            {
                // KPUG reads pitchCurve by position, not by its x values.
                result[i] = pitch.KPUG(offset + i);
            }
            task.Complete();
            return result;
        }
        #endregion

        /// <summary>
        /// Reports the pitch error inputs that ShaperPitchError ignores in the current mode: the
        /// per-tooth tables in sine mode, and the cumulative amplitudes otherwise.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var baseProp in base.invalidReportableProperties)
                    yield return baseProp;
                if (VFET)
                {
                    yield return () => LFET;
                    yield return () => WFET;
                }
                else
                {
                    yield return () => YFET;
                    yield return () => BFET;
                }
            }
        }

        public override YQE LAV
        {
            get
            {
                YQE report = base.LAV;
                // Only when NBO.P holds are four extra tables appended after a spacer and a
                // heading. They list the machine errors, gear mounting errors, shaper mounting
                // errors and machine setup, each filled by QEV.HG calls with a property selector
                // and this instance.
                if (NBO.P)
                {
                    report.FGO(new VerticalSpace(50));
                    report.FGO(new JRE("The following reports are only display during debug time"));
                    PRE machineErrors = new PRE();
                    QEV.HG<HCD>(machineErrors, x => x.SFET, new[] { this });
                    QEV.HG<HCD>(machineErrors, x => x.HXET, new[] { this });
                    QEV.HG<HCD>(machineErrors, x => x.TXET, new[] { this });
                    QEV.HG<HCD>(machineErrors, x => x.GXET, new[] { this });
                    report.FGO(machineErrors);
                    PRE gearMountingErrors = new PRE();
                    QEV.HG<HCD>(gearMountingErrors, x => x.EXET, new[] { this });
                    QEV.HG<HCD>(gearMountingErrors, x => x.JXET, new[] { this });
                    QEV.HG<HCD>(gearMountingErrors, x => x.QXET, new[] { this });
                    QEV.HG<HCD>(gearMountingErrors, x => x.RXET, new[] { this });
                    QEV.HG<HCD>(gearMountingErrors, x => x.KXET, new[] { this });
                    report.FGO(gearMountingErrors);
                    PRE shaperMountingErrors = new PRE();
                    QEV.HG<HCD>(shaperMountingErrors, x => x.YXET, new[] { this });
                    QEV.HG<HCD>(shaperMountingErrors, x => x.BXET, new[] { this });
                    QEV.HG<HCD>(shaperMountingErrors, x => x.ZXET, new[] { this });
                    QEV.HG<HCD>(shaperMountingErrors, x => x.HAET, new[] { this });
                    QEV.HG<HCD>(shaperMountingErrors, x => x.TAET, new[] { this });
                    report.FGO(shaperMountingErrors);
                    PRE machineSetup = new PRE();
                    QEV.HG<HCD>(machineSetup, x => x.DAET, new[] { this });
                    QEV.HG<HCD>(machineSetup, x => x.UAET, new[] { this });
                    QEV.HG<HCD>(machineSetup, x => x.MAET, new[] { this });
                    report.FGO(machineSetup);
                }
                return report;
            }
        }

        #region "Utility"
        /// <summary>
        /// Working pressure angle of a shaper and gear pair. It is found from the sum of their
        /// thickness-derived offsets, by way of XBP.NU and its counterpart XBP.LU.
        /// </summary>
        private static double WorkingPressureAngle(YYD shaper, DZU gear)
        {
            // Shaper offset: thickness over module minus π/2, divided by twice the tangent of the
            // shaper's DVGT.
            double offset = (OverridableBase<double>.TGUG(shaper.AEJT.WTXT.ROXT) / shaper.UBO - 
                0.5 * Math.PI) / (2.0 * System.Math.Tan(shaper.DVGT));
            // Combines the shaper offset with the gear's thickness term times cos MBO, scales by
            // 2·tan(DVGT) over the tooth sum, and adds XBP.NU of the gear's DVGT.
            double involute = 2.0 * (offset + OverridableBase<double>.TGUG(gear.JSFT.WNJT.ROXT) * System.Math.Cos(gear.MBO))
                * System.Math.Tan(gear.DVGT) / ToothSum(shaper, gear) + XBP.NU(gear.DVGT);
            double angle = XBP.LU(involute);
            return angle;
        }

        private static double CenterDistance(YYD shaper, DZU gear)
        {
            // PSGT times the tooth sum, times cos DVGT, halved, and divided by the cosine of the
            // working angle. With PSGT 0.002, a tooth sum of 120, DVGT 20° and a working angle
            // also 20°, this gives 0.12.
            double distance = gear.PSGT * ToothSum(shaper, gear);
            distance *= System.Math.Cos(gear.DVGT);
            distance = distance * 0.5 / System.Math.Cos(WorkingPressureAngle(shaper, gear));
            return distance;
        }

        /// <summary>
        /// Shaper tooth count plus gear tooth count, for example 40 + 80 = 120. It is used by both
        /// helpers above.
        /// </summary>
        private static double ToothSum(YYD shaper, DZU gear)
        { return shaper.SYO + gear.QHTT; }
        #endregion
    }
}
