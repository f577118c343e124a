using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;

namespace CALLEMEX
{
    public abstract class CylindricalGear : Gear
    {
        public abstract string Name { get; }

        /// <summary>
        /// The micro geometry of the gear (JQM, as DZU.IKL gives it), whose tolerance charts and
        /// reports the gear shows.
        /// </summary>
        protected abstract JQM MicroGeometry { get; }

        public static void SetUpToleranceChart(MathChartBaseControl chart) => JQM.GJAT(chart);

        public void AddToleranceChartToNode(MathChartBaseControl chart, MicroGeometryProfileToleranceCharts category) => MicroGeometry.AJAT(chart, category);

        public void AddToleranceChartToNode(MathChartBaseControl chart, MicroGeometryLeadToleranceCharts category) => MicroGeometry.AJAT(chart, category);

        public SWV ExportToleranceReport(MicroGeometryProfileToleranceCharts category, string title) => MicroGeometry.JQAT(category, title);

        public SWV ExportToleranceReport(MicroGeometryLeadToleranceCharts category, string title) => MicroGeometry.JQAT(category, title);
    }
}
