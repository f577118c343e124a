/*
 * Declares a sealed subclass of LKU that adds no members of its own, so every behavior of BFU
 * comes from LKU.
 */
using System.Diagnostics.CodeAnalysis;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using U = CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.Measurement;
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Gears.GearDesigns;

namespace CALLEMEX
{
	/// <summary>
	/// Spiral bevel pinion (Design, Load Distribution and Rating).
	/// </summary>
	public sealed class BFU : LKU
	{
		/// <summary>
		/// Implicitly runs LKU's parameterless constructor and does nothing more.
		/// </summary>
		public BFU()
		{
		}
	}
}
