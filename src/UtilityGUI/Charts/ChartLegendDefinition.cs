/*
 * Legend settings; a new legend is visible, with EWQG set, JWQG Right and CWQG RowsOnly.
 */
namespace CALLEMEX.UtilityGUI.Charts
{
    public class ChartLegendDefinition
    {
        public bool Visible { get; set; } = true;
        public bool EWQG { get; set; } = true;
        public LegendPosition JWQG { get; set; }
        public LegendExpandMode CWQG { get; set; }
    }
}
