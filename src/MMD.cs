/*
 * Wraps a WIU mesh config and exposes its base parts re-typed as QMD, ODD and YDD, plus the two
 * TMD flank configs reached through RAMT. It checks that the wheel cutter's two blade angles, TMCT
 * and GMCT, sum to twice ZHET.SML. When they don't, it records a status entry carrying two
 * single-angle fixes. It also builds several YQE reports, each exposed as an MRE property tagged
 * with a report title. A BMD library is created on first use and kept in the shared Cache.
 */
namespace CALLEMEX
{
    using CALLEMEX.Gears.GearDesigns.Conical;
    using CALLEMEX.Gears.Manufacturing.Bevel;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Translation;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Xml;

    [Description("Conical Mesh Manufacturing Config")]
    public sealed class MMD : CALLEMEX.ATD
    {
        public MMD(WIU P, QMD TT) : base(P, TT)
        {
        }

        public MMD(XmlElement P, WIU TT, QMD GT) : base(P, TT, GT)
        {
        }
        /// <summary>
        /// Message attached by SHET when the blade-angle sum check in PZMT fails.
        /// </summary>
        private static readonly TranslatableString0Parameters RND = (TranslatableString0Parameters)"Sum of Wheel Cutter's blade angles must be equal to twice the Average Pressure Angle.";
        public new LNU ZHET
        {
            get
            {
                // Same object SHET reads through CAMT.MFW, so the SML used by the check and the
                // AXCT skip flag come from one source.
                return CAMT.MFW;
            }
        }
        public new QMD CAMT
        {
            get
            {
                return (QMD)base.CAMT;
            }
        }
        public new ODD RAMT
        {
            get
            {
                return (ODD)base.RAMT;
            }
        }
        [CALLEMEX.Utility.Property.ExpandableProperty("Wheel Config")]
        [Browsable(false)]
        public new YDD MIMT
        {
            get
            {
                return (YDD)base.MIMT;
            }
        }

        /// <summary>
        /// The reports in GTET label XIMT as the pinion concave flank and AIMT as the convex flank.
        /// </summary>
        public override FTD UXV => XIMT;

        public override FTD MXV => AIMT;

        public TMD XIMT
        {
            get
            {
                return RAMT.XIMT;
            }
        }

        public TMD AIMT
        {
            get
            {
                return RAMT.AIMT;
            }
        }

        public BMD VPMT
        {
            get
            {
                // Repeat reads return the BMD stored on the first read, so every report shares one
                // library instance.
                string key = "Library";
                BMD library;
                if (!Cache.TryGetValue(key, out library))
                {
                    Cache[key] = library = new BMD(this);
                }
                return library;
            }
        }
        public bool PZMT
        {
            get
            {
                // Passes the blade-angle sum and twice SML to XBP.WG, matching the rule in RND;
                // for example, TMCT 18 and GMCT 22 with SML 20 both give 40.
                return XBP.WG(MIMT.IWMT.TMCT + MIMT.IWMT.GMCT, 2 * ZHET.SML);
            }
        }
        protected override void updateStatus(HAL status)
        {
            // Base status comes first. The blade-angle check is skipped when CMUT.EHGT() is true.
            // The RAMT and MIMT statuses are folded in afterwards in every case.
            base.updateStatus(status);
            if (!CMUT.EHGT())
            {
                SHET(status);
            }
            status.FZRG(RAMT.Status);
            status.FZRG(MIMT.Status);
        }
        private void SHET(HAL P)
        {
            // When AXCT is set, no blade-angle entry is recorded even if the sum is off.
            if (CAMT.MFW.AXCT)
            {
                return;
            }
            if (!PZMT)
            {
                // The entry gets ATET as YBRG, so the two proposed fixes travel with the message.
                WXL WXL = PXL.ET(P, RND);
                WXL.YBRG = ATET;
            }
        }

        public YQE HTET(bool P)
        {
            YQE report = new YQE();
            // Library output for the wheel's DAMT comes first, then RAMT's XWMT for its own DAMT;
            // P chooses between the with and without added ease-off variants, per FTET and XTET.
            report.FGO(VPMT.QJ(false, MIMT.DAMT));
            report.PKPT(RAMT.XWMT(RAMT.DAMT, P));
            return report;
        }
        public YQE TTET
        {
            get
            {
                YQE report = MIMT.PWMT("Wheel Cutter Parameters");
                // Appends LWMT's NT output, keyed by the wheel settings title MND, after the
                // cutter parameters section.
                report.FGO(MIMT.LWMT.NT.NT(MND));
                return report;
            }
        }
        public YQE GTET
        {
            get
            {
                YQE report = new YQE();
                string notice = "has an Additional ease off surface specified. These machine settings are settings only for the nominal surface not including the additional ease off.";
                // Each flank is handled only when its QZMT.CVMT is set. The red notice is added
                // only when that flank's NAMT.WUGT also holds, and it always precedes the LAV
                // content.
                if (XIMT.QZMT.CVMT)
                {
                    if(XIMT.NAMT.WUGT)
                        report.FGO(new JRE($"{Environment.NewLine}Pinion Concave Flank {notice}", Color.Red));
                    report.FGO(XIMT.QZMT.LAV);
                }
                if (AIMT.QZMT.CVMT)
                {
                    if (AIMT.NAMT.WUGT)
                        report.FGO(new JRE($"{Environment.NewLine}Pinion Convex Flank {notice}", Color.Red));
                    report.FGO(AIMT.QZMT.LAV);
                }
                return report;
            }
        }
        public YQE DTET(bool P)
        {
            YQE report = new YQE();
            // Concave flank first, then convex; P true gives the variant with the added ease-off
            // surface, per JTET and QTET.
            report.FGO(XIMT.FHET(P));
            report.FGO(AIMT.FHET(P));
            return report;
        }
        public YQE DWMT
        {
            get
            {
                YQE report = new YQE();
                report.FGO(RAMT.TWMT);
                report.FGO(RAMT.GWMT);
                return report;
            }
        }
        public YQE UTET
        {
            get
            {
                YQE report = new YQE();
                // This report exists only for the CALLEMEX calculation method.
                if (CAMT.WTET == ConicalMachineSettingCalculationMethods.CALLEMEX)
                {
                    // When all four machine types are PhoenixStyle, the report is returned empty.
                    if (MIMT.HYMT.JPMT == MachineTypes.PhoenixStyle
                        && MIMT.GYMT.JPMT == MachineTypes.PhoenixStyle
                        && RAMT.SLMT.JPMT == MachineTypes.PhoenixStyle
                        && RAMT.BLMT.JPMT == MachineTypes.PhoenixStyle)
                    {
                        return report;
                    }
                    // Only UnCoupled settings are collected. OLMT and VLMT also need their flank's
                    // CVMT, and YLMT needs BGET.
                    List<NUD> settings = new List<NUD>();
                    if (RAMT.BLMT.JPMT == MachineTypes.UnCoupled)
                    {
                        if (XIMT.QZMT.CVMT)
                        {
                            settings.Add(RAMT.OLMT);
                        }
                        if (AIMT.QZMT.CVMT)
                        {
                            settings.Add(RAMT.VLMT);
                        }
                    }
                    if (RAMT.YLMT.BGET && RAMT.SLMT.JPMT == MachineTypes.UnCoupled)
                    {
                        settings.Add(RAMT.YLMT.FGET);
                    }
                    if (MIMT.HYMT.JPMT == MachineTypes.UnCoupled)
                    {
                        settings.Add(MIMT.NWMT);
                    }
                    if (MIMT.GYMT.JPMT == MachineTypes.UnCoupled)
                    {
                        settings.Add(MIMT.OWMT);
                    }
                    // The gathered settings, in the order added, become one table.
                    LRE table = NUD.XG(settings.ToArray());
                    report.FGO(table);
                }
                else
                {
                    report.FGO(new JRE("Actual Cradle Style Machine Settings Report is not available when calculation method is not CALLEMEX. ", Color.Red));
                }
                return report;
            }
        }

        /// <summary>
        /// These constants hide base members of the same name and match the SFL titles on the
        /// properties below.
        /// </summary>
        public new const string HND = "Conventions";
        [VYV]
        [SFL("Conventions")]
        public new MRE MTET
        {
            get
            {
                return HQD.KG;
            }
        }

        public new const string TND = "Finish Stock Report";
        [VYV]
        [SFL("Finish Stock Report")]
        public MRE ETET
        {
            get
            {
                return DWMT;
            }
        }

        public new const string GND = "Ease Off Report With Added Ease Off Surface";
        [VYV]
        [SFL("Ease Off Report With Added Ease Off Surface")]
        public new MRE JTET
        {
            get
            {
                return DTET(true);
            }
        }

        public new const string DND = "Ease Off Report Without Added Ease Off Surface";
        [VYV]
        [SFL("Ease Off Report Without Added Ease Off Surface")]
        public new MRE QTET
        {
            get
            {
                return DTET(false);
            }
        }

        public const string UND = "Pinion Basic Machine Settings";
        [VYV]
        [SFL("Pinion Basic Machine Settings")]
        public MRE RTET
        {
            get
            {
                return GTET;
            }
        }

        public const string MND = "Wheel Basic Machine Settings";
        [VYV]
        [SFL("Wheel Basic Machine Settings")]
        public MRE KTET
        {
            get
            {
                return TTET;
            }
        }

        public const string END = "Actual Cradle Style Machine Settings";
        [VYV]
        [SFL("Actual Cradle Style Machine Settings")]
        public MRE CTET
        {
            get
            {
                return UTET;
            }
        }

        public const string JND = "Measurements With Added Ease Off Surface";
        [VYV]
        [SFL("Measurements With Added Ease Off Surface")]
        public new MRE FTET
        {
            get
            {
                return HTET(true);
            }
        }

        public const string QND = "Measurements Without Added Ease Off Surface";
        [VYV]
        [SFL("Measurements Without Added Ease Off Surface")]
        public new MRE XTET
        {
            get
            {
                return HTET(false);
            }
        }


        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base entries are passed through first.
                foreach (var c in base.invalidReportableProperties)
                {
                    yield return c;
                }
                // CIMT is marked invalid only when neither flank has WUGT, the flag that GTET
                // treats as an added ease-off surface.
                if (!(XIMT.NAMT.WUGT || AIMT.NAMT.WUGT))
                {
                    yield return () => CIMT;
                }
            }
        }


        private System.Collections.Generic.IEnumerable<SPV> ATET()
        {
            // Each fix keeps the other blade angle fixed and solves for this one; with SML 20,
            // TMCT 18 and GMCT 25, requiredTmct is 15 and requiredGmct is 22.
            double requiredTmct = (2 * ZHET.SML - MIMT.IWMT.GMCT);
            double requiredGmct = (2 * ZHET.SML - MIMT.IWMT.TMCT);
            // The two fixes are alternatives: applying either one makes the sum equal 2 * SML.
            return
            new AOV[]
            {
                    PropertyFixes.Create<NJD, double, double>(MIMT.IWMT, (x => x.TMCT), requiredTmct),
                    PropertyFixes.Create<NJD, double, double>(MIMT.IWMT, (x => x.GMCT), requiredGmct)
            };
        }
    }
}
