/*
 * Computes and checks the finishing machine settings for one pinion flank, and builds the boundary
 * lines and point grids that describe that flank. The basic settings are worked out lazily: FOMT
 * runs the abstract EXV once under a lock, then derives the CC angle. Each setting property reads
 * its value from the shared HQD settings object. Boundary arrays, grids and the machine set-up are
 * stored in CMG under string keys. OAV empties CMG and resets the calculation, validation and
 * meshing-radius flags whenever a reference distance, a cutter value or the basic settings change.
 * Validation runs as a short chain whose results gate the ease-off values and the settings report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using OpenTK.Graphics.OpenGL;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Defines a Pinion finish machine tool.
    /// </summary>
    [Description( "Pinion Finish Machine Settings" )]
    public abstract class KDD : UJG, CRE
    {
        #region Translatable Strings

        /// <summary>
        /// ValidateBoundaries reports these messages. Those sent through PXL.ET end that step
        /// early; those sent through PXL.JT are recorded and the checks go on.
        /// </summary>
        private static readonly TranslatableString0Parameters FilletFlankBoundaryError = "Fillet Flank Boundary Line cannot be calculated.";
        private static readonly TranslatableString0Parameters TipLineError = "Tip Line cannot be calculated.";
        private static readonly TranslatableString0Parameters UndercutBoundaryWarning = "Undercut Boundary cannot be calculated.";
        private static readonly TranslatableString0Parameters PreferredMeshingBoundaryError = "Preferred Meshing Boundary cannot be calculated.";
        private static readonly TranslatableString0Parameters LowestMeshingBoundaryError = "Lowest Meshing Boundary cannot be calculated.";
        private static readonly TranslatableString0Parameters FlankError = "Failed to calculate Pinion Flank.";
        private static readonly TranslatableString0Parameters FilletError = "Failed to calculate Pinion Fillet.";
        private static readonly TranslatableString0Parameters UndercutWarning = "Pinion is undercut.";

        /// <summary>
        /// Raised by ValidateToprem when the cutter's toprem angle is zero but its toprem length is
        /// not; {0} receives "Concave" or "Convex".
        /// </summary>
        [ParameterDescription("flank name")]
        private static readonly TranslatableString1Parameter TopremAngleWarning
            = "Toprem Angle ({0}) of Pinion Finish Cutter should not be zero if the Toprem Length is non-zero. ";

        /// <summary>
        /// Raised when the cutter's toprem length is below IOMT; the second argument is IOMT
        /// formatted through SCV.SD.
        /// </summary>
        [ParameterDescription("toprem length", "min length")]
        private static readonly TranslatableString2Parameters TopremLengthTooShortWarning =
            "Toprem Length ({0}) of Pinion Finish Cutter needs to be {1} in order to achieve the specified Root Relief. ";

        /// <summary>
        /// Raised through PXL.QT when the toprem length is more than 5% above IOMT; a fix is
        /// attached only when the cutter's JMCT is TopremEntryType.Values.
        /// </summary>
        [ParameterDescription("toprem length", "required length")]
        private static readonly TranslatableString2Parameters TopremLengthTooLongWarning =
            "Toprem Length ({0}) of Pinion Finish Cutter is greater than the minimum required value ({1}) to achieve the specified Root Relief. ";

        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="machine">The Pinion Finish Machine.</param>
        /// <param name="loadConditions">The Load Conditions.</param>
        protected KDD(TMD machine, WED loadConditions)
        {
            OPMT = loadConditions;
            // parentMachine must be set before the next line, because CMUT (through RAMT and VPMT)
            // and BPMT are both reached through NPMT.
            parentMachine = machine;
            // The starting radial distance is the blank's LJL plus the machine's LT; going through
            // the setter also calls ZFY, which clears the cache.
            YPMT = CMUT.LJL + BPMT.LT;
            // Assigning through the SPMT setter subscribes OnBasicSettingsChanged to the new
            // object's ET event, so later edits to the settings invalidate this object.
            SPMT = new HQD();
        }

        /// <summary>
        /// Calculates the basic machine settings.
        /// </summary>
        public abstract void EXV();

        #region Private Fields

        /// <summary>
        /// FOMT locks on this object, so only one thread at a time can run CalculateSettings and
        /// flip settingsCalculated.
        /// </summary>
        private readonly XYO calculationLock = new XYO();

        /// <summary>
        /// The load conditions.
        /// </summary>
        private WED conditions;

        /// <summary>
        /// The offset distance from the along face reference point on the pinion to the reference points.
        /// </summary>
        private double referenceOffset;

        /// <summary>
        /// The radial distance from the axis of the pinion to the reference points.
        /// </summary>
        private double referenceRadialDistance;

        /// <summary>
        /// Set to true once the basic settings have been calculated.
        /// </summary>
        private bool settingsCalculated;

        /// <summary>
        /// The Blank Angle of the Pinion Cutter.
        /// </summary>
        protected double AAD;

        /// <summary>
        /// The Edge Radius of the Blade of the Pinion Cutter.
        /// </summary>
        private double bladeEdgeRadius;

        /// <summary>
        /// The CC angle.
        /// </summary>
        private double ccAngle;

        /// <summary>
        /// True if the minimum radius of the preferred machined meshing boundary has been calculated.
        /// </summary>
        private bool minimumMeshingRadiusCalculated;

        /// <summary>
        /// The minimum radius of the preferred machined meshing boundary.
        /// </summary>
        private double minimumMeshingRadius;

        /// <summary>
        /// True if the Pinion is not undercut.
        /// </summary>
        protected bool WAD;

        /// <summary>
        /// Set true as soon as Validate starts and reset by OAV; while it is true, OAMT does not
        /// run validation again.
        /// </summary>
        private bool validated;

        /// <summary>
        /// Replaced by a new HAL each time OAMT runs validation, so messages from an earlier run
        /// are not carried over.
        /// </summary>
        private HAL validationResults;

        /// <summary>
        /// True if the pinion flanks have been successfully calculated.
        /// </summary>
        private bool flanksCalculated;

        /// <summary>
        /// True if the Pinion Fillet model has been successfully calculated.
        /// </summary>
        private bool filletCalculated;

        /// <summary>
        /// Maintains the state of locking.
        /// </summary>
        private bool locked;

        /// <summary>
        /// The parent Pinion finish machine.
        /// </summary>
        private readonly TMD parentMachine;

        /// <summary>
        /// The basic machine settings.
        /// </summary>
        private HQD basicSettings;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the parent Pinion Finish Machine.
        /// </summary>
        public TMD NPMT
        {
            get { return parentMachine; }
        }

        /// <summary>
        /// The values below are reached through chains of parent objects, so each read reflects the
        /// parent's current state rather than a stored copy.
        /// </summary>
        public ODD RAMT => NPMT.RAMT;

        public YDD MIMT => NPMT.MIMT;

        /// <summary>
        /// Gets or sets the load conditions for which the Gear Set is being assessed.
        /// </summary>
        public WED OPMT
        {
            get { return conditions; }
            set { conditions = value; }
        }

        public BMD VPMT => RAMT.UAMT.VPMT;

        /// <summary>
        /// Gets the PinionBlank.
        /// </summary>
        public WIU CMUT => VPMT.BT;

        public LNU QTGT => CMUT.QTGT;

        public RNU GAGT => CMUT.GAGT;

        public RNU DAGT => CMUT.DAGT;

        public BNU EIGT => CMUT.EIGT;

        public BNU QIGT => CMUT.QIGT;
        /// <summary>
        /// Gets the Ring flank active.
        /// </summary>
        public ActiveConicalFlank ZRGT => NPMT.ZRGT;

        /// <summary>
        /// The pinion cutter whose per-flank values are read, and written, by the cutter properties
        /// below.
        /// </summary>
        public AJD MQL => RAMT.ELMT;

        public bool LPMT
        {
            get => locked;
            set
            {
                // Locking only stores the flag; unlocking also calls the parent machine's LTV.
                locked = value;
                if (!locked)
                {
                    NPMT.LTV();
                }
            }
        }

        #region Pinion Machine Specification
        /// <summary>
        /// Gets or sets (units: m) the along face offset distance of the pinion reference point to the tool root apex.
        /// </summary>
        public double WPMT
        {
            get { return referenceOffset; }
            set
            {
                // Any assignment, even of the same value, goes through ZFY, clearing cached
                // boundaries and grids and forcing the settings to be recalculated.
                referenceOffset = value;
                ZFY();
            }
        }

        /// <summary>
        /// Gets or sets (units: m) the radial distance of the pinion reference point to the axis.
        /// </summary>
        public double YPMT
        {
            get => referenceRadialDistance;
            set
            {
                // As with WPMT, every assignment invalidates the cached results.
                referenceRadialDistance = value;
                ZFY();
            }
        }

        public LJD BPMT => NPMT.BPMT;

        public TQD ZPMT
        {
            get
            {
                // Cached in CMG, so a fresh TQD is built from the current GAGT, settings and
                // cutter after each OAV.
                const string key = "BasicMachineSetUp";

                TQD setUp;
                if (!CMG.FT(key, out setUp))
                {
                    // Passing SPMT goes through its getter, so building the set-up first triggers
                    // the settings calculation if it is stale.
                    setUp = new TQD(GAGT, SPMT, MQL);
                    CMG[key] = setUp;
                }

                return setUp;
            }
        }

        /// <summary>
        /// Gets or sets the basic Pinion Machine Settings.
        /// </summary>
        public HQD SPMT
        {
            get
            {
                // Reading the settings object forces a pending calculation first, so callers never
                // see values left over from before an invalidation.
                FOMT();
                return basicSettings;
            }
            set
            {
                // The handler is detached from the outgoing object first, so that object's later
                // edits no longer invalidate this machine.
                if (basicSettings != null)
                    basicSettings.ET -= OnBasicSettingsChanged;
                basicSettings = value;
                if (basicSettings != null)
                    basicSettings.ET += OnBasicSettingsChanged;
            }
        }

        private void OnBasicSettingsChanged(object sender, EventArgs e)
        {
            // Any change to the basic settings clears every cached result here, then tells the
            // parent machine through LSMT.
            OAV();
            NPMT.LSMT();
        }

        /// <summary>
        /// Vertical cradle setting (metres).
        /// </summary>
        public double TNMT
        {
            get
            {
                FOMT();
                return SPMT.QG;
            }
            // The write goes through the SPMT getter, so stale settings are recalculated before
            // this value overwrites one of them; the other setting setters below behave the same
            // way.
            set { SPMT.QG = value; }
        }

        /// <summary>
        /// Horizontal cradle setting (metres).
        /// </summary>
        public double GNMT
        {
            get
            {
                FOMT();
                return SPMT.RG;
            }
            set { SPMT.RG = value; }
        }

        public double DNMT
        {
            get
            {
                FOMT();
                return SPMT.JG;
            }
            set { SPMT.JG = value; }
        }

        /// <summary>
        /// Writes the cutter radius for the coast side when ZRGT is Coast, otherwise for the other
        /// side. Unlike VQL's setter, it neither calls OAV nor notifies the parent machine.
        /// </summary>
        public void UNMT(double radius) => MQL.FDET(ZRGT == ActiveConicalFlank.Coast, radius);

        /// <summary>
        /// Ratio of roll.
        /// </summary>
        public double MNMT
        {
            get
            {
                FOMT();
                return SPMT.ST;
            }
            set { SPMT.ST = value; }
        }

        /// <summary>
        /// Radial ratio of roll setting (metres).
        /// </summary>
        public double ENMT
        {
            get
            {
                FOMT();
                return SPMT.HG;
            }
            set { SPMT.HG = value; }
        }

        /// <summary>
        /// Swivel Angle (radians), negated for right hand.
        /// </summary>
        public double JNMT => GAGT.YSRT == Hand.Right ? -QNMT : QNMT;

        public double QNMT
        {
            get {
                FOMT();
                return SPMT.EG;
            }
            set { SPMT.EG = value; }
        }

        public double RNMT
        {
            get
            {
                FOMT();
                return SPMT.BT;
            }
            set { SPMT.BT = value; }
        }

        /// <summary>
        /// Gets or sets the tilt setting, theta.
        /// </summary>
        public double KNMT
        {
            get
            {
                FOMT();
                return SPMT.YT;
            }
            set { SPMT.YT = value; }
        }

        public double CNMT
        {
            get
            {
                FOMT();
                return SPMT.PT;
            }
            set { SPMT.PT = value; }
        }

        public double FNMT
        {
            get
            {
                FOMT();
                return SPMT.UG;
            }
            set { SPMT.UG = value; }
        }

        public double XNMT
        {
            get
            {
                FOMT();
                return SPMT.ZT;
            }
            set { SPMT.ZT = value; }
        }
        #endregion
        #region Cutter Specification

        [SFL("Cutter Radius", MeasurementType.Length)]
        [VKL(-1, 1, DeltaStep = 0.001, Scale = 100)]
        public double VQL
        {
            get
            {
                FOMT();
                return MQL.XDET(ZRGT);
            }
            set
            {
                // The write happens only when the value actually differs, so assigning the same
                // radius does not clear the cache or notify the parent.
                if (MQL.XDET(ZRGT) != value)
                {
                    MQL.FDET((ZRGT == ActiveConicalFlank.Coast), value);
                    OAV();
                    NPMT.LSMT();
                }
            }
        }

        /// <summary>
        /// (radians).
        /// </summary>
        [SFL("Pinion Cutter Blade Angle", MeasurementType.Angle)]
        [VKL(-Math.PI, Math.PI,DeltaStep = 0.10472, Scale = 1)]
        public double ANMT
        {
            // Unlike VQL's getter, this reads the cutter directly without forcing the settings
            // calculation.
            get => MQL.GBMT(ZRGT);
            set
            {
                // Same guarded pattern as VQL: a changed angle is written for the active side, the
                // cache is cleared and the parent machine is told.
                if (MQL.GBMT(ZRGT) != value)
                {
                    MQL.HMCT((ZRGT == ActiveConicalFlank.Coast), value);
                    OAV();
                    NPMT.LSMT();
                }
            }
        }

        /// <summary>
        /// (m).
        /// </summary>
        [SFL("Blade Edge Radius", MeasurementType.Length)]
        public double INMT => MQL.SUCT(ZRGT);
        #endregion

        #region Cutter Toprem

        [SFL("Toprem Letter", MeasurementType.Unitless)]
        public TopremLetter PNMT => MQL.IMCT(ZRGT);

        /// <summary>
        /// (radians).
        /// </summary>
        [SFL("Toprem Angle", MeasurementType.Angle)]
        public double NNMT => MQL.PMCT(ZRGT);

        [SFL("Toprem Length", MeasurementType.Length)]
        public double ONMT => MQL.FMCT(ZRGT);

        /// <summary>
        /// VNMT and LNMT are the sine and cosine of the blade angle; LNMT divides the tooth depth
        /// in BVMT.
        /// </summary>
        public double VNMT => Math.Sin(ANMT);

        public double LNMT => Math.Cos(ANMT);

        public double WNMT
        {
            get
            {
                FOMT();
                return Math.Sin(XNMT);
            }
        }

        public double YNMT
        {
            get
            {
                FOMT();
                return Math.Cos(XNMT);
            }
        }
        #endregion

        public double BNMT
        {
            get {
                FOMT();
                // Returns AAD, a field that the subclass's EXV is expected to fill during the
                // forced calculation.
                return AAD;
            }
            set { AAD = value; }
        }

        public double ZNMT
        {
            get
            {
                FOMT();
                return bladeEdgeRadius;
            }
            set { bladeEdgeRadius = value; }
        }

        public double SNMT
        {
            get
            {
                // limit = JRV / (VQL · cos KEL). For example, JRV 0.05, VQL 0.1 and KEL 0 give
                // 0.5. A zero cutter radius gives an infinite or NaN result under double
                // arithmetic. ZVMT uses this value as a symmetric range.
                double limit = 1 * GAGT.JRV / (VQL * Math.Cos(GAGT.KEL));
                return limit;
            }
        }

        [SFL("CC Angle", MeasurementType.Angle)]
        public double HOMT
        {
            get
            {
                FOMT();
                return ccAngle;
            }
            set { ccAngle = value; }
        }

        #endregion

        #region Pinion TCA results

        [SFL("Ease Off at Toe Root", "&delta;<sub>tr</sub>", MeasurementType.Rise)]
        public double TOMT
        {
            get
            {
                FOMT();
                // NaN unless the flank grid passed validation; reading FVMT runs validation if
                // needed. PZO is the first fillet–flank boundary point, and the other three
                // ease-off values use the first or last point of the tip line or of that boundary.
                return FVMT ? ((OED)PZO).GK(false) : double.NaN;
            }
        }

        [SFL("Ease Off at Toe Tip", "&delta;<sub>tt</sub>", MeasurementType.Rise)]
        public double GOMT
        {
            get
            {
                FOMT();
                return FVMT ? ((OED)OZO).GK(false) : double.NaN;
            }
        }

        [SFL("Ease Off at Heel Root", "&delta;<sub>hr</sub>", MeasurementType.Rise)]
        public double DOMT
        {
            get
            {
                FOMT();
                return FVMT ? ((OED)NZO).GK(false) : double.NaN;
            }
        }

        [SFL("Ease Off at Heel Tip", "&delta;<sub>ht</sub>", MeasurementType.Rise)]
        public double UOMT
        {
            get
            {
                FOMT();
                return FVMT ? ((OED)VZO).GK(false) : double.NaN;
            }
        }
        #endregion


        /// <summary>
        /// +1 for the first ActiveConicalFlank value (the one ValidateToprem calls Concave) and -1
        /// otherwise; WVMT uses it to sign the ease-off.
        /// </summary>
        public double MOMT => ZRGT == 0 ? 1 : -1;

        /// <summary>
        /// Radial Setting for Blade Mid-Point (m).
        /// </summary>
        public double EOMT => OPMT.UM.QOA - NPMT.BPMT.YT;

        #region Cutter Calculations

        /// <summary>
        /// Calculates the cutter point radius to the top of the cutting blade (radius of concave / <see cref="ZRGT"/> == <see cref="ActiveConicalFlank.Coast"/> side) (m). [Normally, the mean point]
        /// </summary>
        protected double JOMT => GAGT.UJL;

        /// <summary>
        /// Calculates the cutter point radius to the top of the cutting blade (radius of convex / <see cref="ZRGT"/> == <see cref="ActiveConicalFlank.Drive"/> side) (m). [Normally, the mean point]
        /// </summary>
        protected double QOMT => GAGT.DJL;

        private double CutterTipPointRadius
        {
            get
            {
                double radius;
                // With zero DQL the tip radius is simply JOMT. Otherwise BQCT · sin of GQL (when
                // QTGT.WFCT) or of ARL is added: JOMT 0.1, BQCT 0.002 and a 30° angle give 0.101.
                if (GAGT.DQL == 0)
                    radius = JOMT;
                else
                {
                    if (QTGT.WFCT)
                        radius = JOMT + GAGT.BQCT * Math.Sin(GAGT.GQL);
                    else
                        radius = JOMT + GAGT.BQCT * Math.Sin(GAGT.ARL);
                }

                return radius;
            }
        }

        /// <summary>
        /// Calculates the virtual concave hypoid gear axial location of the bottom most face cutting point on the concave side.
        /// </summary>
        public double KOMT
        {
            get
            {
                // (NRL + JOMT) scaled by the parent's DHET; for example, NRL 0.02, JOMT 0.1 and
                // DHET -1 give -0.12. COMT uses QOMT in the same way.
                double location = (GAGT.NRL + JOMT) * NPMT.DHET;
                return location;
            }
        }

        /// <summary>
        /// Calculates the virtual convex hypoid gear axial location of the bottom most face cutting point on the convex side.
        /// </summary>
        public double COMT => (GAGT.NRL + QOMT) * NPMT.DHET;
        #endregion

        #region Calculations

        /// <summary>
        /// Calculates the basic setting parameters only if it has not been calculated already since the last time a parameter was changed.
        /// </summary>
        public void FOMT()
        {
            // Monitor locks are re-entrant, so the nested FOMT calls that EXV and the SPMT getter
            // make on the same thread pass the lock and find settingsCalculated already true.
            lock (calculationLock)
                if (!settingsCalculated)
                    CalculateSettings();
        }

        private void CalculateCcAngle()
        {
            // Reset first, so the CC angle stays zero when there are no load conditions.
            HOMT = 0;
            if (OPMT != null)
            {
                // A pinion point is built at the load-condition point's position, at radial
                // setting EOMT. The CC angle is the pinion point's JZP.TG angle minus that of its
                // UR point: 0.30 and 0.25 rad give 0.05.
                OED point = new OED(this, JZP.BT(OPMT.UM), EOMT);
                double referenceAngle = JZP.TG(point.UR.UM);
                double pinionAngle = JZP.TG(point.UM);
                HOMT = pinionAngle - referenceAngle;
            }
        }

        /// <summary>
        /// Calculates the basic machine setting parameters, and then sets some solver fields
        /// with calculated values.
        /// </summary>
        private void CalculateSettings()
        {
            // Set before EXV runs, because EXV reads settings through getters that call FOMT
            // again. Without this, those nested calls would start the calculation over and over.
            settingsCalculated = true;
            // VT is held true only for the duration of EXV and is cleared before the CC angle is
            // derived.
            SPMT.VT = true;
            EXV();
            SPMT.VT = false;
            // Runs last, so the pinion point it builds comes from the finished settings.
            CalculateCcAngle();
        }
        #endregion

        public double IOMT
        {
            get
            {
                // Computed on first read and kept until OAV clears minimumMeshingRadiusCalculated.
                if (!minimumMeshingRadiusCalculated)
                    CalculateMinimumMeshingRadius();
                return minimumMeshingRadius;
            }
        }

        #region Boundary Points and Grids

        /// <summary>
        /// Default point counts from the parent's CAMT: ZIMT is used for points along the face,
        /// BIMT for flank grid rows and SIMT for fillet grid rows.
        /// </summary>
        public int ZIMT => NPMT.CAMT.ZIMT;

        public int BIMT => NPMT.CAMT.BIMT;

        public int SIMT => NPMT.CAMT.SIMT;

        public OED[] POMT()
        {
            // Cached under a fixed key with ZIMT points, so repeated corner reads (VZO, OZO) reuse
            // one array until OAV.
            const string key = "TipLine";
            OED[] points;
            if (!CMG.FT(key, out points))
                CMG[key] = points = NOMT(ZIMT);
            return points;
        }

        public OED[] NOMT(int count)
        {
            // Cast<OED> throws InvalidCastException if VWTT returns any element that is not an
            // OED.
            KNM[] points = VWTT(true, count, new TDD());
            return points.Cast<OED>().ToArray();
        }

        /// <summary>
        /// count must be at least 2, since the ends are fixed at the Inner and Outer sections. With
        /// count 5 and end QOA values 0.02 and 0.06, the step is 0.01 and the interior points sit
        /// at 0.03, 0.04 and 0.05.
        /// </summary>
        public OED[] OOMT(int count)
        {
            FOMT();
            OED[] points = new OED[count];
            VED outer = new VED(this, Sections.Outer);
            VED inner = new VED(this, Sections.Inner);
            points[0] = inner;
            points[count - 1] = outer;

            double position;
            double step = (outer.UM.QOA - inner.UM.QOA) / (count - 1);
            for (int i = 1; i < count - 1; i++)
            {
                position = inner.UM.QOA + i * step;
                points[i] = new VED(this, position);
            }

            return points;
        }

        public OED[] OOMT()
        {
            const string key = "UndercutBoundaryPoints";
            OED[] points;
            if (!CMG.FT(key, out points))
                CMG[key] = points = OOMT(ZIMT);
            return points;
        }

        /// <summary>
        /// Same even spacing as OOMT, but the points are XED built from the blank and cutter, and
        /// each one is pushed off by offset. count must be at least 2.
        /// </summary>
        public XED[] VOMT(double offset, int count)
        {
            XED[] points = new XED[count];
            XED inner = new XED(NPMT.UAMT.VPMT, RAMT.ELMT, ZRGT, Sections.Inner, offset);
            XED outer = new XED(NPMT.UAMT.VPMT, RAMT.ELMT, ZRGT, Sections.Outer, offset);
            points[0] = inner;
            points[count - 1] = outer;

            double position;
            double step = (outer.UM.QOA - inner.UM.QOA) / (count - 1);
            for (int i = 1; i < count - 1; i++)
            {
                position = inner.UM.QOA + i * step;
                points[i] = new XED(NPMT.UAMT.VPMT, RAMT.ELMT, ZRGT, position, offset);
            }

            return points;
        }
        /// <summary>
        /// Gets the preferred Pinion meshing boundary.
        /// </summary>
        public XED[] LOMT()
        {
            const string key = "PreferredPinionMeshingBoundary";
            XED[] points;
            if (!CMG.FT(key, out points))
                CMG[key] = points = LOMT(ZIMT);
            return points;
        }
        /// <summary>
        /// Gets the preferred Pinion meshing boundary.
        /// </summary>
        public XED[] LOMT(int count)
        {
            // offset = -HG / sin ARL: HG 0.001 with ARL 30° gives -0.002. The lowest boundary in
            // YOMT uses offset 0 instead.
            double offset = -BPMT.HG / Math.Sin(DAGT.ARL);
            return VOMT(offset, count);
        }

        public OED[] WOMT()
        {
            const string key = "PreferredMachinedPinionMeshingBoundary";
            OED[] points;
            if (!CMG.FT(key, out points))
                CMG[key] = points = WOMT(ZIMT);
            return points;
        }

        /// <summary>
        /// Pairs each meshing point's position with the undercut boundary's RR at the same index.
        /// This relies on both arrays having count points spaced the same way along the face.
        /// </summary>
        public OED[] WOMT(int count)
        {
            OED[] points = new OED[count];
            XED[] meshingPoints = LOMT(count);
            OED[] undercutPoints = OOMT(count);
            for (int i = 0; i < count; i++)
            {
                // The OED is placed at the meshing point's JZP.BT value and QOA, but takes its RR
                // from the undercut point.
                points[i] = new OED(this, JZP.BT(meshingPoints[i].UM), meshingPoints[i].UM.QOA, undercutPoints[i].RR);
            }

            return points;
        }
        /// <summary>
        /// Gets the lowest Pinion meshing boundary.
        /// </summary>
        public XED[] YOMT(int count)
        {
            return VOMT(0, count);
        }
        /// <summary>
        /// Gets the lowest Pinion meshing boundary.
        /// </summary>
        public XED[] YOMT()
        {
            const string key = "LowestMeshingBoundaryPoints";
            XED[] points;
            if (!CMG.FT(key, out points))
                CMG[key] = points = YOMT(ZIMT);
            return points;
        }

        public OED[] BOMT()
        {
            const string key = "LowestMachinedMeshingBoundaryPoints";
            OED[] points;
            if (!CMG.FT(key, out points))
                CMG[key] = points = BOMT(ZIMT);
            return points;
        }

        /// <summary>
        /// Built exactly like WOMT(count), but from the lowest meshing boundary (zero offset).
        /// </summary>
        public OED[] BOMT(int count)
        {
            OED[] points = new OED[count];
            XED[] meshingPoints = YOMT(count);
            OED[] undercutPoints = OOMT(count);
            for (int i = 0; i < count; i++)
            {
                points[i] = new OED(this, JZP.BT(meshingPoints[i].UM), meshingPoints[i].UM.QOA, undercutPoints[i].RR);
            }

            return points;
        }

        public bool ZOMT
        {
            get
            {
                // BOMT() and OOMT() return their cached arrays after the first call, so calling
                // them on each pass reads the same arrays. The result is true as soon as a lowest
                // machined point has a smaller RR than the undercut point at the same index.
                for (int i = 0; i < BOMT().Length; i++)
                {
                    if (BOMT()[i].RR < OOMT()[i].RR)
                        return true;
                }

                return false;
            }
        }
        
        private void CalculateMinimumMeshingRadius()
        {
            // The flag is set first, so a failed calculation is not retried until OAV clears it.
            minimumMeshingRadiusCalculated = true;
            OED[] points = WOMT();
            // Starts at positive infinity, so an empty boundary leaves IOMT infinite.
            minimumMeshingRadius = double.PositiveInfinity;
            for (int i = 0; i < points.Length; i++)
            {
                QZP point = points[i].UM;
                if (JZP.CD(point))
                {
                    // A single point flagged by JZP.CD makes the whole result NaN, which in turn
                    // makes the IOMT > 0 test in ValidateToprem fail.
                    minimumMeshingRadius = double.NaN;
                    return;
                }

                if (points[i].RR < minimumMeshingRadius)
                    minimumMeshingRadius = Math.Min(points[i].RR, minimumMeshingRadius);
            }
        }
        #endregion
        /// <summary>
        /// Calculates the boundary of the pinion flank that generates the ring.
        /// </summary>
        public YED[] HVMT(int count)
        {
            FOMT();
            YED[] points = new YED[count];
            // The YQ values at the tip line's first and last points bound the parameter range.
            // With count 3 and YQ from 0.1 to 0.3, the parameters are 0.1, 0.2 and 0.3.
            OED[] tipLine = NOMT(count);
            double start = tipLine[0].YQ;
            double end = tipLine[count - 1].YQ;
            double step = (end - start) / (count - 1);

            // OHV.GT.MT calls the body for each index from 0 to count-1; each call writes only its
            // own slot of points.
            OHV.GT.MT(0, count, i =>
            {
                double parameter = start + i * step;
                points[i] = new YED(this, parameter);
            });

            return points;
        }

        public OED[] TVMT(int count)
        {
            FOMT();
            OED[] points = new OED[count];
            UZP start = GAGT.PKCT;
            UZP end = GAGT.NKCT;
            // Evenly interpolates between GAGT.PKCT and NKCT; the OED is given y before x,
            // matching the constructor's argument order.
            double stepX = (end.QOA - start.QOA) / (count - 1);
            double stepY = (end.ROA - start.ROA) / (count - 1);
            for (int i = 0; i < count; i++)
            {
                double x = start.QOA + i * stepX;
                double y = start.ROA + i * stepY;
                points[i] = new OED(this, y, x);
            }

            return points;
        }

        #region Points

        public override KNM[] GSO(int count)
        {
            FOMT();
            OED[] points = new OED[count];
            // Same pattern as OOMT, but the end and interior points are PED, which form the
            // fillet–flank boundary.
            PED outer = new PED(this, Sections.Outer);
            PED inner = new PED(this, Sections.Inner);
            points[0] = inner;
            points[count - 1] = outer;

            double position;
            double step = (outer.UM.QOA - inner.UM.QOA) / (count - 1);
            for (int i = 1; i < count - 1; i++)
            {
                position = inner.UM.QOA + i * step;
                points[i] = new PED(this, position);
            }

            return points;
        }

        public OED[] GVMT
        {
            get
            {
                const string key = "FilletFlankBoundary";
                OED[] points;
                if (!CMG.FT(key, out points))
                {
                    // Cached with ZIMT points; PZO and NZO read its first and last entries.
                    OED[] boundary = GSO(ZIMT).Cast<OED>().ToArray();
                    CMG[key] = points = boundary;
                }

                return points;
            }
        }
        #endregion
        #region Boundary Points and Grids
        private OED[,] BuildFlankGrid(QED[] tipLine, QED[] lowerBoundary, int rows, bool option)
        {
            FOMT();
            int columns = lowerBoundary.Length;
            // The array cast succeeds because NOMT's ToArray produces an OED[]. The tip line and
            // the lower boundary must both have one entry per column.
            OED[] tipPoints = (OED[])tipLine;
            OED[] undercutPoints = OOMT(columns);
            OED[,] grid = new OED[rows, columns];
            for (int i = 0; i < columns; i++)
            {
                // The tip row must be filled before the parallel pass, which reads each column's
                // tip point as one end of the line.
                grid[(grid.GetLength(0) - 1), i] = tipPoints[i];
            }

            for (int i = 0; i < columns; i++)
            {
                // Row 0 holds the lower boundary and is never overwritten.
                grid[0, i] = (OED)lowerBoundary[i];
            }

            OHV.GT.MT(0, columns, i =>
            {
                double xi, yi, xo, yo;
                xi = JZP.BT(grid[0, i].UM);
                yi = grid[0, i].UM.QOA;
                xo = JZP.BT(grid[(grid.GetLength(0) - 1), i].UM);
                yo = grid[(grid.GetLength(0) - 1), i].UM.QOA;
                EBM line = new EBM(new UZP(xo, yo), new UZP(xi, yi));
                // The loop also replaces the last row. Each column's interior point is rebuilt
                // with that column's undercut RR.
                for (int j = 1; j < rows; j++)
                {
                    // The fraction (rows-1-j)/(rows-1) falls as j rises: with rows 5 it takes
                    // 0.75, 0.5, 0.25 and 0.
                    UZP boundaryPoint = line.AE((double)(rows - 1 - j)/(double)(rows - 1));
                    double x = boundaryPoint.QOA;
                    double y = boundaryPoint.ROA;
                    grid[j, i] = new OED(this, x, y, undercutPoints[i].RR);
                }
            });
            return grid;
        }

        public OED[,] UVMT(OED[] boundary, int rows)
        {
            int count = boundary.Length;
            // The tip line is generated with as many points as the given boundary, so the grid
            // columns line up.
            var tipLine = NOMT(count);
            return BuildFlankGrid(tipLine, boundary, rows, true);
        }

        public OED[,] MVMT()
        {
            const string key = "PinionFlankGridToFilletFlankBoundary";
            OED[,] grid;
            // The flank grid from the fillet–flank boundary up to the tip, with BIMT rows;
            // ValidateFlanks scans it.
            if (!CMG.FT(key, out grid))
                CMG[key] = grid = UVMT(GVMT, BIMT);
            return grid;
        }

        public OED[,] EVMT(TDD options) => LWTT(BIMT, ZIMT, options).AD(point => (OED) point);

        public OED[,] JVMT
        {
            get
            {
                const string key = "PinionFlankGridToFilletFlankBoundaryForNurb";
                OED[,] grid;
                if (!CMG.FT(key, out grid))
                    CMG[key] = grid = UVMT(GSO(NPMT.CAMT.VIMT).Cast<OED>().ToArray(), NPMT.CAMT.OIMT);
                return grid;
            }
        }

        public OED[,] QVMT
        {
            get
            {
                const string key = "PinionPotentialContactFlankGrid";
                OED[,] grid;
                if (!CMG.FT(key, out grid))
                    CMG[key] = grid = UVMT(BOMT(), BIMT);
                return grid;
            }
        }

        public override KNM VZO => POMT()[POMT().Length - 1];

        public override KNM OZO => POMT()[0];

        public override KNM PZO => GVMT[0];

        public override KNM NZO => GVMT[GVMT.GetLength(0) - 1];

        /// <summary>
        /// Calculates the boundaries on the pinion machine gridded points should strictly lie in.
        /// </summary>
        public OBM FAMT
        {
            get
            {
                const string key = "PinionUVRangeQuadrilateral";
                OBM range;
                if (!CMG.FT(key, out range))
                {
                    // The four corners from OKCT are mapped through UCCT and taken in the order 0,
                    // 3, 2, 1. Corner 0 stays first while the direction of travel round the
                    // quadrilateral is reversed.
                    List<UZP> corners = GAGT.OKCT(new TDD());
                    List<UZP> pinionCorners = new List<UZP>
                    {
                        GAGT.UCCT(corners[0]),
                        GAGT.UCCT(corners[3]),
                        GAGT.UCCT(corners[2]),
                        GAGT.UCCT(corners[1])
                    };

                    CMG[key] = range = new OBM(pinionCorners);
                }

                return range;
            }
        }

        public QED[,] RVMT
        {
            get
            {
                const string key = "PinionFilletGrid";
                QED[,] grid;
                if (!CMG.FT(key, out grid))
                {
                    FOMT();
                    // SIMT rows by ZIMT columns. Each row holds one fillet parameter, spread
                    // evenly from 0 to the cutter's BECT value: SIMT 3 with range 0.4 gives 0, 0.2
                    // and 0.4.
                    QED[,] filletGrid = new QED[SIMT, ZIMT];
                    QED[] inner = new NED[SIMT];
                    QED[] outer = new NED[SIMT];
                    double range = MQL.BECT(ZRGT == ActiveConicalFlank.Coast);
                    // The first pass builds only the Inner and Outer end columns, and the second
                    // pass reads them. Both passes must run in this order.
                    OHV.GT.MT(0, SIMT, i =>
                    {
                        double parameter = i * range / (SIMT - 1);
                        filletGrid[i, ZIMT - 1] = new NED(this, parameter, Sections.Outer);
                        filletGrid[i, 0] = new NED(this, parameter, Sections.Inner);
                        inner[i] = filletGrid[i, 0];
                        outer[i] = filletGrid[i, ZIMT - 1];
                        QZP innerPoint = inner[i].UM;
                        QZP outerPoint = outer[i].UM;
                    });

                    OHV.GT.MT(0, SIMT, (i, state) =>
                    {
                        double parameter = i * range / (SIMT - 1);
                        for (int j = 1; j < ZIMT - 1; j++)
                        {
                            // Interior columns are spaced evenly by QOA between that row's inner
                            // and outer points.
                            double position = inner[i].UM.QOA + j * (outer[i].UM.QOA - inner[i].UM.QOA) / (ZIMT - 1);
                            filletGrid[i, j] = new NED(this, parameter, position);
                        }
                    });

                    CMG[key] = grid = filletGrid;
                }

                return grid;
            }
        }
        #endregion
        /// <summary>
        /// Gets the string used as the prefix for all identifying results strings 
        /// in reports and the HTML page.
        /// </summary>
        public string YIY => RAMT.Name + " Pinion Machine Settings - ";

        public bool KVMT
        {
            // Clearing this flag makes the next OAMT run validation again.
            get { return validated; }
            set { validated = value; }
        }

        public bool CVMT
        {
            get
            {
                // Runs validation first; WAD is set by JXV, which may be overridden.
                OAMT();
                return WAD;
            }
        }
        /// <summary>
        /// True if the pinion flanks have been successfully calculated.
        /// </summary>
        public bool FVMT
        {
            get
            {
                // flanksCalculated becomes true only when ValidateFlanks finds no NaN in the flank
                // grid.
                OAMT();
                return flanksCalculated;
            }
        }

        /// <summary>
        /// True if the Pinion Fillet model has been successfully calculated.
        /// </summary>
        public bool XVMT
        {
            get
            {
                OAMT();
                return filletCalculated;
            }
        }

        #region Validation
        public HAL AVMT
        {
            get
            {
                OAMT();
                return validationResults;
            }
        }

        public void OAMT()
        {
            // Runs at most once between invalidations: KVMT stays true until OAV clears it.
            if (!KVMT)
            {
                validationResults = new HAL();
                Validate(validationResults);
            }
        }

        private void Validate(HAL results)
        {
            // Set before any step runs. ValidateFillet reads FVMT, which calls OAMT again, and
            // this stops that call from restarting validation.
            KVMT = true;
            // Steps run in a fixed order, and a step that returns false ends the chain.
            if (!JXV(results))
                return;
            if (!ValidateBoundaries(results))
                return;
            if (!ValidateToprem(results))
                return;
            if (!ValidateFlanks(results))
                return;
            ValidateFillet(results);
        }

        protected virtual bool JXV(HAL results)
        {
            // Base hook: marks the pinion as not undercut and always passes, so validation
            // continues.
            WAD = true;
            return true;
        }

        private bool AreValid(OED[] points)
        {
            // An empty array counts as valid; otherwise one point whose location JZP.CD flags
            // fails the whole boundary.
            foreach (OED point in points)
            {
                QZP location = point.UM;
                if (JZP.CD(location))
                    return false;
            }

            return true;
        }

        private bool ValidateBoundaries(HAL results)
        {
            if (!AreValid(POMT()))
            {
                PXL.ET(results, TipLineError);
                return false;
            }

            // An undercut boundary that cannot be calculated only adds a warning, and the checks
            // continue.
            if (!AreValid(OOMT()))
            {
                PXL.JT(results, UndercutBoundaryWarning);
            }

            if (!AreValid(WOMT()))
            {
                PXL.ET(results, PreferredMeshingBoundaryError);
                return false;
            }

            if (!AreValid(BOMT()))
            {
                PXL.ET(results, LowestMeshingBoundaryError);
                return false;
            }

            if (!AreValid(GVMT))
            {
                PXL.ET(results, FilletFlankBoundaryError);
                return false;
            }

            // Reached only when every boundary is valid; an undercut pinion adds a warning but
            // still passes.
            if (ZOMT)
            {
                PXL.JT(results, UndercutWarning);
            }

            return true;
        }

        private bool ValidateFlanks(HAL results)
        {
            OED[,] grid = MVMT();
            int lastRow = grid.GetUpperBound(0);
            int lastColumn = grid.GetUpperBound(1);
            for (int i = grid.GetLowerBound(0); i <= lastRow; i++)
            {
                for (int j = grid.GetLowerBound(1); j <= lastColumn; j++)
                {
                    OED point = grid[i, j];
                    // The first point with a NaN RR or YQ reports FlankError and leaves
                    // flanksCalculated false. Because the method still returns true,
                    // ValidateFillet then reports FilletError as well.
                    if (double.IsNaN(point.RR) || double.IsNaN(point.YQ))
                    {
                        PXL.ET(results, FlankError);
                        return true;
                    }
                }
            }

            flanksCalculated = true;
            return true;
        }

        private bool ValidateFillet(HAL results)
        {
            // The fillet is checked only when the flanks are valid.
            if (!FVMT)
            {
                PXL.ET(results, FilletError);
                return true;
            }

            QED[,] grid = RVMT;
            int lastRow = grid.GetUpperBound(0);
            int lastColumn = grid.GetUpperBound(1);
            for (int i = grid.GetLowerBound(0); i <= lastRow; i++)
            {
                for (int j = grid.GetLowerBound(1); j <= lastColumn; j++)
                {
                    QED point = grid[i, j];
                    QZP location = point.UM;
                    // A point passes only when JZP.CD flags neither its location nor its normal;
                    // the first failure reports FilletError and leaves filletCalculated false.
                    if (!JZP.CD(location))
                    {
                        EZP normal = point.EM;
                        if (!JZP.CD(normal))
                            continue;
                    }

                    PXL.ET(results, FilletError);
                    return true;
                }
            }

            filletCalculated = true;
            return true;
        }

        private bool ValidateToprem(HAL results)
        {
            // Runs only for a positive required length; a NaN IOMT skips every toprem check.
            if (IOMT > 0)
            {
                string flankName = ZRGT == 0 ? "Concave" : "Convex";
                Expression<Func<AJD, double>> property;
                // Zero angle with nonzero length warns and offers a fix setting the angle to 1.5°,
                // on XMCT for the first flank or AMCT otherwise, and skips the length checks.
                if (MQL.PMCT(ZRGT) == 0 && MQL.FMCT(ZRGT) != 0)
                {
                    if (ZRGT == 0)
                        property = (x) => x.XMCT;
                    else
                        property = (x) => x.AMCT;

                    WXL angleWarning = PXL.JT(results, TopremAngleWarning, flankName);
                    angleWarning.YBRG = () => new[]
                    {
                        PropertyFixes.Create(MQL, property, UnitConversions.ToRadians(1.5))
                    };
                    return true;
                }

                // Selects which cutter property a length fix writes: KMCT for the first flank,
                // CMCT otherwise.
                if (ZRGT == 0)
                    property = (x) => x.KMCT;
                else
                    property = (x) => x.CMCT;

                // With IOMT 0.2 mm, a length below 0.2 mm gets the too-short warning and one above
                // 0.21 mm the too-long warning. Either fix sets 0.202 mm (IOMT · 1.01).
                if (MQL.IECT(ZRGT) && MQL.PECT(ZRGT) < IOMT)
                {
                    WXL lengthWarning = PXL.JT(results, TopremLengthTooShortWarning, flankName, ((GFV)SCV.SD).TEQG(IOMT, true));
                    lengthWarning.YBRG = () => new[]
                    {
                        PropertyFixes.Create(MQL, property, IOMT * 1.01)
                    };
                }
                else if (MQL.IECT(ZRGT) && MQL.PECT(ZRGT) > IOMT * 1.05)
                {
                    WXL lengthWarning = PXL.QT(results, TopremLengthTooLongWarning, flankName, ((GFV)SCV.SD).TEQG(IOMT, true));
                    if (MQL.JMCT == TopremEntryType.Values)
                    {
                        lengthWarning.YBRG = () => new[]
                        {
                            PropertyFixes.Create(MQL, property, IOMT * 1.01)
                        };
                    }
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Invalidates the calculated settings and results.
        /// </summary>
        public void ZFY()
        {
            OAV();
        }

        /// <summary>
        /// Clears the cached results and resets the calculation and validation states.
        /// </summary>
        public void OAV()
        {
            // Emptying CMG discards every keyed boundary, grid, set-up and range. The flag resets
            // make the next read of settings, validation or IOMT recompute them.
            CMG.AT();
            settingsCalculated = false;
            KVMT = false;
            WAD = false;
            flanksCalculated = false;
            filletCalculated = false;
            minimumMeshingRadiusCalculated = false;
        }

        /// <summary>
        /// Gets the HTML page listing the cutter and basic machine settings.
        /// </summary>
        public ERE HTMLPage => new ERE(LAV);

        /// <summary>
        /// Gets the report content listing the cutter and basic machine settings.
        /// </summary>
        public YQE LAV
        {
            get
            {
                YQE report = new YQE();
                ConicalFlanks flank = GAGT.MRCT(ZRGT);
                // Reading CVMT runs validation. When WAD is false, only a red message is added and
                // no table is built.
                if (!CVMT)
                {
                    report.FGO(new JRE("Pinion " + flank + " machine settings could not be calculated. ", Color.Red));
                }
                else
                {
                    FOMT();
                    LRE table = new PRE();
                    // Falls back to an empty label when NPMT is null.
                    string flankName = ReferenceEquals(NPMT, null) ? "" : NPMT.ZRGT + " Flank";
                    table.AXPT("Pinion Cutter Parameters " + flankName, 4);
                    QEV.HG<KDD>(table, x => x.VQL, this, null);
                    QEV.HG<KDD>(table, x => x.ANMT, this, null);
                    QEV.HG<KDD>(table, x => x.INMT, this, null);
                    // The toprem letter row appears only when the cutter's JMCT is its first enum
                    // value.
                    if (MQL.JMCT == 0)
                    {
                        QEV.HG<KDD, TopremLetter>(table, x => x.PNMT, this, null);
                    }
                    QEV.HG<KDD>(table, x => x.NNMT, this, null);
                    QEV.HG<KDD>(table, x => x.ONMT, this, null);
                    table.JXPT(4);

                    table.AXPT("Pinion Basic Machine Settings " + flankName, 4);
                    QEV.HG<HQD>(table, x => x.PT, SPMT, null);
                    QEV.HG<HQD>(table, x => x.YT, SPMT, null);
                    QEV.HG<HQD>(table, x => x.BT, SPMT, null);
                    QEV.HG<HQD>(table, x => x.JG, SPMT, null);
                    QEV.HG<HQD>(table, x => x.ZT, SPMT, null);
                    QEV.HG<HQD>(table, x => x.ST, SPMT, null);
                    QEV.HG<HQD>(table, x => x.HG, SPMT, null);
                    QEV.HG<HQD>(table, x => x.UG, SPMT, null);
                    QEV.HG<HQD>(table, x => x.EG, SPMT, null);
                    // The vertical and horizontal cradle rows are added only when nonzero.
                    if (TNMT != 0)
                    {
                        QEV.HG<HQD>(table, x => x.QG, SPMT, null);
                    }
                    if (GNMT != 0)
                    {
                        QEV.HG<HQD>(table, x => x.RG, SPMT, null);
                    }
                    table.JXPT(4);

                    // The ease-off rows read NaN when the flank grid did not pass validation.
                    QEV.HG<KDD>(table, x => x.DOMT, this, null);
                    QEV.HG<KDD>(table, x => x.UOMT, this, null);
                    QEV.HG<KDD>(table, x => x.TOMT, this, null);
                    QEV.HG<KDD>(table, x => x.GOMT, this, null);
                    report.FGO(table);
                }

                return report;
            }
        }

        #region Public Methods

        /// <summary>
        /// The global scaling multiplier.
        /// </summary>
        public override double TSO => 1E-06;

        public override CBM WZO(int rows, int columns)
        {
            // The key includes the sizes, so each rows × columns combination is cached separately
            // until OAV.
            string key = "PinionCtacLcRangeToFilletFlankBoundaryWith " + rows + " " + columns;
            CBM range;
            if (!CMG.FT(key, out range))
            {
                List<OED> points = YWTT(rows, columns).Cast<OED>().ToList();
                List<UZP> locations = points.Select(point => point.BR).ToList();
                CMG[key] = range = new CBM(locations);
            }

            return range;
        }

        /// <summary>
        /// Returns the points on the fillet flank boundary.
        /// </summary>
        public override CBM LZO
        {
            get
            {
                const string key = "PinionCtacLcRangeToFilletFlankBoundary";
                CBM range;
                if (!CMG.FT(key, out range))
                {
                    // The default range uses CAMT's BIMT rows and ZIMT columns, and is cached
                    // under its own key.
                    CMG[key] = range = WZO(NPMT.CAMT.BIMT, NPMT.CAMT.ZIMT);
                }

                return range;
            }
        }

        public override KNM BZO(in QZP location, bool flag)
        {
            // Builds a pinion point at JZP.BT of the location and its QOA.
            OED point = new OED(this, JZP.BT(location), location.QOA);
            return point;
        }

        public EZP WVMT(OED point)
        {
            EZP direction = new EZP(0, point.EM.ROA, point.EM.IOA);
            // The direction keeps only the ROA and IOA parts of the normal and is divided by its
            // squared length (JZP.ST), so that a step of the ease off along it moves the point by
            // the ease off along the normal. A normal with no component in those axes divides by zero.
            EZP unitDirection = EZP.SOIT(1 / JZP.ST(direction), ref direction);
            // handSign is +1 for the first Hand value and -1 otherwise. With hand 0, MOMT +1 and
            // an ease-off of 2e-6, the direction is scaled by -2e-6.
            int handSign = GAGT.YSRT == 0 ? 1 : -1;
            return EZP.SOIT(-handSign * MOMT * YVMT(point), ref unitDirection);
        }

        public double YVMT(OED point)
        {
            // Maps the point's JZP.RG location into uv inside the FAMT quadrilateral, passes it
            // through the unit square's XK with a 1e-05 tolerance, then looks up the ease-off from
            // the parent's NAMT.
            UZP uv = FAMT.IK(JZP.RG(point.UM));
            OBM unitSquare = new OBM(new List<UZP>
            {
                new UZP(0, 0),
                new UZP(1, 0),
                new UZP(1, 1),
                new UZP(0, 1)
            });
            uv = unitSquare.XK(uv, 1e-05);
            return NPMT.NAMT.NOY(uv.QOA, uv.ROA);
        }

        public override KNM YZO(double u, double v)
        {
            // Starts from (0, 0) and moves the point to (u, v) with TR.
            OED point = new OED(this, 0, 0);
            point.TR(u, v);

            return point;
        }

        public override UZP ZZO(UZP uv)
        {
            // Converts uv to a pinion point's location, then maps it through the gear's ZZO.
            QZP location = YZO(uv.QOA, uv.ROA).UM;
            return GAGT.ZZO(location);
        }

        public override GFV SZO => SCV.SD;

        public override GFV HSO => SCV.SD;

        public override RNU IZO => GAGT;

        public DoubleRange BVMT
        {
            get
            {
                // The upper limit is the tooth depth (SDL + HUL) over the blade angle's cosine,
                // plus 1%. A depth of 0.01 at 20° gives about 0.01075.
                double depth = GAGT.SDL + GAGT.HUL;
                return new DoubleRange(0, 1.01 * depth / LNMT);
            }
        }

        public DoubleRange ZVMT => new DoubleRange(-SNMT, SNMT);

        public void SVMT(TOM renderer, double parameter, bool draw, bool drawBlank, int alpha)
        {
            // Nothing is drawn when the set-up's ST is true.
            if (ZPMT.ST)
                return;

            // The CC angle is negated for the second hand, then added to the parent's VSMT when
            // the tool is drawn.
            double handCcAngle = GAGT.YSRT == 0 ? HOMT : -HOMT;
            double machineAngle = NPMT.VSMT;
            ZPMT.RG(renderer, parameter, handCcAngle + machineAngle, false, ZRGT, draw, drawBlank, alpha);
            if (draw && drawBlank)
            {
                // The blank is taken from the gear (GAGT) or from RAMT, depending on the parent's
                // Status.EHGT.
                COM blank = NPMT.Status.EHGT ? GAGT.VFV : RAMT.VFV;
                Color colour = Color.FromArgb(alpha, Color.Gold);
                using (new QVM.GVM())
                {
                    QVM.OG(colour, true);
                    QVM.HG(ZPMT.ET(parameter));
                    // The blank is turned -90° about y and moved -MJL along z. It is rotated by
                    // the CC angle only when the machine angle is a number.
                    GL.Rotate(-90f, 0f, 1f, 0f);
                    GL.Translate(0,0,-GAGT.MJL);
                    if (!double.IsNaN(machineAngle))
                        GL.Rotate(UnitConversions.ToDegrees(handCcAngle),0,0,1);
                    blank.JAL(renderer);
                }
            }
        }
        #endregion

        /// <summary>
        /// Offset passed to CCCT and FCCT when the fillet search picks its inner or outer
        /// reference; this base version uses 0.
        /// </summary>
        protected virtual double QXV => 0;

        private DoubleRange GetFilletSearchRange(Sections section)
        {
            return new DoubleRange(-Math.PI, Math.PI);
        }

        /// <summary>
        /// Calculates the point of the root fillet of the pinion cutter that forms the 
        /// root fillet of the mating gear.
        /// </summary>
        protected QZP HLMT(Sections section)
        {
            // The search covers the whole turn from -pi to pi, whatever the section, and looks for
            // the fillet parameter where the point's QOA matches the section's inner or outer
            // reference. It runs over the cutter angle taken the way round the hand's machine turns (a right hand's is
            // the mirror image: YED's tangent, TQD's signs), so that its walk from 0, which IRN takes above the guess
            // first, meets the tip point nearest the work for either hand, not the one across the cutter.
            // The set-up's transforms are cleared first: the trial's settings have just been worked out (their change events
            // held back), and the transforms cached by whatever read the set-up before were the earlier settings'.
            ZPMT.MT();
            IRN solver = new IRN(new CRN(FilletSectionError), GetFilletSearchRange(section), 1E-11, 1E-11, section);
            solver.QD(0);
            solver.WU = 0.01;
            // Assigned again after the solve, because filletParameter still holds the solver's
            // last trial, which need not be the returned root.
            filletParameter = FilletHandSign * solver.FU();
            QZP point = GetFilletPoint();
            // Cleared again, so later readers of the set-up do not keep transforms built during
            // the search.
            ZPMT.MT();
            return point;
        }

        private double FilletSectionError(double parameter, params object[] arguments)
        {
            Sections section = (Sections) arguments[0];
            filletParameter = FilletHandSign * parameter;
            QZP point = GetFilletPoint();
            // The error is zero when the fillet point's QOA matches the section's reference: 0.031
            // against 0.030 gives 0.001.
            double error = section == Sections.Inner ? point.QOA - GAGT.CCCT(QXV).QOA : point.QOA - GAGT.FCCT(QXV).QOA;
            return error;
        }

        /// <summary>
        /// +1 for a left hand and -1 otherwise; both the error function and HLMT scale the
        /// parameter by it.
        /// </summary>
        private int FilletHandSign => GAGT.YSRT == Hand.Left ? 1 : -1;

        private QZP GetFilletPoint()
        {
            YED filletPoint = new YED(this, filletParameter);
            QZP point = filletPoint.UM;
            return point;
        }

        /// <summary>
        /// Carries the trial parameter from FilletSectionError, and the final one from HLMT, into
        /// GetFilletPoint.
        /// </summary>
        private double filletParameter;

        /// <summary>
        /// Gets the collection of invalid reportable properties.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                    yield return property;
                // Adds the CC angle to the base class's invalid reportable properties.
                yield return () => HOMT;
            }
        }

        /// <summary>
        /// Gets the collection of hidden reportable properties.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.hiddenReportableProperties)
                    yield return property;
                // Adds the cutter radius and blade angle to the base class's hidden reportable
                // properties.
                yield return () => VQL;
                yield return () => ANMT;
            }
        }
    }
}
