/*
 * Defines the abstract rating for a gear set, which combines per-gear ratings (XFG) and per-mesh
 * ratings (AFG) into set-level results. Gear ratings come from NTGT, and mesh ratings from JTGT.
 * Most set-level safety factors are the minimum over all gears, while QFGT takes the largest gear
 * value. RFGT and KFGT pick the single gear with the highest or lowest value. The settings object
 * is either handed to IQV.XG at startup or built lazily through YDV the first time JFGT is read.
 * Subclasses supply load-case handling (ODV) and the abstract properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.Collections;
using CALLEMEX.Utility.Report;

namespace CALLEMEX
{
    [Description("Abstract Gear Set Rating")]
    public abstract class PFG : YRG, BJG, WJG, IEnumerable<ZQG>, HHV, OEV
    {
        /// <summary>
        /// Cached settings object, returned by JFGT and null until UTV runs at startup or YDV fills
        /// it.
        /// </summary>
        private PEU settings;

        #region Safety factors
        /// <summary>
        /// Titles and descriptions are paired constants so they can be used as attribute arguments
        /// on the Key Values properties below.
        /// </summary>
        public const string BAG = "Normalized Safety Factor for Fatigue and Static";
        public const string ZAG = "The minimum of contact and bending safety factors normalised against the requirement for both static and fatigue failure";

        public const string SAG = "Normalized Safety Factor for Fatigue";
        public const string HIG = "The minimum of contact and bending safety factors normalised against the requirement for fatigue failure";

        public const string TIG = "Normalized Safety Factor for Static";
        public const string GIG = "The minimum of contact and bending safety factors normalised against the requirement for static failure";

        public const string DIG = "Normalized Bending Safety Factor for Fatigue";
        public const string UIG = "The minimum of bending safety factors normalised against the requirement for fatigue failure";

        public const string MIG = "Normalized Contact Safety Factor for Fatigue";
        public const string EIG = "The minimum of contact safety factors normalised against the requirement for fatigue failure";

        public const string JIG = "Normalized Bending Safety Factor for Static";
        public const string QIG = "The minimum of bending safety factors normalised against the requirement for static failure";

        public const string RIG = "Normalized Contact Safety Factor for Static";
        public const string KIG = "The minimum of contact safety factors normalised against the requirement for static failure";

        public const string CIG = "Bending Safety Factor for Fatigue";
        public const string FIG = "Contact Safety Factor for Fatigue";
        public const string XIG = "Bending Safety Factor for Static";
        public const string AIG = "Contact Safety Factor for Static";
        #endregion

        public abstract void ODV(Dictionary<JCU, double> loadCases, double factor = 1d);

        public abstract ZCG VDV { get; set; }

        public abstract ZCG LDV { get; }

        public abstract bool WDV { get; }

        protected abstract PEU YDV();

        public abstract string JSO(FailureModes failureMode);

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected PFG(DCU parent, bool findNewObjectStore) : base(parent, findNewObjectStore)
        {

            // Trace.Assert only reports a null Status and does not stop construction, but a null
            // parent itself throws NullReferenceException here.
            System.Diagnostics.Trace.Assert(parent.Status != null, "Required for performance reasons. HasErrors and HasErrorsOrWarnings suck.");
        }

        /// <summary>
        /// This constructor loads from XML and does not make the Status check.
        /// </summary>
        protected PFG(XmlElement root, DCU store) : base(root, store) { }

        protected override void UTV(bool startup)
        {
            base.UTV(startup);

            // The settings field is passed by reference to IQV.XG only on the startup call; later
            // calls run only the base step.
            if (startup)
            {
                IQV.XG<PEU>(ref settings);
            }
        }

        #region IEnumerable<ZQG>
        public IEnumerator<ZQG> GetEnumerator()
        {
            // NTGT builds its list once when the loop starts, so each gear rating is yielded as a
            // ZQG from that snapshot.
            foreach (XFG gear in this.NTGT)
            {
                yield return gear;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// If settings is still null, it is built by YDV on the first read, and later reads return
        /// the same instance.
        /// </summary>
        public PEU JFGT
        {
            get
            {
                if (settings == null)
                    settings = YDV();
                return settings;
            }
        }

        /// <summary>
        /// Returns the largest ESO value among gears whose IHV contains the mode. Because the start
        /// value is 0, the result is 0 when no gear qualifies or when all values are negative. One
        /// NaN value makes the result NaN, since Math.Max propagates NaN.
        /// </summary>
        public double QFGT(FailureModes mode, GearFlanks flank, bool considerContact = true)
        {
            double best = 0;


            foreach (XFG gear in NTGT)
            {
                if (gear.IHV.Contains(mode))
                    best = Math.Max(best, gear.ESO(mode, flank, considerContact));
            }

            return best;
        }

        public XFG RFGT(FailureModes mode, GearFlanks flank)
        {
            double best = 0;
            // Defaults to the first gear, so it is returned when no gear supports the mode. An
            // empty gear list throws ArgumentOutOfRangeException.
            XFG bestGear = NTGT[0];
            foreach (XFG gear in NTGT)
            {
                if (gear.IHV.Contains(mode))
                {
                    // The Worst flank is scored with YJG.TT instead of a single-flank ESO.
                    double value = flank == GearFlanks.Worst ? YJG.TT(gear, mode) : gear.ESO(mode, flank, true);

                    // A strict comparison keeps the earlier gear on ties, so values 1.2, 1.5, 1.5
                    // select the second gear. NaN never wins.
                    if (best < value)
                    {
                        bestGear = gear;
                        best = value;
                    }
                }
            }

            return bestGear;
        }

        public XFG KFGT(FailureModes gearSetFailureMode, GearFlanks flank)
        {
            // Mirrors RFGT but keeps the gear whose HEO result has the lowest OVZ. Starting at
            // MaxValue lets any finite value replace it.
            double best = double.MaxValue;
            XFG bestGear = NTGT[0];
            foreach (XFG gear in NTGT)
            {
                if (gear.IHV.Contains(gearSetFailureMode))
                {
                    double value = gear.HEO(gearSetFailureMode, flank, true).OVZ;
                    if (best > value)
                    {
                        bestGear = gear;
                        best = value;
                    }
                }
            }

            return bestGear;
        }

        /// <summary>
        /// Set-level fatigue (JDV) and static (QDV) values are passed to YJG.TT with this whole set
        /// rather than with a single gear.
        /// </summary>
        public double JDV => YJG.TT(this, FailureModes.Fatigue);

        public double QDV => YJG.TT(this, FailureModes.Static);

        #region CFGT
        public CIP CFGT(FailureModes mode, GearFlanks flank = GearFlanks.Worst, bool considerContact = true)
        {
            RIP envelope = new RIP();

            // Each gear's HEO result for the mode and flank is fed into one RIP, and its CT is
            // returned.
            foreach (XFG gear in NTGT)
                envelope.ET(gear.HEO(mode, flank, considerContact));
            return envelope.CT;
        }

        /// <summary>
        /// The explicit WJG members send interface calls to CFGT and QFGT, so the set can be
        /// queried through the same interface calls as a gear.
        /// </summary>
        CIP WJG.HEO(FailureModes mode, GearFlanks flank, bool considerContact)
        {
            return CFGT(mode, flank, considerContact);
        }

        double WJG.ESO(FailureModes mode, GearFlanks flank, bool considerContact)
        {
            return QFGT(mode, flank, considerContact);
        }

        #endregion



        #region Collections and Vectors
        [Browsable(false)]
        [ExpandableProperty("Transmission Properties (Gears)", PropertyRestrictions.ReadOnly)]
        public JRG CDGT => MFW.CDGT;
        public override UZV JTV(CustomReporterDisplayTypes type)
        {
            // Only the property grid is shown MFW, and every other display type falls back to the
            // base result.
            if (type != CustomReporterDisplayTypes.PropertyGrid)
                return base.JTV(type);
            else
                return MFW;
        }

        /// <summary>
        /// A new list is built on every read, so each Key Values property casts Gears again. Cast
        /// throws InvalidCastException if an item is not an XFG.
        /// </summary>
        [Browsable(false)]
        [NamedObjectList("Gear Ratings", DoNotInspectDerivedPropertyReturnTypes = true)]
        public IReadOnlyList<XFG> NTGT => this.Gears.Cast<XFG>().ToList();
        #endregion

        #region Key Values

        /// <summary>
        /// The combined value is the smaller of the static and fatigue values: for example, IDGT
        /// 1.1 and ADGT 0.9 give 0.9.
        /// </summary>
        [Description(ZAG), SFL(BAG, MeasurementType.Percentage)]
        public double XDGT => Math.Min(IDGT, ADGT);

        /// <summary>
        /// Enumerable.Min throws InvalidOperationException when there are no gears and returns NaN
        /// if any gear value is NaN.
        /// </summary>
        [SFL(SAG, MeasurementType.Percentage), Description(HIG)]
        public double ADGT => NTGT.Min(x => x.ADGT);

        [Description(GIG), SFL(TIG, MeasurementType.Percentage)]
        public double IDGT => NTGT.Min(x => x.IDGT);

        /// <summary>
        /// The set-level names differ from the gear members they take the minimum of: PDGT reads
        /// ICGT, NDGT reads PCGT, ODGT reads NCGT and VDGT reads OCGT.
        /// </summary>
        [Description(UIG), SFL(DIG, MeasurementType.Percentage)]
        public double PDGT => NTGT.Min(x => x.ICGT);

        [SFL(JIG, MeasurementType.Percentage), Description(QIG)]
        public double NDGT => NTGT.Min(x => x.PCGT);

        [SFL(MIG, MeasurementType.Percentage), Description(EIG)]
        public double ODGT => NTGT.Min(x => x.NCGT);

        [Description(KIG), SFL(RIG, MeasurementType.Percentage)]
        public double VDGT => NTGT.Min(x => x.OCGT);

        /// <summary>
        /// Minimum safety factor for standard fatigue bending
        /// </summary>
        [SFL(CIG, "S<sub>F</sub>", MeasurementType.SafetyFactor, StringToDisplayIfNaN = "Not Rateable"), Description("The minimum of bending fatigue safety factors for all gears")]
        public double UKGT => NTGT.Min(x => x.UKGT);

        /// <summary>
        /// Minimum safety factor for standard fatigue contact
        /// </summary>
        [SFL(FIG, "S<sub>H</sub>", MeasurementType.SafetyFactor, StringToDisplayIfNaN = "Not Rateable"), Description("The minimum of contact fatigue safety factors for all gears")]
        public double MKGT => NTGT.Min(x => x.MKGT);
        /// <summary>
        /// A NaN result, for example one from an unrateable gear, is displayed as "Not Rateable"
        /// instead of a number.
        /// </summary>
        [SFL(XIG, "S<sub>F</sub>", MeasurementType.SafetyFactor, StringToDisplayIfNaN = "Not Rateable"), Description("The minimum of static bending fatigue safety factors for all gears")]
        public double EKGT => NTGT.Min(x => x.EKGT);

        /// <summary>
        /// Minimum safety factor for steady contact
        /// </summary>
        [SFL(AIG, "S<sub>H</sub>", MeasurementType.SafetyFactor, StringToDisplayIfNaN = "Not Rateable"), Description("The minimum of static contact fatigue safety factors for all gears")]
        public double JKGT => NTGT.Min(x => x.JKGT);

        /// <summary>
        /// The flag is forwarded to every mesh rating, which is read from a freshly built JTGT
        /// list.
        /// </summary>
        public void PDV(bool value)
        {
            foreach (AFG mesh in JTGT)
                mesh.PDV(value);
        }
        #endregion

        #region Gear Outputs
        /// <summary>
        /// Minimum gear reliability for all gears
        /// </summary>
        [SFL("Total Gear Reliability", MeasurementType.Probability, StringToDisplayIfNaN = "Not Rateable"), Description("The minimum of total gear reliability for all gears")]
        public double ACGT => NTGT.Min(x => x.ACGT);
        #endregion Safety Checks

        #region Collection Properties
        /// <summary>
        /// For each set of mating gears
        /// </summary>
        [NamedObjectList("Gear Mesh Ratings", DoNotInspectDerivedPropertyReturnTypes = true)]
        public IReadOnlyList<AFG> JTGT => Meshes.Cast<AFG>().ToList();

        #endregion
    }
}
