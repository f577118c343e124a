using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX.MastaAPI.GearAnalyses
{
	/// <summary>
	/// An intermediate result containing stiffness.
	/// </summary>
	[DescriptionAttribute("Cylindrical Gear Contact Stiffness")]
	public sealed class CylindricalGearAnalysisContactResults : GearAnalysisContactResults
	{
		public CylindricalGearAnalysisContactResults(RatingAnalysisResults owner, XmlElement inputNode)
			: base(owner, inputNode)
		{
		}

		public CylindricalGearAnalysisContactResults(RatingAnalysisResults owner, GearFlanks flank, int nodeRow, int nodeColumn, bool isInitiallyActive)
			: base(owner, flank, nodeRow, nodeColumn, isInitiallyActive)
		{
		}

		/// <summary>
		/// The cast relies on every frame being created by CreateGearAnalysisValueItem below as a
		/// ContactResult.
		/// </summary>
		public new ContactResult FrameFor(int id)
		{
			return (ContactResult)base.FrameFor(id);
		}

		protected override MastaValueItem CreateGearAnalysisValueItem(XMLSerialisationParser parserOuter)
		{
			// New frames start from a default solution; values are filled in later by
			// deserialisation or calculation.
			QuasiPermanentSolution emptySolution = default(QuasiPermanentSolution);
			return new ContactResult(this, emptySolution);
		}
	}
}
