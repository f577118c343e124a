/*
 * An abstract gear-set rating tied to a load case and to the gear set design reached through MFW,
 * holding a stored power flow, its name, a static-failure flag and an optional specified name. The
 * load case comes from a constructor argument or from a "LoadCase" child element, and YGO writes
 * it back under that same element name. WDV compares the stored power flow with the design's
 * current one, and IsReadyToReport builds on it. ODV scales per-gear and per-mesh values by
 * per-design factors, then stores the design's current power flow so that later WDV checks compare
 * against it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Gear Set Rating"),]
    public abstract class CXG : PFG
    {
        public const string TPG = "Gear Set Drawing";

        [BJV("OriginalGearSetPowerFlowString"),]
        ZCG originalGearSetPowerFlow;

        [BJV("OriginalGearSetPowerFlowName")]
        String originalGearSetPowerFlowName;

        [BJV("StaticFailureModeOnly"),]
        bool staticFailureModeOnly;

        /// <summary>
        /// Readonly, so it is set only in the constructors; the XML constructor leaves it at its
        /// default when no "LoadCase" element is found.
        /// </summary>
        readonly LDU loadCase;

        readonly CKG parentAnalysis;

        [SFL("Rating", new UVL[] { }),]
        public abstract String
            DUC
        {
            get;
        }


        protected CXG(DCU P, LDU TT) : base(P, TT.HGGT)
        {
            loadCase = TT;
        }



        protected CXG(
            XmlElement P,
            DCU TT) : base(P, TT)
        {
            XmlElement loadCaseElement;
            // The load case is resolved through TT.DHL only when HRV.LT finds the "LoadCase" child
            // element.
            if (HRV.LT(P, "LoadCase", out loadCaseElement)) { LDU readLoadCase = TT.DHL(loadCaseElement) ; loadCase = readLoadCase; }
        }
        /// <summary>
        /// Chains to the first constructor with P.MFW, and is the only constructor that also
        /// records the parent analysis returned by KTV.
        /// </summary>
        protected CXG(CKG P, LDU TT) : this(P.MFW, TT)
        {
            this.parentAnalysis = P;
        }



        public CKG KTV => this.parentAnalysis;

        /// <summary>
        /// Casts every base entry to JXG and builds a new list on each access, so adding or
        /// removing items in the result leaves the base collection unchanged.
        /// </summary>
        public List<JXG>
            JTGT => base.JTGT.Cast<JXG>().ToList();


        protected override void YGO(XmlElement P)
        {
            base.YGO(P);

            KUL.MT(DDGT, P, "LoadCase");
        }

        public LDU
            DDGT => loadCase;

        [SFL("Name", new UVL[] { }),]
        public override String
            Name
        {
            get
            {
                // Without a design the name is fixed text; otherwise a non-empty specified name
                // wins, and the fallback joins three parts, e.g. full name "Box/Set1", name "Set1"
                // and load case "LC1" give "Box/Set1 (Set1) LC1".
                if (MFW == null)
                { return "Destroyed Shadow"; }
                else
                {
                    if (!string.IsNullOrEmpty(SpecifiedName)) { return SpecifiedName; }
                    return MFW.FullName + " (" + MFW.Name + ") " + DDGT.Name;
                }
            }
            set
            {
                SpecifiedName = value;
            }
        }

        [BJV("SpecifiedName"),]
        string SpecifiedName
        {
            get { return P; }
            set { P = value; }
        }


        public override string ToString()
        {
            return DDGT.Name;
        }


        [ExpandableProperty("Lubrication Detail", new UVL[] { }),]
        [System.ComponentModel.Browsable(false)]
        public BAP YUB => DDGT.YUB;


        public override Boolean WDV
        {
            get
            {
                // A stored power flow that ZCG.HRGT matches with null counts as valid before the
                // design is checked; after that, a missing design or one with errors is invalid.
                if (ZCG.HRGT(VDV, null))
                { return true; }

                if (MFW == null)
                { return false; }

                if (MFW.EHGT())
                { return false; }

                return ZCG.HRGT(LDV, VDV);
            }
        }

        public CXG BAGT(DCU P, JCU TT, double GT = 1)
        {
            // The factors are applied to the rating that MJY returns, and that rating is what the
            // caller receives.
            CXG rating = (CXG)MJY(P);

            Dictionary<JCU, Double> factors = P.RLRT(TT);

            // GT multiplies every factor, so with GT = 2 a factor of 1.5 acts as 3.
            rating.ODV(factors, GT);

            return rating;
        }


        public override ZCG LDV => MFW.LDV;

        public override ZCG VDV
        {
            get
            {
                return originalGearSetPowerFlow;
            }

            set
            {
                originalGearSetPowerFlow = value;
            }
        }

        public string ZAGT
        {
            get
            {
                return originalGearSetPowerFlowName;
            }

            set
            {
                originalGearSetPowerFlowName = value;
            }
        }


        public double HTO => DDGT.HTO;

        protected override void updateStatus(HAL status)
        {
            // When ZGGT is set, the status is left untouched; when the design has errors, its
            // status is passed in through FZRG in place of the base update.
            if (ZGGT)
            { return; }
            if (!MFW.EHGT())
            { base.updateStatus(status); }
            else
            {
                status.FZRG(((CALLEMEXObjectBase)MFW).Status);
                return;
            }
        }
        public CXG SAGT
        {
            get
            {
                return this;
            }
        }

        protected void
    HIGT(
        CustomTable P,
        GGL<CXG> TT)
        {
        }



        [System.ComponentModel.Browsable(false),
            NamedObjectList("Gear Ratings", new UVL[] { }, DoNotInspectDerivedPropertyReturnTypes = true)]
        public IReadOnlyList<YFG>
            NTGT => base.NTGT.Cast<YFG>().ToList();


        public YQE YAW
        {
            get
            {
                // Opens with the name as heading; the design warning and the rating warning are
                // checked separately, so both can appear, each framed by FRE entries.
                var report = new YQE(new object[] { SQE.BKPT(Name), });


                if (((CALLEMEXObjectBase)MFW).Status.EHGT)
                {
                    report.FGO(new FRE());
                    report.FGO(new SQE("Gear design is invalid!", Color.Red));
                    report.FGO(new FRE());
                }

                if (Status.EHGT)
                {
                    report.FGO(new FRE());
                    report.FGO(new SQE("Gear rating is invalid!", Color.Red));
                    report.FGO(new FRE());
                }
                return report;

            }
        }

        public Boolean NFGT
        {
            get { return staticFailureModeOnly; }
            set { staticFailureModeOnly = value; }
        }


        public override String JSO(FailureModes P)
        {
            return DUC;
        }


        double CalculateTotalReliability()
        {
            // Multiplies the ACGT of each gear rating, so 0.99 and 0.98 give 0.9702; with no gear
            // ratings the result stays 1.
            double reliability = 1;

            foreach (var gearRating in NTGT)
            {
                reliability *= gearRating.ACGT;
            }

            return reliability;
        }


        [SFL("Total Gear Set Reliability", (MeasurementType)34, new UVL[] { (UVL)84 }),
            System.ComponentModel.Description(@"Reliability including bending and contact for all the gears in the gear set. The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
        public double GIGT
        {
            get
            {
                return CalculateTotalReliability();
            }
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>>
            invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Total reliability is always listed, while ADGT is added only when MFW.QHL or
                // MFW.JHL is false.
                yield return () => GIGT;

                if (!MFW.QHL || !MFW.JHL)
                { yield return () => ADGT; }
            }
        }


        /// <summary>
        /// True when at least one mesh rating has GQB set; with no mesh ratings it is false.
        /// </summary>
        public bool XXGT => JTGT.Any(P => P.GQB);


        public override ELV IsReadyToReport()
        {
            // The checks run in order and the first failure decides the message: missing design,
            // invalid power flow (design errors or non-interchangeable), no loaded mesh, design
            // status errors, and only then the base check.
            if (MFW == null)
            {
                return new ELV(false, "");
            }
            else if (!WDV)
            {
                if (MFW.EHGT())
                {

                    return new ELV(false, "Gear set design \"" + MFW.Name + "\" has errors and cannot be rated");

                }
                else
                {
                    return new ELV(false, "Gear set design \"" + MFW.Name + "\" is not interchangeable with \"" + ZAGT + "\" for power flow analysis.  It has a different ratio or planetary configuration.");
                }
            }
            else if (!XXGT) { return new ELV(false, MFW.OYY + " is not loaded"); }
            else if (((CALLEMEXObjectBase)MFW).Status.EHGT)
            {
                return new ELV(false, "Rating Has Errors. See status window for more information.");
            }
            else
            {
                return base.IsReadyToReport();
            }
        }

        [SFL("Status Report", new UVL[] { }),]
        [VYV]
        public MRE DIGT
        {
            get
            {
                return SAGT.Status.QRB();
            }
        }

        public override void ODV(Dictionary<JCU, double> P, double TT = 1)
        {
            // Each factor is looked up by design key; a design absent from P makes the Dictionary
            // indexer throw KeyNotFoundException part way through, leaving earlier values already
            // scaled.
            foreach (var gearRating in NTGT)
            { gearRating.DDGT.QTRT *= P[gearRating.MFW] * TT; }

            foreach (var meshRating in JTGT)
            {
                // UGRT, MGRT and the gear QTRT are multiplied, while KTRT, CTRT, FTRT and XTRT are
                // divided: with a factor of 2 and TT = 1, QTRT 100 becomes 200 and KTRT 0.5
                // becomes 0.25.
                meshRating.DDGT.UGRT *= P[meshRating.DDGT.ITGT.MFW] * TT;
                meshRating.DDGT.MGRT *= P[meshRating.DDGT.PTGT.MFW] * TT;
                meshRating.DDGT.KTRT /= P[meshRating.ITGT.MFW] * TT;
                meshRating.DDGT.CTRT /= P[meshRating.ITGT.MFW] * TT;
                meshRating.DDGT.FTRT /= P[meshRating.PTGT.MFW] * TT;
                meshRating.DDGT.XTRT /= P[meshRating.PTGT.MFW] * TT;
            }
            // Stores the design's current power flow as the one WDV compares with from now on.
            VDV = MFW.LDV;
        }
    }
}
