/*
 * Holds a duty-cycle rating for a multi-gear set as a list of per-load-case set ratings (CXG),
 * each tied to the same design object. The list is loaded from and saved to a "SetRatings" XML
 * element. Every addition goes through CXGT, which checks the design and names unnamed load cases.
 * Set-level values come from the list: time is summed, WDV needs every rating, XXGT needs any, and
 * reliability multiplies the gear values. The face-width routine searches for the width where the
 * smallest safety factor is closest to 1, bracketed by MFW.KWRT and MFW.RWRT(true). QXG and RXG
 * are plain holders of settable values.
 */
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// A duty cycle rating for a gear set with multiple gears and meshes (eg a planetary)
    /// </summary>
    [Description("Gear Set Duty Cycle Rating")]
    public abstract class UXG : PFG, MSO, OEV
    {

        #region internal fields
        /// <summary>
        /// Returned by LMB, which ends Name and CHV and is all of ToString; the XML constructor
        /// does not assign it here.
        /// </summary>
        [BJV("DutyCycleName")]
        private string dutyCycleName;
        /// <summary>
        /// List of set rating calculators
        /// </summary>
        private readonly List<CXG> setRatings = new List<CXG>();
        #endregion

        #region constructors
        protected UXG(DCU design, bool flag, string dutyCycleName)
            : base(design, flag)
        {
            this.dutyCycleName = dutyCycleName;
        }
        protected UXG(XmlElement element, DCU design) : base(element, design) { }
        #endregion

        #region Resources

        public static readonly TranslatableString0Parameters IIG = "Gear Set Rating Summary";
        [ParameterDescription("Load case name")]
        private static readonly TranslatableString1Parameter LoadCaseHasErrors = "{0} has errors.";
        [ParameterDescription("Load case name")]
        private static readonly TranslatableString1Parameter LoadCaseHasWarnings = "{0} has warnings.";

        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);
            // Set ratings are read after the base has read its own XML.
            ReadSetRatings(element);
        }
        private void ReadSetRatings(XmlElement element)
        {
            XmlElement setRatingsElement;
            // When the element is absent the list is left as it is.
            if (HRV.LT(element, "SetRatings", out setRatingsElement))
            {
                foreach (XmlElement setRatingElement in setRatingsElement)
                {
                    CXG setRating = MFW.UHL(setRatingElement);
                    // Loaded ratings pass through CXGT, so a rating whose design is a different
                    // object throws and an empty load case name is replaced.
                    CXGT(setRating);
                }
            }
        }
        protected override void YGO(XmlElement element)
        {
            base.YGO(element);
            XmlElement setRatingsElement = HRV.WT(element, "SetRatings");
            // Each rating is written as a "SetRating" child; ReadSetRatings reads every child
            // element regardless of its name.
            foreach (CXG setRating in RXGT)
                KUL.MT(setRating, setRatingsElement, "SetRating", null, false, false);
        }
        #endregion
        #region interface
        [NamedObjectList("Gear Duty Cycle Ratings", DoNotInspectDerivedPropertyReturnTypes = true)]
        public IReadOnlyList<GXG> Gears
        {
            get
            {
                // Builds a new list on each call; an item that is not a GXG throws
                // InvalidCastException.
                return NTGT.Cast<GXG>().ToList();
            }
        }
        /// <summary>
        /// The gear set design
        /// </summary>
        [ExpandableProperty("Gear Set Design", PropertyRestrictions.Immutable, DoNotInspectDerivedPropertyReturnTypes = true)]
        public DCU QXGT
        {
            get
            {
                return base.MFW;
            }
        }
        /// <summary>
        /// List of set rating calculators
        /// </summary>
        public List<CXG> RXGT
        {
            get
            {
                return this.setRatings;
            }
        }

        public int AWY
        {
            get
            {
                return RXGT.Count;
            }
        }
        /// <summary>
        /// Results keep RXGT order, but ratings whose ZGGT is true are left out.
        /// </summary>
        public List<YFG> KXGT(NRG analysis)
        {
            List<YFG> ratings = new List<YFG>();

            foreach (CXG setRating in RXGT)
            {
                if (setRating.ZGGT)
                    continue;

                ratings.Add((YFG)setRating.PCW(analysis));
            }
            return ratings;
        }

        public void CXGT(CXG setRating)
        {
            // Compares by reference, so an equal but separate design object is still rejected.
            if (!object.ReferenceEquals(setRating.MFW, base.MFW))
                throw new InvalidOperationException("Attempt to add incompatible set rating to duty cycle");

            // Only an empty name is replaced, giving for example "Load case: " followed by a new
            // GUID; a null name is not matched here.
            if (setRating.DDGT.Name == "")
                setRating.DDGT.Name = "Load case: " + Guid.NewGuid().ToString();

            RXGT.Add(setRating);
        }
        public void PWY(CXG setRating)
        {
            // Removing a rating that is not in the list does nothing.
            RXGT.Remove(setRating);
        }
        /// <summary>
        /// Summed time for all load cases
        /// </summary>

        public double FDGT
        {
            get
            {
                // An empty list gives 0.
                return RXGT.Sum(setRating => setRating.HTO);
            }
        }
        /// <summary>
        /// Valid rating methods
        /// </summary>

        public FailureModes[] FXGT
        {
            get
            {
                // A new two-element array is built on each read.
                return new FailureModes[]{
                    FailureModes.SET_BENDING,
                    FailureModes.SET_CONTACT};
            }
        }
        #endregion
        #region CALLEMEXObject impl
        [BJV("SpecifiedName")]
        private string specifiedName { get; set; }
        /// <summary>
        /// The derived name is "Pinion Input (Bevel MM) Set"
        /// </summary>
        [SFL("Name")]
        public override string Name
        {
            get
            {
                // A specified name wins; otherwise it is derived, e.g. FullName "Planetary 1",
                // Name "PG" and LMB "Main" give "Planetary 1 (PG) Main".
                if (!string.IsNullOrEmpty(specifiedName))
                    return specifiedName;

                //happens during destruction
                if (MFW == null)
                    return "Destroyed Shadow";
                return MFW.FullName + " (" + MFW.Name + ") " + LMB;
            }
            set
            {
                specifiedName = value;
            }
        }
        public string CHV
        {
            get
            {
                // Falls back to Name when a name was specified or MFW or its LVRT is null.
                if (!string.IsNullOrEmpty(specifiedName) ||
                    MFW == null || MFW.LVRT == null)
                    return Name;
                return MFW.LVRT.CHV + " (" + MFW.Name + ") " + LMB;
            }
        }
        public override string ToString()
        {
            return LMB;
        }
        public override ZCG LDV
        {
            get
            {
                return MFW.LDV;
            }
        }
        public override ZCG VDV
        {
            get
            {
                // Read from the rating that RXGT.DG() returns.
                return RXGT.DG().VDV;
            }
            set
            {
                //term differences may make both transfer and forward valid
                foreach (CXG setRating in RXGT)
                    setRating.VDV = value;
            }
        }
        public override bool WDV
        {
            get
            {
                // True only when every rating's WDV is true, so an empty list gives true.
                foreach (CXG setRating in RXGT)
                    if (!setRating.WDV)
                        return false;
                return true;
            }
        }

        public bool XXGT
        {
            get
            {
                // True when any rating's XXGT is true; an empty list gives false.
                foreach (CXG setRating in RXGT)
                    if (setRating.XXGT)
                        return true;
                return false;
            }
        }
        #endregion
        #region Overrides of RatingTaskInput
        /// <summary>
        /// Hides the base list with one cast to EXG, rebuilt on each read.
        /// </summary>
        [NamedObjectList("Gear Mesh Duty Cycle Ratings", DoNotInspectDerivedPropertyReturnTypes = true)] public new IReadOnlyList<EXG> JTGT => base.JTGT.Cast<EXG>().ToList();
        public bool AXGT
        {
            get
            {
                return JTGT.Any(mesh => mesh.AXGT);
            }
        }
        #endregion
        #region Overrides of PreprocessError
        public YQE IXGT
        {
            get
            {
                return new YQE(SQE.BKPT(@"Some of the load cases in this compound load case use an incompatible gear set design"));
            }
        }
        #endregion
        protected override void updateStatus(HAL status)
        {
            // The design's status is merged first, then each load case adds an error or warning
            // naming it, and the base update runs last.
            status.ETQ = Name;
            status.JSRG(MFW.Status);

            //if this is a set of load cases, sub load cases can have warnings and errors
            foreach (CXG setRating in RXGT)
            {
                if (setRating.Status.EHGT)
                    status.ET(LoadCaseHasErrors, setRating.DDGT.Name);
                if (setRating.Status.HZRT)
                    status.JT(LoadCaseHasWarnings, setRating.DDGT.Name);
            }
            base.updateStatus(status);
        }
        /// <summary>
        /// Get the derived single value for a gear set (this is the summary sheet)  
        /// </summary>

        public override string JSO(FailureModes failureMode)
        {           
            // With no ratings the result is an empty string; otherwise only the first rating's
            // value is used.
            if (RXGT.Count == 0)
                return "";
            return RXGT[0].JSO(failureMode);
        }
        private double CalculateReliability()
        {
            // Product of each gear's ACGT; with no gears the result is 1, and gears of 0.99 and
            // 0.98 give 0.9702.
            double reliability = 1;
            foreach (GXG gear in Gears)
                reliability *= gear.ACGT;
            return reliability;
        }
        [SFL("Total Duty Cycle Gear Set Reliability", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Probability, UVL.Reliability)]
        [Description("Reliability including bending and contact. The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
        public double NXGT
        {
            get
            {
                return CalculateReliability();
            }
        }
        [SFL("Duty Cycle Name")]
        public string LMB
        {
            get
            {
                return dutyCycleName;
            }
        }
        public override ELV IsReadyToReport()
        {
            // Checks run in order: no design, then ratings failing WDV, whose message depends on
            // MFW.EHGT(), and only then the base check.
            if (MFW == null)
                return new ELV(false,string.Empty);
            if (!WDV)
            {
                if (MFW.EHGT())
                    return new ELV(false, "Gear set design \"" + MFW.Name + "\" has errors and cannot be rated");
                else
                    return new ELV(false, "Gear set design \"" + MFW.Name + "\" is not interchangeable with \"" + RXGT.DG().ZAGT + "\" for power flow analysis.  It has a different ratio or planetary configuration.");
            }

            return base.IsReadyToReport();
        }
        public override void ODV(Dictionary<JCU, double> factors, double scale = 1)
        {
            // Each rating gets the same factors and scale.
            foreach (CXG setRating in RXGT)
                setRating.ODV(factors, scale);

        }
        public UXG ODV(DCU design, JCU transfer, double scale = 1)
        {
            //clone DC for transfer duty cycle
            UXG clone = (UXG)MJY(design);

            Dictionary<JCU, double> factors = design.RLRT(transfer);
            foreach (CXG setRating in clone.RXGT)
                setRating.ODV(factors, scale);

            return clone;
        }
        public void OXGT(double lowerBound = 0.001, double upperBound = 1, double tolerance = 0.0001, double precision = 0.000001)
        {
            // RWRT(true) in the finally block runs even when the solver throws.
            MFW.KWRT();
            try
            {
                lowerBound = 0.005;

                // Every analysis starts at 0.02 before solving.
                foreach (NRG analysis in DGGT)
                    analysis.MFW.JRV = 0.02;

                // The solver function ignores its extra argument and returns FaceWidthError for
                // the trial width.
                YRN solver = new YRN(new CRN((faceWidth, args) => FaceWidthError(faceWidth)), DoubleRange.CreateRangeExplicit(lowerBound, upperBound), tolerance, precision);

                // Seeds the solver at 0.005, 0.025, 0.045 and so on below upperBound, about 50
                // points with the default of 1.
                for (double faceWidth = lowerBound; faceWidth < upperBound; faceWidth += 0.02)
                    solver.QD(faceWidth);
                solver.CU();
            }
            finally
            {
                MFW.RWRT(true);
            }

        }
        public void VXGT()
        {
            // Runs the search with default bounds, tolerance and precision; LXGT exposes this as a
            // "Run" action.
            OXGT();
        }
        [SFL("Set Face Widths For Specified Safety Factors")]
        public AOV LXGT
        {
            get
            {
                return new FOV(VXGT, "Run");
            }
        }
        public void WXGT()
        {
            // Iterates over a copy, so the loop does not enumerate RXGT itself while each rating
            // and its DDGT are disposed; this object is disposed last.
            foreach (CXG setRating in new List<CXG>(RXGT))
            {
                setRating.DDGT.Dispose();
                setRating.Dispose();
            }
            Dispose();
        }
        private double FaceWidthError(double faceWidth)
        {
            // Every analysis gets the trial width before the status and safety factors are read.
            foreach (NRG analysis in DGGT)
                analysis.MFW.JRV = faceWidth;
            // A status with errors returns 100, far above any normal error, so the solver moves
            // away from that width.
            if (base.Status.EHGT)
                return 100;

            double minimumSafetyFactor = Math.Min(ADGT, IDGT);
            // Distance of the smaller factor from 1, e.g. ADGT 1.3 and IDGT 0.9 give 0.1.
            return Math.Abs(minimumSafetyFactor - 1);
        }
    }

    /// <summary>
    /// A named holder of four numbers; ToString returns Name, and OAGT sets TTO and TZO in one
    /// call.
    /// </summary>
    public abstract class QXG : UHV, OEV
    {
        public string Name { get; set; }
        #region Overrides of Object

        public override string ToString() { return Name; }

        #endregion
        public double TTO { get; set; }
        public double TZO { get; set; }
        public double OKGT { get; set; }
        public double HTO { get; set; }

        public void OAGT(double first, double second) { this.TTO = first; TZO = second; }
    }
    /// <summary>
    /// A bag of settable flags, two QXG references and method choices, with no logic of its own.
    /// </summary>
    [Description("Rateable Mesh")]
    public abstract class RXG : DynamicReportableProperty
    {
        protected RXG()
        {
        }
        public bool VAGT
        {
            get;
            set;
        }

        public bool LAGT
        {
            get;
            set;
        }

        public QXG WAGT
        {
            get;
            set;
        }

        public QXG YAGT
        {
            get;
            set;
        }
        public bool HCGT
        {
            get;
            set;
        }

        public bool TCGT
        {
            get;
            set;
        }
        public string YIY { get; set; }

        public CoefficientOfFrictionCalculationMethod UCGT
        {
            get;
            set;
        }

        public CALLEMEX.Materials.Efficiency.EfficiencyRatingMethod KUV { get; set; }
    }
}
