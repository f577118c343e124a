using CALLEMEX.Gears.LTCA;

namespace CALLEMEX
{
    /// <summary>
    /// Display names of cylindrical gear data sources.
    /// </summary>
    public static class WTU
    {
        /// <summary>
        /// Returns the display name of the data source for the given material.
        /// </summary>
        public static string P(this CylindricalDataSource dataSource, BLG material)
        {
            // The default data source shows a material dependent name, one fixed name for WYG and
            // EYG materials and PLG.LYY.DUC for all others.
            if (dataSource == default(CylindricalDataSource)) {
                if (material is WYG || material is EYG) {
                    return "VDI 2736:2014";
                }
                return PLG.LYY.DUC;
            }
            return JMV.ZT<CylindricalDataSource>(dataSource);
        }
    }
}
