/*
 * Configures chart controls for relief plots. P sets the titles of a relief-against-face-width
 * chart for one gear. TT turns a control into a surface plot seen from the top, or tilted in 3D,
 * with its axis titles and units. GT and DT supply the horizontal and vertical units TT uses.
 */
using CALLEMEX.Gears;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
    /// <summary>
    /// Chart set-up tools for load distribution relief plots.
    /// </summary>
    public static class ZTU
    {
        /// <summary>
        /// Sets labels and titles.
        /// </summary>
        public static void P(MathChartBaseControl chartControl, JCU gear, GearFlanks flank, string header)
        {
            MathChart chart = chartControl.Chart;

            chart.SetAxisMeasuredTitlesXY(
                "Face Width", SCV.SD,
                "Relief", SCV.SU
            );

            // The left axis title is the gear name followed by YDM.LYY.DWXT.
            chart.SetAxisTitle(CALLEMEXAxis.Left, gear.Name + " " + YDM.LYY.DWXT);

            chartControl.SetLegendHeader("Relief " + SCV.SU.QMQG.SymbolWithBrackets);
            chartControl.SetChartHeader(header, true);
        }

        /// <summary>
        /// Sets nevron chart up as a relief plot.
        /// </summary>
        public static void TT(MathChartBaseControl chartControl, bool useFaceWidthAxes, bool showIn3D, string horizontalTitle = null, string verticalTitle = null)
        {
            chartControl.SetChartTypeNoEvents(ChartTypes.Surface);
            MathChart chart = chartControl.Chart;
            chart.SetUp3DChart(true);

            chartControl.SetMargins(0, 0, 0, 0);
            chart.HideAxis(CALLEMEXAxis.I);
            chart.ResetAxisScaleLinear(CALLEMEXAxis.Bottom);
            chart.ResetAxisScaleLinear(CALLEMEXAxis.Left);
            chart.ResetAxisScaleLinear(CALLEMEXAxis.Right);

            // Null or whitespace titles fall back to defaults chosen by useFaceWidthAxes.
            if (string.IsNullOrWhiteSpace(horizontalTitle)) {
                horizontalTitle = useFaceWidthAxes ? "Face Width" : "H - along Face Width";
            }
            if (string.IsNullOrWhiteSpace(verticalTitle)) {
                verticalTitle = useFaceWidthAxes ? YDM.LYY.GWXT : "V - along Tooth Height";
            }

            GFV horizontalUnit = ZTU.GT();
            GFV verticalUnit = ZTU.DT(useFaceWidthAxes);

            chart.SetAxisMeasuredTitlesIJResult(horizontalTitle, horizontalUnit,
                                             verticalTitle, verticalUnit,
                                             "Relief", SCV.SU);

            // The top projection is set first; with showIn3D the tilted projection below replaces
            // it.
            chart.SetProjection3DTop();
            chart.SetAxisRound(CALLEMEXAxis.Bottom, false);
            chart.SetJAxisFlat90Left();
            chart.SetAxisRound(CALLEMEXAxis.Bottom, false);
            chart.SetAxisRound(CALLEMEXAxis.Left, false);

            if (showIn3D) {
                chart.SetProjection3DTilted();
                chart.ShowAxis(CALLEMEXAxis.Legend);
                chart.Control.Create3DZoomAndPerspectiveControls();
            } else {
                chart.Control.SetLegendFor2DCharts();
            }

            // The shared chart settings menu is added only for face width axes.
            if (useFaceWidthAxes) {
                chart.Control.AddSpecifySharedChartSettingsContextMenu();
            }
        }

        public static GFV GT()
        {
            return SCV.SD;
        }

        public static GFV DT(bool useFaceWidthAxes)
        {
            // Without face width axes both axes use SCV.SD; with them the vertical unit is
            // YDM.LYY.MWXT.
            GFV unit = !useFaceWidthAxes ? SCV.SD : YDM.LYY.MWXT;
            return unit;
        }
    }
}
