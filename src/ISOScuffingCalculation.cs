using System.Collections.Generic;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // Scuffing to ISO/TS 6336-20 and -21: the mean coefficient of friction is user defined or the
    // constant the standard calculates (0.045 (w_Bt K_Bγ / (v_ΣC ρ_redC))^0.2 X_L X_R).
    public static class ISOScuffingCalculation
    {
        public static List<ScuffingCoefficientOfFrictionMethods> SupportedScuffingCoefficientOfFrictionMethods =>
            new List<ScuffingCoefficientOfFrictionMethods>
            {
                ScuffingCoefficientOfFrictionMethods.UserDefinedConstant,
                ScuffingCoefficientOfFrictionMethods.CalculatedConstant
            };
    }
}
