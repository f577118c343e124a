/*
 * Exposes seven contact chart results of one gear as reportable properties, one per
 * ContactResultType. Every property read calls the shared helper again, which hands the stored
 * analysis and gear data to analysis.MAQT. The constructor must supply both objects before any
 * property is read.
 */
using CALLEMEX.Gears.LTCA;
using CALLEMEX.Utility.Property;
using System;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Gear LTCA Contact Chart Data As Text File")]
    public class GearLtcaContactChartTextExport : DynamicReportableProperty
    {
        private GTU analysis;
        private PHU gearData;

        /// <summary>
        /// Both references are stored without a null check, so a null argument fails only when a
        /// property is first read.
        /// </summary>
        public GearLtcaContactChartTextExport(GTU analysis, PHU gearData)
        {
            this.analysis = analysis;
            this.gearData = gearData;
        }

        [SFL("Max Pressure")]
        public FOV MaxPressure => GetContactChart(ContactResultType.MaxPressure);

        [SFL("Force per Unit Length")]
        public FOV ForcePerUnitLength => GetContactChart(ContactResultType.ForcePerUnitLength);

        [SFL("Hertzian Contact Half Width")]
        public FOV HertzianContactHalfWidth => GetContactChart(ContactResultType.HertzianContactHalfWidth);

        [SFL("Max Shear Stress")]
        public FOV MaxShearStress => GetContactChart(ContactResultType.MaxShearStress);

        [SFL("Depth of Max Shear Stress")]
        public FOV DepthOfMaxShearStress => GetContactChart(ContactResultType.DepthOfMaxSheerStress);

        [SFL("Total Deflection for Mesh")]
        public FOV TotalDeflection => GetContactChart(ContactResultType.TotalDeflection);

        [SFL("Gap Between Loaded Flanks - Transverse")]
        public FOV GapBetweenLoadedFlanksTransverse => GetContactChart(ContactResultType.GapBetweenLoadedFlanksTransverse);

        /// <summary>
        /// The only part that varies between the seven properties is the result type passed in.
        /// </summary>
        protected FOV GetContactChart(ContactResultType resultType)
        {
            // The chart title joins the gear's Name with JMV.ZT's text for the result type; for a
            // gear named Pinion it reads "Pinion Contact Chart (" then that text then ")".
            return analysis.MAQT(gearData.MFW, resultType, analysis.FVV, gearData.MFW.Name + " Contact Chart (" + JMV.ZT(resultType) + ")");
        }
    }
}
