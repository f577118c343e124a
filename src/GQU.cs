/*
 * Exposes per-tooth contact chart results from a cylindrical gear LTCA report as reportable
 * properties, each a call to the inherited GetTooth with one ContactResultType. The override of
 * invalidReportableProperties adds to the base class's list the property expressions to treat as
 * invalid: the three scuffing groups depend on flags on PLG.LYY, and FKRT is always listed.
 */
using CALLEMEX.Gears.LTCA;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
	[Description("Cylindrical Gear LTCA Contact Chart Data As Text File")]
	public sealed class GQU : DQU
	{
		/// <summary>
		/// Only forwards both reports to the base constructor; the class holds no state of its own.
		/// </summary>
		public GQU(RDU analysisReport, GDU oxlReport) : base(analysisReport, oxlReport)
		{
		}

		#region Reportable Properties

		/// <summary>
		/// Each property is expression-bodied, so GetTooth runs again on every read; nothing is
		/// cached here.
		/// </summary>
		[Reportable("Pressure Velocity (PV)")]
		public FOV UYQT => GetTooth(ContactResultType.MaxPressureTimesSlidingSpeed);
		[Reportable("Sliding Velocity")]
		public FOV BZDT => GetTooth(ContactResultType.SlidingVelocity);
		[Reportable("Minimum Film Thickness (ISO/TR 15144-1:2014)")]
		public FOV TAB => GetTooth(ContactResultType.MinimumFilmThickness);
		/// <summary>
		/// Some attributes carry a second UVL argument; the three scuffing groups below share one
		/// UVL value per group in their attributes.
		/// </summary>
		[Reportable("Specific Film Thickness (ISO/TR 15144-1:2014)", UVL.ISO15144Micropitting)]
		public FOV MYQT => GetTooth(ContactResultType.SpecificFilmThickness);
		[Reportable("Micropitting Safety Factor (ISO/TR 15144-1:2014)", UVL.ISO15144Micropitting)]
		public FOV EYQT => GetTooth(ContactResultType.MicroPittingSafetyFactor);
		[Reportable("Micropitting Flash Temperature (ISO/TR 15144-1:2014)")]
		public FOV JYQT => GetTooth(ContactResultType.MicropittingFlashTemperature);
		[Reportable("Micropitting Contact Temperature (ISO/TR 15144-1:2014)")]
		public FOV HJV => GetTooth(ContactResultType.ContactTemperature);
		[Reportable("Coefficient of Friction (Benedict and Kelley)")]
		public FOV IQB => GetTooth(ContactResultType.CoefficientOfFriction);
		[Reportable("Sliding Power Loss")]
		public FOV QHZ => GetTooth(ContactResultType.SlidingPowerLoss);
		[Reportable("Scuffing Flash Temperature (ISO/TR 13989-1:2000)", UVL.FlashTemperatureScuffing)]
		public FOV QYQT => GetTooth(ContactResultType.ISO13989ScuffingFlashTemperature);
		[Reportable("Scuffing Contact Temperature (ISO/TR 13989-1:2000)", UVL.FlashTemperatureScuffing)]
		public FOV RYQT => GetTooth(ContactResultType.ISO13989ScuffingContactTemperature);
		[Reportable("Scuffing Safety Factor (ISO/TR 13989-1:2000)", UVL.FlashTemperatureScuffing)]
		public FOV KYQT => GetTooth(ContactResultType.ISO13989ScuffingSafetyFactor);
		[Reportable("Scuffing Flash Temperature (AGMA 925-A03)", UVL.AGMA925Scuffing)]
		public FOV CYQT => GetTooth(ContactResultType.AGMA925ScuffingFlashTemperature);
		[Reportable("Scuffing Contact Temperature (AGMA 925-A03)", UVL.AGMA925Scuffing)]
		public FOV FYQT => GetTooth(ContactResultType.AGMA925ScuffingContactTemperature);
		[Reportable("Probability of Scuffing (AGMA 925-A03)", UVL.AGMA925Scuffing)]
		public FOV XYQT => GetTooth(ContactResultType.AGMA925ProbabilityOfScuffing);
		[Reportable("Scuffing Flash Temperature (DIN 3990-4:1987)", UVL.FlashTemperatureScuffing)]
		public FOV AYQT => GetTooth(ContactResultType.DIN3990ScuffingFlashTemperature);
		[Reportable("Scuffing Contact Temperature (DIN 3990-4:1987)", UVL.FlashTemperatureScuffing)]
		public FOV IYQT => GetTooth(ContactResultType.DIN3990ScuffingContactTemperature);
		[Reportable("Scuffing Safety Factor (DIN 3990-4:1987)", UVL.FlashTemperatureScuffing)]
		public FOV PYQT => GetTooth(ContactResultType.DIN3990ScuffingSafetyFactor);
		[Reportable("Gap Between Unloaded Flanks - Transverse")]
		public FOV FKRT => GetTooth(ContactResultType.GapBetweenUnloadedFlanksTransverse);
		#endregion

		/// <summary>
		/// Being a yield iterator, the PLG.LYY flags are read each time the sequence is enumerated,
		/// not when the object is built.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// The base entries come first, so this override extends the inherited list rather
				// than replacing it.
				foreach (var prop in base.invalidReportableProperties) { yield return prop; }

				// The ISO 13989 flash temperature, contact temperature and safety factor are
				// excluded together when GJUT is false.
				if (!PLG.LYY.GJUT)
				{
					yield return () => QYQT;
					yield return () => RYQT;
					yield return () => KYQT;
				}

				// The three DIN 3990 scuffing results are excluded together when DJUT is false.
				if (!PLG.LYY.DJUT)
				{
					yield return () => AYQT;
					yield return () => IYQT;
					yield return () => PYQT;
				}

				// The three AGMA 925 results are excluded together when TJUT is false.
				if (!PLG.LYY.TJUT)
				{
					yield return () => CYQT;
					yield return () => FYQT;
					yield return () => XYQT;
				}

				// Yielded unconditionally, so FKRT is listed as invalid whatever the flags are.
				yield return () => FKRT;
			}
		}
	}
}
