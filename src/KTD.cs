/*
 * Presents one side of a conical mesh summary as a reportable name and torque, with the side fixed
 * at construction by useWheel: false reads PTGT and LTRT, and true reads ITGT and VTRT.
 */
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[Description("Conical Meshed Gear Manufacturing Analysis")]
	public sealed class KTD : DynamicReportableProperty, OEV
	{
		private readonly DMD JFD;
		private readonly bool QFD;

		public KTD(DMD summary, bool useWheel)
		{
			JFD = summary;
			QFD = useWheel;
		}

		/// <summary>
		/// Lets lists show the selected gear's name.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		#region Public Properties

		[DynamicPropertyAttribute("Name")]
		public string Name
		{
			get
			{
				if (!QFD)
				{
					return JFD.PTGT.Name;
				}

				return JFD.ITGT.Name;
			}
		}

		[DynamicPropertyAttribute("Torque", MeasurementType.Torque)]
		public double TZO
		{
			get
			{
				if (!QFD)
				{
					return JFD.DDGT.LTRT;
				}

				return JFD.DDGT.VTRT;
			}
		}

		#endregion Public Properties
	}
}
