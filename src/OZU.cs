using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// The tooth thicknesses a cylindrical gear FE model can be meshed at, as the names listed
    /// for "Thickness for Analyses": all three when the manufacturing configuration finishes
    /// the gear to a tolerance, else the average alone.
    /// </summary>
    public static class OZU
    {
        private static IEnumerable<TolerancedMetalMeasurements> Choices(bool P) => P
            ? (IEnumerable<TolerancedMetalMeasurements>)Enum.GetValues(typeof(TolerancedMetalMeasurements))
            : new[] { TolerancedMetalMeasurements.AverageThickness };

        /// <summary>The names of the thicknesses to choose from.</summary>
        public static List<string> QT(bool P) => Choices(P).Select(choice => choice.ZT()).ToList();

        /// <summary>The name of the thickness P, or of the average one when P is not a choice.</summary>
        public static string JT(TolerancedMetalMeasurements P, bool TT) =>
            (Choices(TT).Contains(P) ? P : TolerancedMetalMeasurements.AverageThickness).ZT();

        /// <summary>The thickness of the name P.</summary>
        public static TolerancedMetalMeasurements RT(string P) =>
            ((IEnumerable<TolerancedMetalMeasurements>)Enum.GetValues(typeof(TolerancedMetalMeasurements))).First(choice => choice.ZT() == P);
    }
}
