/*
 * Extension methods give each contact result type and TIFF result type a display label, a numeric
 * quantity kind, a colour palette and a rule for merging two values. Callers start from a result
 * type and ask it for a NumberType to format values, a label built from its wrapped name and unit
 * symbol, and colours chosen by whether it is a scuffing type. Default folds a second Value into a
 * first, and the type picks the combining call. The enumerator methods yield fixed, ordered
 * sequences of types. IsScuffing depends on the declared order of ContactResultType members, and
 * the only outside state read is the shared GuiSettings instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.UtilityGUI;

namespace CALLEMEX
{
    /// <summary>
    /// Per-type rules for ContactResultType; every switch here must be updated when a member is
    /// added, or calls on that member throw.
    /// </summary>
    public static class ContactResultTypeExtensions
    {
        /// <summary>
        /// Builds a two-line label: the ZT() text of the type passed through WrapText with 18, then
        /// a new line, then the bracketed symbol reached through CJG.FT(type).MeasurementBase.QMQG.
        /// </summary>
        public static string NameWithUnitSymbol(this ContactResultType type)
        {
            return type.ZT().WrapText(18) + Environment.NewLine + CJG.FT(type).MeasurementBase.QMQG.SymbolWithBrackets;
        }

        /// <summary>
        /// Several types share one quantity kind. For example, all eight temperature results give
        /// Temperature, and five types, including CoefficientOfFriction, give UnitLess. Any member
        /// not listed throws ArgumentException rather than EnumUtility's exception used elsewhere.
        /// </summary>
        public static NumberType TonumberType(this ContactResultType type)
        {
            switch (type)
            {
                case ContactResultType.ForcePerUnitLength: return NumberType.ForcePerUnitLength;
                case ContactResultType.MaxPressure:
                case ContactResultType.MaxShearStress: return NumberType.Pressure;
                case ContactResultType.HertzianContactHalfWidth:
                case ContactResultType.DepthOfMaxSheerStress:
                case ContactResultType.TotalDeflection:
                case ContactResultType.MinimumFilmThickness:
                case ContactResultType.GapBetweenLoadedFlanksTransverse:
                case ContactResultType.GapBetweenUnloadedFlanksTransverse: return NumberType.Length;
                case ContactResultType.SlidingVelocity: return NumberType.Speed;
                case ContactResultType.MaxPressureTimesSlidingSpeed: return NumberType.PressureTimesSlidingSpeed;
                case ContactResultType.SlidingPowerLoss: return NumberType.Power;
                case ContactResultType.AGMA925ProbabilityOfScuffing: return NumberType.Probability;
                case ContactResultType.MicropittingFlashTemperature:
                case ContactResultType.ContactTemperature:
                case ContactResultType.ISO13989ScuffingFlashTemperature:
                case ContactResultType.ISO13989ScuffingContactTemperature:
                case ContactResultType.AGMA925ScuffingFlashTemperature:
                case ContactResultType.AGMA925ScuffingContactTemperature:
                case ContactResultType.DIN3990ScuffingFlashTemperature:
                case ContactResultType.DIN3990ScuffingContactTemperature:
                    return NumberType.Temperature;
                case ContactResultType.SpecificFilmThickness:
                case ContactResultType.MicroPittingSafetyFactor:
                case ContactResultType.CoefficientOfFriction:
                case ContactResultType.ISO13989ScuffingSafetyFactor:
                case ContactResultType.DIN3990ScuffingSafetyFactor:
                    return NumberType.UnitLess;
                default: throw new ArgumentException("Unknown ContactResultType");
            }
        }

        /// <summary>
        /// Seven types return true and nineteen return false. The false set is exactly what
        /// AllNonScuffingTypes yields, so the two must change together. Unlisted members throw the
        /// exception built by EnumUtility.UnhandledEnumException.
        /// </summary>
        public static bool IsMaxOfValue(this ContactResultType type)
        {
            switch (type)
            {
                case ContactResultType.MaxPressure:
                case ContactResultType.ForcePerUnitLength:
                case ContactResultType.HertzianContactHalfWidth:
                case ContactResultType.MaxShearStress:
                case ContactResultType.DepthOfMaxSheerStress:
                case ContactResultType.TotalDeflection:
                case ContactResultType.GapBetweenLoadedFlanksTransverse: return true;
                case ContactResultType.SlidingVelocity:
                case ContactResultType.MaxPressureTimesSlidingSpeed:
                case ContactResultType.MinimumFilmThickness:
                case ContactResultType.SpecificFilmThickness:
                case ContactResultType.MicroPittingSafetyFactor:
                case ContactResultType.MicropittingFlashTemperature:
                case ContactResultType.ContactTemperature:
                case ContactResultType.CoefficientOfFriction:
                case ContactResultType.SlidingPowerLoss:
                case ContactResultType.ISO13989ScuffingFlashTemperature:
                case ContactResultType.ISO13989ScuffingContactTemperature:
                case ContactResultType.ISO13989ScuffingSafetyFactor:
                case ContactResultType.AGMA925ScuffingFlashTemperature:
                case ContactResultType.AGMA925ScuffingContactTemperature:
                case ContactResultType.AGMA925ProbabilityOfScuffing:
                case ContactResultType.DIN3990ScuffingFlashTemperature:
                case ContactResultType.DIN3990ScuffingContactTemperature:
                case ContactResultType.DIN3990ScuffingSafetyFactor:
                case ContactResultType.GapBetweenUnloadedFlanksTransverse: return false;
                default:
                    throw EnumUtility.UnhandledEnumException(type);
            }
        }

        /// <summary>
        /// Merges b into a and returns a, with the call chosen per type. Seventeen types use plain
        /// AddValue, the five film-thickness and safety-factor types use AddValue with true, and
        /// the two gap types use AddValue with false. Sliding velocity and its product with max
        /// pressure use AddMagnitude. Moving a type between cases changes how its results combine.
        /// </summary>
        public static Value Default(this ContactResultType type, Value a, Value b)
        {
            switch (type)
            {
                case ContactResultType.MaxPressure:
                case ContactResultType.ForcePerUnitLength:
                case ContactResultType.HertzianContactHalfWidth:
                case ContactResultType.MaxShearStress:
                case ContactResultType.DepthOfMaxSheerStress:
                case ContactResultType.TotalDeflection:
                case ContactResultType.MicropittingFlashTemperature:
                case ContactResultType.ContactTemperature:
                case ContactResultType.CoefficientOfFriction:
                case ContactResultType.SlidingPowerLoss:
                case ContactResultType.ISO13989ScuffingFlashTemperature:
                case ContactResultType.ISO13989ScuffingContactTemperature:
                case ContactResultType.AGMA925ScuffingFlashTemperature:
                case ContactResultType.AGMA925ScuffingContactTemperature:
                case ContactResultType.AGMA925ProbabilityOfScuffing:
                case ContactResultType.DIN3990ScuffingFlashTemperature:
                case ContactResultType.DIN3990ScuffingContactTemperature:
                    // Shared path for the seventeen types listed above, including every
                    // temperature result and AGMA925ProbabilityOfScuffing.
                    a.AddValue(b);
                    return a;
                case ContactResultType.MinimumFilmThickness:
                case ContactResultType.SpecificFilmThickness:
                case ContactResultType.MicroPittingSafetyFactor:
                case ContactResultType.ISO13989ScuffingSafetyFactor:
                case ContactResultType.DIN3990ScuffingSafetyFactor:
                    a.AddValue(b, true);
                    return a;
                case ContactResultType.GapBetweenLoadedFlanksTransverse:
                case ContactResultType.GapBetweenUnloadedFlanksTransverse:
                    a.AddValue(b, false);
                    return a;
                // Only these two types combine through AddMagnitude instead of AddValue.
                case ContactResultType.SlidingVelocity:
                case ContactResultType.MaxPressureTimesSlidingSpeed:
                    a.AddMagnitude(b);
                    return a;
                default:
                    throw EnumUtility.UnhandledEnumException(type);
            }
        }

        /// <summary>
        /// Membership is tested by enum ranges, so the result relies on the declared numeric order
        /// of ContactResultType. Any member declared between ISO13989ScuffingSafetyFactor and
        /// ISO13989ScuffingContactTemperature counts, likewise for the AGMA and DIN bounds, and
        /// AGMA925ProbabilityOfScuffing counts by equality. Reordering or inserting enum members
        /// changes the answer without any compile error.
        /// </summary>
        static bool IsScuffing(ContactResultType resultType)
        {
            return
                resultType >= ContactResultType.ISO13989ScuffingSafetyFactor && resultType <= ContactResultType.ISO13989ScuffingContactTemperature ||
                resultType == ContactResultType.AGMA925ProbabilityOfScuffing ||
                resultType >= ContactResultType.AGMA925ScuffingFlashTemperature && resultType <= ContactResultType.AGMA925ScuffingContactTemperature ||
                resultType >= ContactResultType.DIN3990ScuffingFlashTemperature && resultType <= ContactResultType.DIN3990ScuffingContactTemperature;
        }

        /// <summary>
        /// Chooses a palette from the colour provider on the shared GuiSettings instance. With
        /// greyscale set it asks GetGreyscaleColoursForAreaPlots, otherwise FullRange. Both receive
        /// the scuffing flag, so AGMA925ProbabilityOfScuffing passes true while MaxPressure passes
        /// false.
        /// </summary>
        public static ReadOnlyCollection<Color> GetColours(this ContactResultType resultType, bool greyscale = false)
        {
            bool isScuffingResultType = IsScuffing(resultType);
            if (greyscale)
                return GuiSettings.Instance.ColourProvider.GetGreyscaleColoursForAreaPlots(isScuffingResultType);
            else
                return GuiSettings.Instance.ColourProvider.FullRange(isScuffingResultType);
        }

        /// <summary>
        /// True for every type except GapBetweenUnloadedFlanksTransverse, including types that are
        /// not gap types. For example, MaxPressure and the loaded gap give true, while the unloaded
        /// gap gives false.
        /// </summary>
        public static bool ShowUnloadedFlankResultInGapOptions(this ContactResultType resultType)
        {
            return resultType != ContactResultType.GapBetweenUnloadedFlanksTransverse;
        }

        /// <summary>
        /// Exactly two members count: the loaded and unloaded transverse gaps.
        /// </summary>
        public static bool IsGapType(this ContactResultType type)
        {
            return (type == ContactResultType.GapBetweenLoadedFlanksTransverse || type == ContactResultType.GapBetweenUnloadedFlanksTransverse);
        }

        /// <summary>
        /// Yields nineteen types in a fixed order: nine single types, then the ISO, AGMA and DIN
        /// groups of three in that order, then the unloaded gap. It leaves out the seven types for
        /// which IsMaxOfValue returns true, including the loaded gap. As an iterator it runs afresh
        /// on each enumeration, so callers that enumerate twice get the same sequence twice.
        /// </summary>
        public static IEnumerable<ContactResultType> AllNonScuffingTypes()
        {
            yield return ContactResultType.MaxPressureTimesSlidingSpeed;
            yield return ContactResultType.SlidingVelocity;
            yield return ContactResultType.MinimumFilmThickness;
            yield return ContactResultType.SpecificFilmThickness;
            yield return ContactResultType.MicroPittingSafetyFactor;
            yield return ContactResultType.MicropittingFlashTemperature;
            yield return ContactResultType.ContactTemperature;
            yield return ContactResultType.CoefficientOfFriction;
            yield return ContactResultType.SlidingPowerLoss;
            // The three standards' groups are spliced in here, so their own order (flash, contact,
            // then the third result) carries into this sequence.
            foreach (ContactResultType t in ISO13989ScuffingTypes())
                yield return t;
            foreach (ContactResultType t in AGMA925ScuffingTypes())
                yield return t;
            foreach (ContactResultType t in DIN3990ScuffingTypes())
                yield return t;
            // The unloaded gap always comes last; the loaded gap never appears.
            yield return ContactResultType.GapBetweenUnloadedFlanksTransverse;
        }

        /// <summary>
        /// Order is flash temperature, contact temperature, then safety factor.
        /// </summary>
        public static IEnumerable<ContactResultType> ISO13989ScuffingTypes()
        {
            yield return ContactResultType.ISO13989ScuffingFlashTemperature;
            yield return ContactResultType.ISO13989ScuffingContactTemperature;
            yield return ContactResultType.ISO13989ScuffingSafetyFactor;
        }

        /// <summary>
        /// Same shape as the ISO group, with the probability result taking the third place.
        /// </summary>
        public static IEnumerable<ContactResultType> AGMA925ScuffingTypes()
        {
            yield return ContactResultType.AGMA925ScuffingFlashTemperature;
            yield return ContactResultType.AGMA925ScuffingContactTemperature;
            yield return ContactResultType.AGMA925ProbabilityOfScuffing;
        }

        /// <summary>
        /// Same order as the ISO group: flash, contact, safety factor.
        /// </summary>
        public static IEnumerable<ContactResultType> DIN3990ScuffingTypes()
        {
            yield return ContactResultType.DIN3990ScuffingFlashTemperature;
            yield return ContactResultType.DIN3990ScuffingContactTemperature;
            yield return ContactResultType.DIN3990ScuffingSafetyFactor;
        }
    }

    /// <summary>
    /// Per-type rules for TIFFResultType, covering only labels and quantity kinds.
    /// </summary>
    public static class TIFFResultTypeExtensions
    {
        /// <summary>
        /// Wraps the ZT() text with 10 instead of 18 and, unlike the contact version, appends no
        /// unit line.
        /// </summary>
        public static string NameWithUnitSymbol(this TIFFResultType type)
        {
            return type.ZT().WrapText(10);
        }

        /// <summary>
        /// Four stress results map to Pressure and CrackInitRiskFactor to UnitLess; any other
        /// member throws the exception built by EnumUtility.UnhandledEnumException.
        /// </summary>
        public static NumberType TonumberType(this TIFFResultType type)
        {
            switch (type)
            {
                case TIFFResultType.VonMisesStress:
                case TIFFResultType.FindleyStress:
                case TIFFResultType.MaxShearAmplitude:
                case TIFFResultType.MaxNormalStress: return NumberType.Pressure;
                case TIFFResultType.CrackInitRiskFactor: return NumberType.UnitLess;
                default:
                    throw EnumUtility.UnhandledEnumException(type);
            }
        }
    }

}
