/*
 * Maps TolerancedMetalMeasurements to display text in both directions, and to
 * ToleranceMeasurement. The static constructor fills two lookups once, before the class is first
 * used: one keyed by plain enum descriptions and one by rough-and-finish descriptions.
 * EnumerateDescriptions and GetEnumFromDescription read those lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using CALLEMEX.Utility.Translation;

using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
	public static class TolerancedMetalMeasurementsExt
	{
		public const string ThicknessForAnalyses = "Thickness for Analyses";

		private static readonly Dictionary<String, TolerancedMetalMeasurements> typeToEnumDict = new Dictionary<String, TolerancedMetalMeasurements>();
		private static readonly Dictionary<String, TolerancedMetalMeasurements> getToEnumDict = new Dictionary<String, TolerancedMetalMeasurements>();

		[ParameterDescription("Max, average or min", "Max, average or min")]
		private static readonly TranslatableString2Parameters doubleTypeFormat = "{0} Rough & {1} Finish";
		private static readonly TranslatableString0Parameters Min = "Min";
		private static readonly TranslatableString0Parameters Avg = "Avg";
		private static readonly TranslatableString0Parameters Max = "Max";

		static TolerancedMetalMeasurementsExt()
		{
			foreach (var type in EnumHelper.GetValues<TolerancedMetalMeasurements>())
			{
				// Dictionary.Add throws on a repeated key, so descriptions must be distinct; any
				// enum value without a typed case makes the typed call throw here, failing type
				// initialization.
				typeToEnumDict.Add(type.GetDescription(false), type);
				getToEnumDict.Add(type.GetDescription(true), type);
			}
		}

		public static String GetDescription(this TolerancedMetalMeasurements m, bool typed)
		{
			if (typed)
			{
				// Rough and finish extremes are crossed: MinimumThickness reads "Max Rough & Min
				// Finish" in the untranslated format, MaximumThickness the reverse, and
				// AverageThickness "Avg Rough & Avg Finish".
				switch (m)
				{
					case TolerancedMetalMeasurements.MinimumThickness:
						return doubleTypeFormat.Format(Max.Format(), Min.Format());
					case TolerancedMetalMeasurements.AverageThickness:
						return doubleTypeFormat.Format(Avg.Format(), Avg.Format());
					case TolerancedMetalMeasurements.MaximumThickness:
						return doubleTypeFormat.Format(Min.Format(), Max.Format());
					default: throw EnumHelper.EnumValueException(m);
				}
			}
			else return EnumHelper.GetEnumDescription(m);
		}

		public static IEnumerable<String> EnumerateDescriptions(bool freehandOptions)
		{
			// false lists the plain descriptions, true the typed ones, each in the dictionary's
			// key order.
			if (!freehandOptions) {foreach (var desc in typeToEnumDict.Keys)
				yield return desc;}
			else {foreach (var desc in getToEnumDict.Keys)
				yield return desc;}
		}

		public static TolerancedMetalMeasurements GetEnumFromDescription(String description)
		{
			// Plain descriptions are checked before typed ones; an unknown string throws
			// ArgumentException, and a null one makes TryGetValue throw ArgumentNullException.
			if (typeToEnumDict.TryGetValue(description, out var tolerancedMetalMeasurements))
				return tolerancedMetalMeasurements;
			if (getToEnumDict.TryGetValue(description, out tolerancedMetalMeasurements))
				return tolerancedMetalMeasurements;
			throw new ArgumentException("Unknown Description");
		}

		public static ToleranceMeasurement ToToleranceMeasurement(this TolerancedMetalMeasurements tm)
		{
			// Minimum thickness corresponds to minimum metal and maximum thickness to maximum
			// metal.
			switch (tm)
			{
				case TolerancedMetalMeasurements.MinimumThickness:
					return ToleranceMeasurement.MinimumMetal;
				case TolerancedMetalMeasurements.AverageThickness:
					return ToleranceMeasurement.MeanMetal;
				case TolerancedMetalMeasurements.MaximumThickness:
					return ToleranceMeasurement.MaximumMetal;
				default: throw EnumHelper.EnumValueException(tm);
			}
		}
	}
}
