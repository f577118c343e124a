using CALLEMEX.Gears.LTCA;

namespace CALLEMEX
{
    /// <summary>
    /// Contact charts as text files, under the names of the generated chart classes.
    /// </summary>
    public class DQU : GearLtcaContactChartTextExport
    {
        public DQU(GTU analysis, PHU gearData) : base(analysis, gearData)
        {
        }

        protected FOV GetTooth(ContactResultType P) => GetContactChart(P);
    }
}
