/*
 * Reports one gear of a meshed conical pair from a shared QGU analysis: name, torque, FE
 * stiffness, root stresses and contact charts. The isWheel flag, fixed at construction, makes
 * every getter read the wheel-side members (ITGT, LBQT, SXQT) when true and the pinion-side ones
 * (PTGT, WBQT, ZXQT) otherwise. Chart objects are built on first access and then cached. The
 * invalidReportableProperties sequence lists the properties the analysis flags cannot support, so
 * they can be hidden.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Property;
namespace CALLEMEX
{
    [Description("Conical Meshed Gear Load Distribution Analysis")]
    public sealed class HGU : DynamicReportableProperty, OEV
    {
        private readonly QGU analysis;
        /// <summary>
        /// Readonly, so the gear chosen here stays the same for the object's lifetime, and the
        /// cached chart objects always belong to that gear.
        /// </summary>
        private readonly bool isWheel;
        /// <summary>
        /// Stays null until PCQT is first read; HLQT uses the same pattern with
        /// contactChartsTextFile.
        /// </summary>
        private HQU contactCharts;
        private DQU contactChartsTextFile;
        public HGU(QGU analysis, bool isWheel)
        {
            this.analysis = analysis;
            this.isWheel = isWheel;
        }
        [ReportableProperty("Name")]
        public string Name
        {
            get
            {
                if (!isWheel)
                {
                    return analysis.PTGT.Name;
                }
                else
                {
                    return analysis.ITGT.Name;
                }
            }
        }
        public override string ToString()
        {
            return Name;
        }
        [ReportableProperty("Torque", MeasurementType.Torque)]
        public double TZO
        {
            get
            {
                if (!isWheel)
                {
                    // Torque comes from the DDGT member of the analysis, with WBQT for the
                    // non-wheel gear and LBQT for the wheel.
                    return analysis.DDGT.WBQT;
                }
                else
                {
                    return analysis.DDGT.LBQT;
                }
            }
        }
        [ReportableProperty("Estimated Gear Stiffness From FE Model", MeasurementType.Stiffness)]
        public double WVQT
        {
            get
            {
                if (!isWheel)
                {
                    // Stiffness is read directly from the analysis, ZXQT for the non-wheel gear
                    // and SXQT for the wheel; it is listed as invalid unless both AXQT and KXQT
                    // are true.
                    return analysis.ZXQT;
                }
                else
                {
                    return analysis.SXQT;
                }
            }
        }
        [ReportableProperty("Maximum Von Mises Root Stress (Tension Side)", MeasurementType.Stress)]
        public double YVQT
        {
            get
            {
                // The four root-stress getters share one YIQT.LT call and differ only in its
                // arguments: the gear's MFW, the side (PXQT for tension, NXQT for compression) and
                // the stress type (von Mises or first principal stress).
                double YVQT;
                if (isWheel)
                {
                    YVQT = analysis.YIQT.LT(analysis.ITGT.MFW, analysis.PXQT, StressResultsType.Stress_von_Mises);
                }
                else
                {
                    YVQT = analysis.YIQT.LT(analysis.PTGT.MFW, analysis.PXQT, StressResultsType.Stress_von_Mises);
                }
                return YVQT;
            }
        }
        [ReportableProperty("Maximum Von Mises Root Stress (Compression Side)", MeasurementType.Stress)]
        public double BVQT
        {
            get
            {
                double BVQT;
                if (isWheel)
                {
                    BVQT = analysis.YIQT.LT(analysis.ITGT.MFW, analysis.NXQT, StressResultsType.Stress_von_Mises);
                }
                else
                {
                    BVQT = analysis.YIQT.LT(analysis.PTGT.MFW, analysis.NXQT, StressResultsType.Stress_von_Mises);
                }
                return BVQT;
            }
        }
        [ReportableProperty("Max Tensile Principal Root Stress (Tension Side)", MeasurementType.Stress)]
        public double ZVQT
        {
            get
            {
                double ZVQT;
                if (isWheel)
                {
                    ZVQT = analysis.YIQT.LT(analysis.ITGT.MFW, analysis.PXQT, StressResultsType.Principal_Stress_1);
                }
                else
                {
                    ZVQT = analysis.YIQT.LT(analysis.PTGT.MFW, analysis.PXQT, StressResultsType.Principal_Stress_1);
                }
                return ZVQT;
            }
        }
        [ReportableProperty("Max Tensile Principal Root Stress (Compression Side)", MeasurementType.Stress)]
        public double SVQT
        {
            get
            {
                double SVQT;
                if (isWheel)
                {
                    SVQT = analysis.YIQT.LT(analysis.ITGT.MFW, analysis.NXQT, StressResultsType.Principal_Stress_1);
                }
                else
                {
                    SVQT = analysis.YIQT.LT(analysis.PTGT.MFW, analysis.NXQT, StressResultsType.Principal_Stress_1);
                }
                return SVQT;
            }
        }
        [ExpandableProperty("Contact Charts")]
        public HQU PCQT
        {
            get
            {
                if (contactCharts == null)
                {
                    // The gear is picked only on the first read, because later reads return the
                    // cached HQU and skip this branch.
                    MGU gear = isWheel ? analysis.ITGT : analysis.PTGT;
                    contactCharts = new HQU(analysis, gear);
                }
                return contactCharts;
            }
        }
        [ExpandableProperty("Contact Charts As Text File", PropertyRestrictions.DataReferenceProperty)]
        public DQU HLQT
        {
            get
            {
                if (contactChartsTextFile == null)
                {
                    MGU gear = isWheel ? analysis.ITGT : analysis.PTGT;
                    contactChartsTextFile = new DQU(analysis, gear);
                }
                return contactChartsTextFile;
            }
        }
        /// <summary>
        /// Each yielded lambda names a property the analysis cannot supply in its current state.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // The base class entries are yielded first, and this class's conditions add to
                // them.
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (!analysis.AXQT || !analysis.KXQT)
                {
                    // Estimated stiffness needs both AXQT and KXQT; if either is false, WVQT is
                    // listed.
                    yield return () => WVQT;
                }
                if (!analysis.JDGT)
                {
                    // Both chart forms depend on the single JDGT flag, so they are listed or kept
                    // together.
                    yield return () => PCQT;
                    yield return () => HLQT;
                }
                // Each side has its own stress flag, RAQT for the wheel and KAQT for the other
                // gear, so one gear's stresses can be hidden while the other's stay valid.
                if (!(isWheel ? analysis.RAQT : analysis.KAQT))
                {
                    yield return () => BVQT;
                    yield return () => YVQT;
                    yield return () => SVQT;
                    yield return () => ZVQT;
                }
            }
        }
    }
}
