/*
 * Exposes, for this NND-derived routine, a read-only flag taken from the inherited LTJT.
 */
using System.ComponentModel;
using System.Linq.Expressions;

using CALLEMEX.MastaAPIUtility;

using CALLEMEX.MathUtility;
using CALLEMEX.UtilityGUI;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
    /// <summary>
    /// Routine for calculating gear mounting errors.
    /// </summary>
    [System.ComponentModel.Description("Gear Mounting Error")]
    public sealed class YID : NND
    {
        /// <summary>
        /// There is no setter, so the value changes only through LTJT.
        /// </summary>
        public bool ZSET
        {
            get
            {
                return LTJT;
            }
        }
    }
}
