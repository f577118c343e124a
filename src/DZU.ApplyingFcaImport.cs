using CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessStockAndBacklash;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public partial class DZU
    {
        /// <summary>
        /// The gear's import of an FCA input (IYU.SIFT): the hob read from it leaves its protuberance
        /// on each flank as the stock for finishing, which becomes the gear's finish stock; a hob
        /// without protuberance cuts the finished flank, and the gear has none.
        /// </summary>
        public void LYFT(MCV P, VYD TT)
        {
            if (!(TT.OPV > 0))
            {
                LJET.RGXT = FinishStockType.None;
                return;
            }
            LJET.RGXT = FinishStockType.Design;
            LJET.WTXT.MeanAverage = new Overridable<double>(TT.OPV, true, null, null);
        }
    }
}
