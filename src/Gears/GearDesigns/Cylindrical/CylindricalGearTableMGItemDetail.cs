namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Cylindrical gear table mg item detail.
    /// </summary>
    [Description("Cylindrical Gear Table M G Item Detail")]
    public enum CylindricalGearTableMGItemDetail
    {
        /// <summary>
        /// Just the chart
        /// </summary>
        [Description("Chart")]
        Chart = 0,

        /// <summary>
        /// Just the report
        /// </summary>
        [Description("Report")]
        Report = 1,

        /// <summary>
        /// Report and chart
        /// </summary>
        [Description("Report And Chart")]
        ReportAndChart = 2
    }
}
