/*
 * Defines the gear material base type and its S-N curve handling, plus global expert-system limits
 * and the composition and stock records of a raw material. TTD keeps a user contact curve and a
 * user bending curve, and chooses between them and the abstract default curves (GCV, DCV) using
 * the YCV and BCV flags. SGV is the central lookup: it maps a failure mode to the chosen curve and
 * can rescale that curve by temperature and loading-rate factors. Most stress and cycle queries
 * route through SGV. MTD reads and writes its DTD and UTD lists as child XML elements and compares
 * them in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Abstract gear material whose subclasses supply the flags YCV and BCV, the default curves GCV
    /// and DCV, and the reference stresses NBO and BBO. The user curves held here are used only
    /// when the matching flag is set.
    /// </summary>
    [System.ComponentModel.Description("Gear Material")]
    public abstract class TTD : GIP
    {
        /// <summary>
        /// Serialized backing flag for DXMT, which controls whether derating applies to the user
        /// contact curve.
        /// </summary>
        [BJV("ApplyDeratingFactorsToCustomSNCurveContact")]
        private bool applyDeratingFactorsToContactSnCurve;

        /// <summary>
        /// Serialized backing flag for UXMT, the bending counterpart of the contact derating flag.
        /// </summary>
        [BJV("ApplyDeratingFactorsToCustomSNCurveBending")]
        private bool applyDeratingFactorsToBendingSnCurve;

        public abstract bool YCV { get; }

        public abstract bool BCV { get; }

        public abstract XIP GCV { get; }

        public abstract XIP DCV { get; }
        public abstract double NBO { get; set; }

        public abstract double BBO { get; set; }

        /// <summary>
        /// Both user curves start as new XIP objects. The JXMT and QXMT getters replace a curve
        /// that is null or has AWY of zero with the value that GCV.AFL() or DCV.AFL() returns.
        /// </summary>
        private XIP contactSnCurve = new XIP();
        private XIP bendingSnCurve = new XIP();
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        protected TTD()
        {

        }

        protected TTD(TTD source) : base(source)
        {
        }

        [ParameterDescription("Contact or Bending")]
        private static readonly TranslatableString1Parameter NoPointsMessage =
            "A user-specified SN curve for {0} is being used, but no points are specified.";

        [ParameterDescription("Contact or Bending")]
        private static readonly TranslatableString1Parameter NotDecreasingMessage =
            "The user-specified SN curve for {0} must be monotonically decreasing.";

        [ParameterDescription("Contact or Bending")]
        private static readonly TranslatableString1Parameter DuplicateCyclesMessage =
            "The user-specified SN curve for {0} must not have two points specified at the same number of cycles.";

        /// <summary>
        /// Reads the field directly rather than QXMT, so it never installs a default curve. It is
        /// true only when the curve exists and its AWY exceeds 1.
        /// </summary>
        public bool TXMT => bendingSnCurve != null && bendingSnCurve.AWY > 1;

        public bool GXMT => contactSnCurve != null && contactSnCurve.AWY > 1;

        /// <summary>
        /// The modern ContactSnCurve and BendingSnCurve elements are read first. If the
        /// SNCurveContact element is present, it is read last and overwrites both curves, taking
        /// bending from SNCurveBending. Each assignment goes through the property setters, so
        /// OnChanged is raised.
        /// </summary>
        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);
            if (HRV.LT(element, "ContactSnCurve", out var contact))
            {
                JXMT = new XIP(contact);
            }

            if (HRV.LT(element, "BendingSnCurve", out var bending))
            {
                QXMT = new XIP(bending);
            }

            if (HRV.LT(element, "SNCurveContact", out var legacySNContact))
            {
                JXMT = new XIP(legacySNContact);
                QXMT = new XIP(element["SNCurveBending"]);
            }
        }

        /// <summary>
        /// A user curve is written only when its flag is set and the material is not a GSG. Writing
        /// goes through the getters, so an empty curve is first replaced by the default before it
        /// is saved.
        /// </summary>
        protected override void YGO(XmlElement P)
        {
            base.YGO(P);

            if (YCV && !(this is GSG))
            {
                JXMT.ZHV(P, "ContactSnCurve");
            }

            if (BCV && !(this is GSG))
            {
                QXMT.ZHV(P, "BendingSnCurve");
            }
        }

        [System.ComponentModel.Description(
            "If this option is not selected, the SN Curve is assumed to have been obtained from the actual gears under consideration and no derating factors will be applied in the rating. " +
            "If it is selected, the SN Curve is assumed to have been obtained from gears which closely represent the test gears of the standard being used for rating and the permissible stress will " +
            "be calculated including the derating factors from the standard.")]
        [Category("S-N Curve")]
        [SFL("Apply Derating Factors to Contact Custom SN Curve?")]
        public bool DXMT { get => applyDeratingFactorsToContactSnCurve; set => applyDeratingFactorsToContactSnCurve = value; }

        [System.ComponentModel.Description(
            "If this option is not selected, the SN Curve is assumed to have been obtained from the actual gears under consideration and no derating factors will be applied in the rating. " +
            "If this option is selected, the SN Curve is assumed to have been obtained from gears which closely represent the test gears of the standard being used for rating and the permissible " +
            "stress will be calculated including the derating factors from the standard.")]
        [SFL("Apply Derating Factors to Bending Custom SN Curve?")]
        [Category("S-N Curve")]
        public bool UXMT { get => applyDeratingFactorsToBendingSnCurve; set => applyDeratingFactorsToBendingSnCurve = value; }


        /// <summary>
        /// True when no user contact curve is in use, or when derating is requested for it. For
        /// example, with YCV false the result is true whatever DXMT holds.
        /// </summary>
        public bool WKGT => !YCV || DXMT;

        public bool YKGT => !BCV || UXMT;


        [ExpandableProperty("SN Curve (Contact)")]
        public XIP MXMT
        {
            // The first read picks JXMT when YCV is set and GCV otherwise, then stores the choice
            // under the key SNCurveContact. Later reads that find the key return the stored curve
            // without checking YCV again.
            get
            {
                XIP curve;
                if (!Cache.FT("SNCurveContact", out curve))
                {
                    if (YCV)
                    {
                        Cache["SNCurveContact"] = curve = JXMT;
                    }
                    else
                    {
                        Cache["SNCurveContact"] = curve = GCV;
                    }
                }

                return curve;
            }
        }

        [ExpandableProperty("SN Curve (Bending)")]
        public XIP EXMT
        {
            // Follows the same caching pattern as MXMT, keyed SNCurveBending, choosing between
            // QXMT and DCV by BCV.
            get
            {
                XIP curve;
                if (!Cache.FT("SNCurveBending", out curve))
                {
                    if (BCV)
                    {
                        Cache["SNCurveBending"] = curve = QXMT;
                    }
                    else
                    {
                        Cache["SNCurveBending"] = curve = DCV;
                    }
                }

                return curve;
            }
        }


        public XIP JXMT
        {
            get
            {
                if (contactSnCurve == null || contactSnCurve.AWY == 0)
                {
                    contactSnCurve = GCV.AFL();
                }

                return contactSnCurve;
            }

            set
            {
                // Assigning a value that compares equal to the current curve returns early, so
                // OnChanged is not raised.
                if (contactSnCurve == value)
                {
                    return;
                }

                contactSnCurve = value;

                OnChanged();
            }
        }


        public XIP QXMT
        {
            get
            {
                if (bendingSnCurve == null || bendingSnCurve.AWY == 0)
                {
                    bendingSnCurve = DCV.AFL();
                }

                return bendingSnCurve;
            }

            set
            {
                // Skips OnChanged when the assigned curve equals the current one, matching the
                // contact setter.
                if (bendingSnCurve == value)
                {
                    return;
                }

                bendingSnCurve = value;

                OnChanged();
            }
        }


        /// <summary>
        /// Only BendingStrength and BendingCrackInitiation read BCV. Every other mode, valid or
        /// not, reads YCV.
        /// </summary>
        public bool RXMT(FailureModes failureMode)
        {
            if (failureMode == FailureModes.BendingStrength || failureMode == FailureModes.BendingCrackInitiation)
            {
                return BCV;
            }

            return YCV;
        }
        /// <summary>
        /// Modes outside GIP.KLRT throw. Contact modes use MXMT and bending modes use EXMT.
        /// Scuffing, wear, pitting and the remaining modes return null. With both factors at 1, the
        /// cached curve object itself is returned. Otherwise a new curve is built in three
        /// consecutive runs of points, each point's stress scaled by a different factor.
        /// </summary>
        public XIP SGV(FailureModes failureMode, double temperatureFactor = 1, double loadingRateFactor = 1)
        {
            if (!GIP.KLRT.Contains(failureMode))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }

            XIP pXip;

            switch (failureMode)
            {
                case FailureModes.ContactStrength:
                case FailureModes.StaticContact:
                case FailureModes.ContactCrackInitiation:
                    pXip = MXMT;

                    break;
                case FailureModes.BendingStrength:
                case FailureModes.StaticBending:
                case FailureModes.BendingCrackInitiation:
                    pXip = EXMT;

                    break;
                case FailureModes.Scuffing:
                case FailureModes.CrackInitiation:
                case FailureModes.Wear:
                case FailureModes.MicroPitting:
                case FailureModes.MacroPitting:
                default:
                    return null;
            }

            if (temperatureFactor == 1.0 && loadingRateFactor == 1.0)
            {
                return pXip; // unmodified
            }

            // if we get here, there's some temperature or strain rate wackiness, so modify the stress
            var result = new XIP();
            // XXMT and ECV call SGV with default factors, which takes the early return above, so
            // these nested calls do not recurse back into the scaling path.
            double staticLimitCycles = XXMT(failureMode),
                   kneeCycles = 0;

            // i counts the points consumed by the earlier runs, so each later run resumes with
            // Skip(i) exactly where the previous one stopped.
            var i = 0; // number of points changed so far

            // The first run takes leading points whose first coordinate passes XBP.OG against
            // staticLimitCycles, with tolerances 100 and 1e-9. These points are scaled by
            // loadingRateFactor only, so a stress of 1000 with a factor of 1.2 becomes 1200.
            foreach (var pnt in pXip.UPDG.TakeWhile(x => XBP.OG(x[0], staticLimitCycles, 100, 1e-9)))
            {
                result.UPDG.FGO(pnt.QOA, pnt.ROA * loadingRateFactor);
                i++;
            }

            kneeCycles = ECV(failureMode);

            // The second run continues until XBP.WG holds for kneeCycles against a point's first
            // coordinate. Each stress is multiplied by XIP.IHMT, which receives both factors, the
            // point's QOA and both cycle limits.
            foreach (var pnt in pXip.UPDG.Skip(i).TakeWhile(x => !XBP.WG(kneeCycles, x[0], 100, 1e-9)))
            {
                result.UPDG.FGO(pnt.QOA, pnt.ROA * XIP.IHMT(temperatureFactor, loadingRateFactor, pnt.QOA, staticLimitCycles, kneeCycles));
                i++;
            }

            // All remaining points are scaled by temperatureFactor alone. For example, a stress of
            // 500 with a factor of 0.9 is stored as 450.
            foreach (var pnt in pXip.UPDG.Skip(i))
            {
                result.UPDG.FGO(pnt.QOA, pnt.ROA * temperatureFactor);
            }

            return result;
        }

        /// <summary>
        /// Returns the permissible stress for N = infinity, not taking into account any temperature effects
        /// </summary>
        public double KXMT(FailureModes failureMode)
        {
            if (!GIP.KLRT.Contains(failureMode))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }

            if (failureMode == FailureModes.CrackInitiation)
            {
                throw new NotImplementedException("MinStressToCauseDamage not implemented for Crack Initiation.");
            }

            return SGV(failureMode).KXMT;
        }

        /// <summary>
        /// Reads KPDG from the cached contact curve, which is either the user curve or the default.
        /// It is virtual so subclasses can replace it.
        /// </summary>
        [SFL("N-0 (Contact)", MeasurementType.Cycles)]
        public virtual double UCV => MXMT.KPDG;

        [SFL("N-0 (Bending)", MeasurementType.Cycles)]
        public virtual double MCV => EXMT.KPDG;

        /// <summary>
        /// Delegates to ECV with ContactStrength, so the value comes from the unscaled contact
        /// curve.
        /// </summary>
        [SFL("N-C (Contact)", MeasurementType.Cycles)]
        public double CXMT => ECV(FailureModes.ContactStrength);

        [SFL("N-C (Bending)", MeasurementType.Cycles)]
        public double FXMT => ECV(FailureModes.BendingStrength);

        /// <summary>
        /// Number of cycles at which the curve transitions from finite life to infinite life
        /// Not temperature-corrected
        /// </summary>
        public virtual double ECV(FailureModes failureMode)
        {
            if (!GIP.KLRT.Contains(failureMode))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }

            var curve = SGV(failureMode);

            return curve.PPDG(curve.KXMT);
        }

        /// <summary>
        /// Works like ECV but converts the curve's NXMT stress. SGV uses the result as
        /// staticLimitCycles when scaling.
        /// </summary>
        public double XXMT(FailureModes failureMode)
        {
            if (!GIP.KLRT.Contains(failureMode))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }

            var curve = SGV(failureMode);
            return curve.PPDG(curve.NXMT);
        }

        /// <summary>
        /// Use this to get the the bending stress number or contact stress number at N = 1/C
        /// </summary>
        /// <param name="failureMode">FailureModes.BendingStrength or FailureModes.ContactStrength</param>
        public double AXMT(FailureModes failureMode)
        {
            if (failureMode != FailureModes.BendingStrength && failureMode != FailureModes.ContactStrength)
            {
                throw new InvalidOperationException("Only applies to Bending and Contact.");
            }

            return failureMode == FailureModes.BendingStrength ? BBO : NBO;
        }

        /// <summary>
        /// Use for static failure modes; Returns reported permissible stress at n = 1
        /// </summary>
        public virtual double FFV(FailureModes failureMode)
        {
            switch (failureMode)
            {
                case FailureModes.BendingCrackInitiation:
                    failureMode = FailureModes.BendingStrength;
                    break;

                case FailureModes.ContactCrackInitiation:
                    failureMode = FailureModes.ContactStrength;
                    break;
            }

            return SGV(failureMode).NXMT;
        }

        /// <summary>
        /// Returns the permissible stress of the material at N = <paramref name="cycles"/>
        /// for the failure mode <paramref name="failureMode"/>
        /// </summary>
        public double IXMT(double cycles, FailureModes failureMode)
        {
            if (!GIP.KLRT.Contains(failureMode))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }

            var curve = SGV(failureMode);

            var stress = curve.JPDG(cycles);

            return stress;
        }

        /// <summary>
        /// Returns the factor of safety for N = <paramref name="cycles"/>
        /// </summary>
        public double PXMT(double cycles, FailureModes failureMode)
        {
            return IXMT(cycles, failureMode) / AXMT(failureMode);
        }

        /// <summary>
        /// Reads NXMT from the cached contact curve, with CFV below doing the same for the bending
        /// curve. Both are virtual.
        /// </summary>
        public virtual double KFV => MXMT.NXMT;

        public virtual double CFV => EXMT.NXMT;

        /// <summary>
        /// The two bending modes return CFV, and every other mode returns KFV.
        /// </summary>
        public double NXMT(FailureModes failureMode)
        {
            return failureMode == FailureModes.BendingCrackInitiation || failureMode == FailureModes.BendingStrength ? CFV : KFV;
        }

        /// <summary>
        /// Curve checks run only when status.EHGT is false, and only for user curves that are
        /// switched on in a material that is not a GSG. Reading QXMT or JXMT here may first install
        /// the default curve.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);

            if (!status.EHGT)
            {
                if (!(this is GSG) && BCV)
                {
                    CheckSnCurve(status, QXMT, "bending");
                }

                if (!(this is GSG) && YCV)
                {
                    CheckSnCurve(status, JXMT, "contact");
                }
            }
        }

        /// <summary>
        /// A null curve is skipped. Each failed check adds its own message, so one curve can report
        /// all three problems, with curveKind filling the {0} placeholder.
        /// </summary>
        private void CheckSnCurve(HAL status, XIP curve, string curveKind)
        {
            if (curve == null)
            {
                return;
            }

            if (curve.UPDG.OPL)
            {
                status.ET(NoPointsMessage, curveKind);
            }

            if (!curve.UPDG.SPUG)
            {
                status.ET(NotDecreasingMessage, curveKind);
            }

            if (curve.UPDG.TTB)
            {
                status.ET(DuplicateCyclesMessage, curveKind);
            }
        }


        /// <summary>
        /// Reads through QXMT, so an empty bending curve is replaced by the default before the
        /// points are counted.
        /// </summary>
        [SFL("Number of Known Points for User SN-Curve (Bending Stress)")]
        [Browsable(false)]
        public int VXMT => QXMT.UPDG.Count;


        /// <summary>
        /// Counts through JXMT, with the same default substitution as the bending count.
        /// </summary>
        [Browsable(false)]
        [SFL("Number of Known Points for User SN-Curve for Contact Stress")]
        public int LXMT => JXMT.UPDG.Count;

        protected override bool OFV => true;

        /// <summary>
        /// Passes through every inherited entry first. Each point count is marked invalid when its
        /// user curve is not in use or the material is a GSG, and UWHT is always marked invalid.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var reportableProperty in base.invalidReportableProperties)
                {
                    yield return reportableProperty;
                }

                if (this is GSG || !BCV)
                {
                    yield return () => VXMT;
                }

                if (this is GSG || !YCV)
                {
                    yield return () => LXMT;
                }

                yield return () => UWHT;
            }
        }
    }

    /// <summary>
    /// Holds global damage and safety-factor bounds. Defaults are a safety factor from 1.1 to 1.8
    /// and damage from 0.01 to 0.03.
    /// </summary>
    [System.ComponentModel.Description("Gear Material Expert System Factor Settings")]
    public sealed class GTD : YJV
    {
        [BJV("MinSafetyFactor")]
        private double minSafetyFactor = 1.1;

        [BJV("MaxSafetyFactor")]
        private double maxSafetyFactor = 1.8;

        [BJV("MinDamage")]
        private double minDamage = 0.01;

        [BJV("MaxDamage")]
        private double maxDamage = 0.03;

        public GTD()
        {
        }

        public GTD(GTD source) : base(source)
        {
        }

        /// <summary>
        /// Fetches the shared settings instance through HQV.AHQG.GT&lt;GTD&gt;().
        /// </summary>
        public static GTD LYY => HQV.AHQG.GT<GTD>();

        [SFL("Maximum Damage", MeasurementType = MeasurementType.Damage)]
        public double WXMT { get => maxDamage; set => maxDamage = value; }

        [SFL("Minimum Damage", MeasurementType = MeasurementType.Damage)]
        public double YXMT { get => minDamage; set => minDamage = value; }

        [SFL("Maximum Safety Factor", MeasurementType.SafetyFactor)]
        public double BXMT { get => maxSafetyFactor; set => maxSafetyFactor = value; }

        [SFL("Minimum Safety Factor", MeasurementType.SafetyFactor)]
        public double ZXMT { get => minSafetyFactor; set => minSafetyFactor = value; }

        /// <summary>
        /// Name under which these settings are stored.
        /// </summary>
        protected override string fileName => "GearMaterialExpertSystemFactorSettings";

        public override UpdateRequirements DefaultUpdateRequirement => UpdateRequirements.None;
    }

    /// <summary>
    /// One element of a material composition with a percentage range. The fields tagged BJV are the
    /// ones the HRV and AUL helpers read and write.
    /// </summary>
    public sealed class DTD
    {
        [BJV("MinimumPercentage")]
        private double minimumPercentage;

        [BJV("MaximumPercentage")]
        private double maximumPercentage;

        [BJV("Element")]
        private MaterialElements element;

        public DTD(MaterialElements element, double minimumPercentage, double maximumPercentage)
        {
            this.minimumPercentage = minimumPercentage;
            this.maximumPercentage = maximumPercentage;
            this.element = element;
        }

        /// <summary>
        /// Fills the tagged fields from an existing XML element.
        /// </summary>
        public DTD(XmlElement xml)
        {
            HRV.UG(xml, this);
        }

        /// <summary>
        /// Copies the tagged fields from the source through AUL.MT.
        /// </summary>
        public DTD(DTD source)
        {
            AUL.MT(this, source);
        }

        /// <summary>
        /// Creates a MaterialCompositionItem child under parent and writes this item's fields into
        /// it.
        /// </summary>
        public void DT(XmlElement parent)
        {
            var item = HRV.WT(parent, "MaterialCompositionItem");
            AUL.ET(item, this, false, null);
        }

        public double UT { get => minimumPercentage; set => minimumPercentage = value; }

        public double MT { get => maximumPercentage; set => maximumPercentage = value; }

        public MaterialElements ET { get => element; set => element = value; }

        /// <summary>
        /// Returns only the element name, so two items for the same element with different ranges
        /// display identically.
        /// </summary>
        public override string ToString()
        {
            return ET.ToString();
        }
    }

    /// <summary>
    /// One stock size. The defaults are a diameter of 0.01 and a length of 1.0.
    /// </summary>
    public sealed class UTD
    {
        [BJV("Diameter")]
        private double diameter = 0.01;
        [BJV("Length")]
        private double length = 1.0;

        public UTD(double diameter, double length)
        {
            this.diameter = diameter; this.length = length;
        }

        public UTD()
        {
        }

        public UTD(UTD source)
        {
            AUL.MT(this, source);
        }

        public UTD(XmlElement xml)
        {
            HRV.UG(xml, this);
        }

        /// <summary>
        /// Creates a MaterialStockItem child under parent and writes the diameter and length into
        /// it.
        /// </summary>
        public void GT(XmlElement parent)
        {
            var item = HRV.WT(parent, "MaterialStockItem");
            AUL.ET(item, this, false, null);
        }

        /// <summary>
        /// DT exposes the length and UT exposes the diameter.
        /// </summary>
        public double DT { get => length; set => length = value; }

        public double UT { get => diameter; set => diameter = value; }

        /// <summary>
        /// With the defaults this gives "Length: 1; Diameter: 0.01".
        /// </summary>
        public override string ToString()
        {
            return $"Length: {DT}; Diameter: {UT}";
        }
    }

    /// <summary>
    /// Raw material carrying a cost per kilogram, a composition list and a stock list.
    /// </summary>
    [System.ComponentModel.Description("Raw Material")]
    public sealed class MTD : WGW
    {
        [BJV("CostPerKiloGram")]
        private double costPerKilogram;

        /// <summary>
        /// Both lists are readonly and exposed directly through HAMT and TAMT, so callers modify
        /// them in place rather than replacing them.
        /// </summary>
        private readonly List<DTD> composition = new List<DTD>();
        private readonly List<UTD> stock = new List<UTD>();

        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public MTD()
        {

        }

        public MTD(MTD source) : base(source)
        {
        }

        /// <summary>
        /// Both lists are cleared before filling, so reading into an existing object does not
        /// duplicate entries. Each child of Composition becomes a DTD and each child of Stock
        /// becomes a UTD.
        /// </summary>
        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);

            HAMT.Clear();
            foreach (var item in element["Composition"].Cast<XmlElement>())
            {
                composition.Add(new DTD(item));
            }

            TAMT.Clear();
            foreach (var item in element["Stock"].Cast<XmlElement>())
            {
                TAMT.Add(new UTD(item));
            }
        }

        /// <summary>
        /// Writes a Composition element and a Stock element, and each item adds its own child
        /// element beneath the matching one.
        /// </summary>
        protected override void YGO(XmlElement P)
        {
            base.YGO(P);

            var compositionElement = HRV.WT(P, "Composition");

            foreach (var item in HAMT)
            {
                item.DT(compositionElement);
            }

            var stockElement = HRV.WT(P, "Stock");

            foreach (var item in TAMT)
            {
                item.GT(stockElement);
            }
        }

        /// <summary>
        /// After the base comparison, both lists must have equal counts and pairwise equal items in
        /// the same order. The same items in a different order therefore compare unequal.
        /// </summary>
        public override bool AOO(XTW<YGW> P)
        {
            if (!base.AOO(P)) return false;
            var m = (MTD)P;
            if (m.HAMT.Count != HAMT.Count) return false;
            for (var i = 0; i < HAMT.Count; i++)
            {
                if (!AGV.ET(m.HAMT[i], HAMT[i])) return false;
            }

            if (m.TAMT.Count != TAMT.Count) return false;
            for (var i = 0; i < TAMT.Count; i++)
            {
                if (!AGV.ET(m.TAMT[i], TAMT[i])) return false;
            }

            return true;
        }

        [SFL("Cost Per Kilogram", MeasurementType = MeasurementType.CostPerMass)]
        public double SXMT { get => costPerKilogram; set => costPerKilogram = value; }

        public List<DTD> HAMT => composition;

        public List<UTD> TAMT => stock;
    }
}
