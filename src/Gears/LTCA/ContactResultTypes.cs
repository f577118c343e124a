/*
 * Builds each group lazily with yield return, so every call makes a new iterator and caches
 * nothing.
 */
using System.Collections.Generic;

namespace CALLEMEX.Gears.LTCA
{
    /// <summary>
    /// Groups of contact result types: those that only cylindrical gears have, and the scuffing
    /// results of each rating standard.
    /// </summary>
    public static class ContactResultTypes
    {
        /// <summary>
        /// Yields 18 types in a fixed order: seven cylindrical results, then the ISO, AGMA and DIN
        /// scuffing groups of three each, then the two flank gap types.
        /// </summary>
        public static IEnumerable<ContactResultType> CylindricalContactChartTypes()
        {
            yield return ContactResultType.MinimumFilmThickness;
            yield return ContactResultType.SpecificFilmThickness;
            yield return ContactResultType.MicroPittingSafetyFactor;
            yield return ContactResultType.MicropittingFlashTemperature;
            yield return ContactResultType.ContactTemperature;
            yield return ContactResultType.CoefficientOfFriction;
            yield return ContactResultType.SlidingPowerLoss;
            // Pulls in the standard groups instead of repeating them, so a type added to one of
            // those methods also appears here, in the same position.
            foreach (ContactResultType type in ISORatingGUIContactChartTypes())
            {
                yield return type;
            }
            foreach (ContactResultType type in AGMARatingGUIContactChartTypes())
            {
                yield return type;
            }
            foreach (ContactResultType type in DINRatingGUIContactChartTypes())
            {
                yield return type;
            }
            // The loaded and unloaded transverse gaps always come last, after all the scuffing
            // types.
            yield return ContactResultType.GapBetweenLoadedFlanksTransverse;
            yield return ContactResultType.GapBetweenUnloadedFlanksTransverse;
        }

        /// <summary>
        /// Each standard's group has three members: flash temperature, contact temperature, then
        /// that standard's own verdict. For ISO and DIN the verdict is a safety factor; for AGMA it
        /// is a probability of scuffing.
        /// </summary>
        public static IEnumerable<ContactResultType> ISORatingGUIContactChartTypes()
        {
            yield return ContactResultType.ISO13989ScuffingFlashTemperature;
            yield return ContactResultType.ISO13989ScuffingContactTemperature;
            yield return ContactResultType.ISO13989ScuffingSafetyFactor;
        }

        public static IEnumerable<ContactResultType> AGMARatingGUIContactChartTypes()
        {
            yield return ContactResultType.AGMA925ScuffingFlashTemperature;
            yield return ContactResultType.AGMA925ScuffingContactTemperature;
            yield return ContactResultType.AGMA925ProbabilityOfScuffing;
        }

        public static IEnumerable<ContactResultType> DINRatingGUIContactChartTypes()
        {
            yield return ContactResultType.DIN3990ScuffingFlashTemperature;
            yield return ContactResultType.DIN3990ScuffingContactTemperature;
            yield return ContactResultType.DIN3990ScuffingSafetyFactor;
        }
    }
}
