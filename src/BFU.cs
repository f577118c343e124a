using System.Diagnostics.CodeAnalysis;
using CALLEMEX.Gears.GearDesigns.AGMA2005B88;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Cache;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Reporting.Outline;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Graphics3D;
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
		/// Parameterless constructor that only calls the base.
		/// </summary>
		public BFU()
		{
		}
	}
}
