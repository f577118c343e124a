using System.Collections.Generic;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // Scuffing to AGMA 925-A03: its friction coefficient may be user defined, the constant from
    // the Kelley formula, or the variable one of Benedict and Kelley.
    public static class AGMAScuffingCalculation
    {
        public static List<ScuffingCoefficientOfFrictionMethods> SupportedScuffingCoefficientOfFrictionMethods =>
            new List<ScuffingCoefficientOfFrictionMethods>
            {
                ScuffingCoefficientOfFrictionMethods.UserDefinedConstant,
                ScuffingCoefficientOfFrictionMethods.CalculatedConstant,
                ScuffingCoefficientOfFrictionMethods.Variable
            };
    }
}
