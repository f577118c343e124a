using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX.MastaAPI.GearAnalyses
{
	/// <summary>
	/// An intermediate result containing stiffness.
	/// </summary>
	[DescriptionAttribute("Cylindrical Gear Contact Stiffness")]
	public sealed class CylindricalGearAnalysisContactResults : XHU
	{
		public CylindricalGearAnalysisContactResults(WRU owner, XmlElement inputNode)
			: base(owner, inputNode)
		{
		}

		public CylindricalGearAnalysisContactResults(WRU owner, GearFlanks flank, int nodeRow, int nodeColumn, bool isInitiallyActive)
			: base(owner, flank, nodeRow, nodeColumn, isInitiallyActive)
		{
		}

		/// <summary>
		/// The cast relies on every frame being created by EYV below as a
		/// SGU.
		/// </summary>
		public new SGU DLQT(int id)
		{
			return (SGU)base.DLQT(id);
		}

		protected override JPN EYV(MPN parserOuter)
		{
			// New frames start from a default solution; values are filled in later by
			// deserialisation or calculation.
			QZP emptySolution = default(QZP);
			return new SGU(this, emptySolution);
		}
	}
}
