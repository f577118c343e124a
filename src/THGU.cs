/*
 * Defines an RHU subclass described as conical gear bending stiffness, which can be built from a
 * design and two KFV values or from XML, and which overrides two factory methods.
 */
using CALLEMEX.MastaAPIUtility;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
	[System.ComponentModel.Description("Conical Gear Bending Stiffness")]
	public sealed class TGU : RHU
	{
		#region Configuration

		public TGU(SQU design, KFV first, KFV second, TaskProgress progress) : base(design, first, second, progress) { }
		public TGU(SQU design, XmlElement element) : base(design, element) { }

		#region Virtual

		protected override JPN EYV(MPN options)
		{
			// The options argument is ignored, so every node gets default QZP settings.
			QZP settings = default(QZP);
			return new ConicalGearBendingStiffnessNode(this, in settings);
		}
		public override VTU HVV(int index)
		{
			return new IGU(this, index);
		}

		#endregion
		#endregion
	}
}
