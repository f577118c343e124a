using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;

#region BSU
namespace CALLEMEX
{
	/// <summary>
	/// Specifies the surface roughness of the gear.
	/// </summary>
	[Description("Surface Roughness")]
	public sealed class BSU : EHV<BSU>
	{
		public BSU()
		{
		}

		/// <summary>
		/// The arithmetical mean roughness of the flanks of the tooth, expressed as the height from the plane of the datum surface
		/// to the center of all the peaks and valleys on the tooth flanks in the profile evaluation area.
		/// </summary>
		[SFL("Flank Roughness (Rz)", "R<sub>z</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
		[Description("Arithmetical mean roughness.")]
		public double IPGT
		{
			get
			{
				// While the ten-point value is estimated, this returns WPGT times 6 and ignores
				// the stored SHE; for example WPGT 5e-07 gives 3e-06.
				if (JEXT)
				{
					return WPGT * 6;
				}
				// Clamps a stored value that exceeds the limit ETE (0.0001) on read, so a value
				// loaded from storage never reports above the limit the setter enforces.
				if (SHE > ETE)
				{
					SHE = ETE;
				}
				return SHE;
			}
			set
			{
				if (value > ETE)
				{
					throw new ArgumentException("Flank Roughness cannot be larger than " + ((GFV)SCV.SU).TEQG(ETE, true));
				}
				if (value < 0)
				{
					throw new ArgumentException($"Flank Roughness cannot be less than zero.");
				}
				// Setting a value directly turns off the estimate for this value, so the getter
				// returns what was set.
				SHE = value;
				GTE = false;
				MSW();
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the ten-point mean roughness of the tooth flanks, expressed as the mean of the absolute
		/// values of the five highest peaks and of the five deepest valleys in the profile evaluation area. The peaks and valleys are taken
		/// from the average line of the profile in the evaluation area. The average line does not intersect the profile of the tooth flanks.
		/// </summary>
		[Description("Ten-point mean roughness.")]
		public double WPGT
		{
			get
			{
				if (EEXT)
				{
					// While EEXT is set, this is derived as IPGT divided by 6. Because IPGT then
					// reads its stored value, EEXT and JEXT must never both be true, or the two
					// getters would call each other without end.
					return IPGT / 6;
				}
				// JTE is 1/60000, about 1.67e-05, which is ETE divided by 6, so a clamped value
				// stays consistent with the six-to-one ratio used by the estimates.
				if (HTE > JTE)
				{
					HTE = JTE;
				}
				return HTE;
			}
			set
			{
				if (value > JTE)
				{
					throw new ArgumentException("Flank Roughness cannot be larger than " + ((GFV)SCV.SU).TEQG(JTE, true));
				}
				if (value < 0)
				{
					throw new ArgumentException($"Flank Roughness cannot be less than zero.");
				}
				HTE = value;
				// Setting a value directly turns off the estimate for this value.
				TTE = false;
				MSW();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to estimate the arithmetical mean roughness from the ten-point mean roughness.
		/// </summary>
		public bool EEXT
		{
			get => TTE;
			set
			{
				TTE = value;
				// Turning on one estimate always turns off the other, which keeps IPGT and WPGT
				// from deriving from each other in a loop.
				if (value)
				{
					GTE = false;
				}
				MSW();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to estimate the ten-point mean roughness from the arithmetical mean roughness.
		/// </summary>
		public bool JEXT
		{
			get => GTE;
			set
			{
				GTE = value;
				// Mirrors EEXT: only one of the two estimates may be active at a time.
				if (value)
				{
					TTE = false;
				}
				MSW();
			}
		}


		/// <summary>
		/// Gets or sets the Root Mean Square roughness, used when determining the coefficient of friction according to 
		///  Benedict and Kelley and Benedict and Kelley, as modified by AGMA and ISO-TC60.
		/// </summary>
		[Description("Root Mean Square roughness. Used when calculating the coefficient of friction according to Benedict & Kelley and ISO-TC60.")]
		public CALLEMEX.Utility.Property.Overridable<double> YHUT
		{
			get
			{
				// The calculated value is refreshed on every read, so it follows WPGT at 1.1
				// times, for example 5e-07 gives 5.5e-07. An override held by the Overridable
				// wrapper still applies.
				var multiplier = 1.1;
				UTE.SetCalculatedValue(multiplier * WPGT, "Estimated");
				return UTE;
			}
			set
			{
				UTE = value;
				MSW();
			}
		}

		/// <summary>
		/// Gets or sets the Centre Line Average roughness, used when determining the coefficient of friction according to 
		///  O'Donoghue and Cameron.
		/// </summary>
		[Description("Centre Line Average roughness. Used when calculating the coefficient of friction according to O'Donoghue & Cameron.")]
		public CALLEMEX.Utility.Property.Overridable<double> QEXT
		{
			get
			{
				// A multiplier of 1.0 means the estimated value equals WPGT.
				var multiplier = 1.0;
				MTE.SetCalculatedValue(multiplier * WPGT, "Estimated");
				return MTE;
			}
			set
			{
				MTE = value;
				MSW();
			}
		}

		/// <summary>
		/// Gets or sets the surface roughness of the cusp of the hob tip radius
		/// </summary>
		[SFL("Fillet Roughness (Rz)", "R<sub>z</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
		public double JTUT
		{
			get
			{
				// Fillet roughness shares the flank limit ETE. Unlike the flank setters, this
				// setter has no check for values below zero.
				if (DTE > ETE)
				{
					DTE = ETE;
				}
				return DTE;
			}
			set
			{
				if (value > ETE)
				{
					throw new ArgumentException("Fillet Roughness cannot be larger than " + ((GFV)SCV.SU).TEQG(ETE, true));
				}
				DTE = value;
				MSW();
			}
		}

		/// <summary>
		/// Checks JTUT and IPGT against the threshold 4e-05 through the given FXL, and when the
		/// check in AT trips, attaches an action that sets the property to the threshold. It always
		/// returns true, so the result never signals a failure.
		/// </summary>
		public bool REXT(FXL P)
		{
			// 4e-05 is below the limit ETE of 0.0001, so the suggested value can always be written
			// back through the setters.
			var threshold = 4e-05;
			var setting = PXL.TT<BSU, double>(P, this, x => x.JTUT);
			if (setting.AT(threshold, 0d))
			{
				setting.QT.YBRG = () => new AOV[] { PropertyFixes.Create<BSU, double, double>(this, x => x.JTUT, threshold) };
			}
			setting = PXL.TT<BSU, double>(P, this, x => x.IPGT);
			if (setting.AT(threshold, 0d))
			{
				setting.QT.YBRG = () => new AOV[] { PropertyFixes.Create<BSU, double, double>(this, x => x.IPGT, threshold) };
			}
			return true;
		}

		/// <summary>
		/// The ten-point mean roughness of the flanks of the tooth.
		/// </summary>
		[BJV("FlankRoughnessInRZ")]
		double SHE = 3e-06;

		/// <summary>
		/// The arithmetical mean roughness of the flanks of the tooth, expressed as the height from the plane of the datum surface
		/// to the center of all the peaks and valleys on the tooth flanks in the profile evaluation area.
		/// </summary>
		[BJV("FlankRoughnessInRA")]
		double HTE = 5e-07;

		/// <summary>
		/// Upper limit for the ten-point and fillet roughness values, enforced by the setters and
		/// clamped in the getters.
		/// </summary>
		const double ETE = 0.0001;
		const double JTE = 1.0/60000;

		/// <summary>
		/// This field and TTE must never both be true. The EEXT and JEXT setters keep this rule,
		/// but values loaded straight into these fields skip it.
		/// </summary>
		[BJV("IsFlankRoughnessInRzEstimated")]
		bool GTE;

		/// <summary>
		/// Whether the arithmetical mean roughness will be estimated from the ten-point mean roughness.
		/// </summary>
		[BJV("IsFlankRoughnessInRaEstimated")]
		bool TTE = true;

		/// <summary>
		/// Stored in the same units as the flank values, and limited by ETE.
		/// </summary>
		[BJV("FilletRoughness")]
		double DTE = 3e-06;

		/// <summary>
		/// The calculated part of this value is overwritten on every read of YHUT.
		/// </summary>
		[BJV("FlankRoughnessInRMS")]
		Utility.Property.Overridable<double> UTE = new Utility.Property.Overridable<double>();


		[BJV("FlankRoughnessInCLA")]
		Utility.Property.Overridable<double> MTE = new Utility.Property.Overridable<double>();

		/// <summary>
		/// Gets the properties that are read-only because their values are estimated.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> readOnlyProperties
			=> VUV.AT<Expression<GXL>>(
				VUV.AT<Expression<GXL>>(base.readOnlyProperties, EEXT, new Expression<GXL>[] { () => WPGT }),
				JEXT, new Expression<GXL>[] { () => IPGT });
	}
}
#endregion

#region ZSU
namespace CALLEMEX
{
	public static class ZSU
	{
		/// <summary>
		/// Maps each thickness type to the HTML symbol for the given tolerance measurement. A null
		/// result means there is no symbol for that combination, and an unknown value throws.
		/// </summary>
		public static string P(this Gears.GearDesigns.Cylindrical.ThicknessType P, Gears.ToleranceMeasurement TT) => P switch
		{
			Gears.GearDesigns.Cylindrical.ThicknessType.NormalThickness => QT(TT),
			Gears.GearDesigns.Cylindrical.ThicknessType.ChordalSpan => JT(TT),
			Gears.GearDesigns.Cylindrical.ThicknessType.OverBalls => ET(TT),
			Gears.GearDesigns.Cylindrical.ThicknessType.TransverseThickness => MT(TT),
			Gears.GearDesigns.Cylindrical.ThicknessType.ProfileShift => GT(TT),
			Gears.GearDesigns.Cylindrical.ThicknessType.ProfileShiftCoefficient => ZSU.TT(TT),
			Gears.GearDesigns.Cylindrical.ThicknessType.NormalThicknessAtDiameter => DT(TT),
			Gears.GearDesigns.Cylindrical.ThicknessType.TransverseThicknessAtDiameter => UT(TT),
			_ => throw JMV.EG<Gears.GearDesigns.Cylindrical.ThicknessType>(P)
		};

		/// <summary>
		/// Profile-shift coefficient symbols exist only for the nominal value and the metal
		/// conditions. Tolerances and allowances have none, so they return null.
		/// </summary>
		private static string TT(Gears.ToleranceMeasurement P) => P switch
		{
			Gears.ToleranceMeasurement.Nominal => "x",
			Gears.ToleranceMeasurement.MaximumMetal => "x<sub>Es</sub>",
			Gears.ToleranceMeasurement.MeanMetal => "x<sub>E</sub>",
			Gears.ToleranceMeasurement.MinimumMetal => "x<sub>Ei</sub>",
			Gears.ToleranceMeasurement.Tolerance => null,
			Gears.ToleranceMeasurement.MinimumThicknessReduction => null,
			Gears.ToleranceMeasurement.UpperAllowance => null,
			Gears.ToleranceMeasurement.AverageAllowance => null,
			Gears.ToleranceMeasurement.LowerAllowance => null,
			_ => throw JMV.EG(P)
		};

		/// <summary>
		/// The profile shift, normal thickness at diameter and transverse thickness at diameter
		/// types have no symbols for any measurement.
		/// </summary>
		private static string GT(Gears.ToleranceMeasurement P) => null;

		private static string DT(Gears.ToleranceMeasurement P) => null;

		private static string UT(Gears.ToleranceMeasurement P) => null;

		private static string MT(Gears.ToleranceMeasurement P) => P switch
		{
			Gears.ToleranceMeasurement.Nominal => "s<sub>t</sub>",
			Gears.ToleranceMeasurement.MaximumMetal => "s<sub>t upper</sub>",
			Gears.ToleranceMeasurement.MeanMetal => "s<sub>t average</sub>",
			Gears.ToleranceMeasurement.MinimumMetal => "s<sub>t lower</sub>",
			Gears.ToleranceMeasurement.Tolerance => "T<sub>st</sub>",
			Gears.ToleranceMeasurement.MinimumThicknessReduction => null,
			Gears.ToleranceMeasurement.UpperAllowance => "A<sub>ste</sub>",
			Gears.ToleranceMeasurement.AverageAllowance => "A<sub>st</sub>",
			Gears.ToleranceMeasurement.LowerAllowance => "A<sub>sti</sub>",
			_ => throw JMV.EG(P)
		};

		private static string ET(Gears.ToleranceMeasurement P) => P switch
		{
			Gears.ToleranceMeasurement.Nominal => "M<sub>dK</sub>",
			Gears.ToleranceMeasurement.MaximumMetal => "M<sub>dK upper</sub>",
			Gears.ToleranceMeasurement.MeanMetal => "M<sub>dK average</sub>",
			Gears.ToleranceMeasurement.MinimumMetal => "M<sub>dK lower</sub>",
			Gears.ToleranceMeasurement.Tolerance => "T<sub>Mdk</sub>",
			Gears.ToleranceMeasurement.MinimumThicknessReduction => null,
			Gears.ToleranceMeasurement.UpperAllowance => "A<sub>Mde</sub>",
			Gears.ToleranceMeasurement.AverageAllowance => "A<sub>Md</sub>",
			Gears.ToleranceMeasurement.LowerAllowance => "A<sub>Mdi</sub>",
			_ => throw JMV.EG(P)
		};

		private static string JT(Gears.ToleranceMeasurement P) => P switch
		{
			Gears.ToleranceMeasurement.Nominal => "W<sub>k</sub>",
			Gears.ToleranceMeasurement.MaximumMetal => "W<sub>k upper</sub>",
			Gears.ToleranceMeasurement.MeanMetal => "W<sub>k average</sub>",
			Gears.ToleranceMeasurement.MinimumMetal => "W<sub>k lower</sub>",
			Gears.ToleranceMeasurement.Tolerance => "T<sub>Wk</sub>",
			Gears.ToleranceMeasurement.MinimumThicknessReduction => null,
			Gears.ToleranceMeasurement.UpperAllowance => "A<sub>We</sub>",
			Gears.ToleranceMeasurement.AverageAllowance => "A<sub>W</sub>",
			Gears.ToleranceMeasurement.LowerAllowance => "A<sub>Wi</sub>",
			_ => throw JMV.EG(P)
		};

		private static string QT(Gears.ToleranceMeasurement P) => P switch
		{
			Gears.ToleranceMeasurement.Nominal => "s<sub>n</sub>",
			Gears.ToleranceMeasurement.MaximumMetal => "s<sub>n max</sub>",
			Gears.ToleranceMeasurement.MeanMetal => "s<sub>n average</sub>",
			Gears.ToleranceMeasurement.MinimumMetal => "s<sub>n min</sub>",
			Gears.ToleranceMeasurement.Tolerance => "T<sub>sn</sub>",
			Gears.ToleranceMeasurement.MinimumThicknessReduction => null,
			Gears.ToleranceMeasurement.UpperAllowance => "A<sub>sne</sub>",
			Gears.ToleranceMeasurement.AverageAllowance => "A<sub>sn</sub>",
			Gears.ToleranceMeasurement.LowerAllowance => "A<sub>sni</sub>",
			_ => throw JMV.EG(P)
		};
	}
}
#endregion

#region HHM
namespace CALLEMEX
{
	/// <summary>
	/// Describes the application of the gearing under consideration. 
	/// </summary>
	[Description("Usage")]
	public sealed class HHM : EHV<HHM>
	{
		[BJV("SpurGearLoadSharingCode")]
		Gears.GearDesigns.Cylindrical.SpurGearLoadSharingCodes QTE;

		[BJV("LeadsModified")]
		bool KTE;

		[BJV("ImprovedGearing")]
		bool CTE;

		[BJV("SafetyRequirementsAGMA")]
		Gears.SafetyRequirementsAGMA RTE = Gears.SafetyRequirementsAGMA.OneFailureIn100;

		[BJV("IsGearingRunIn")]
		bool FTE = true;

		public HHM()
		{
		}

		/// <summary>
		/// Gets the target safety requirements according to AGMA.
		/// </summary>
		public Gears.SafetyRequirementsAGMA KEXT
		{
			get => RTE;
			set
			{
				RTE = value;
				MSW();
			}
		}

		/// <summary>
		/// Determines the value of Lead Correction Factor.
		/// </summary>
		[Description("Determines the value of Lead Correction Factor")]

		public bool VNUT
		{
			get => KTE;
			set
			{
				KTE = value;
				MSW();
			}
		}

		/// <summary>
		/// This property indicates whether the gearing is ‘improved’.
		/// </summary>
		[SFL("Improved Gearing?")]
		[Description("Choose yes if gearing is adjusted at assembly, or when the compatibility of the gearing is improved by lapping.")]
		public bool YNUT
		{
			get => CTE;
			set
			{
				CTE = value;
				MSW();
			}
		}

		/// <summary>
		/// Whether the gearing has been run in or is newly manufactured.
		/// </summary>
		[Description("Choose yes if gears have been run-in, no if they are newly manufactured")]
		public bool AQMT
		{
			get => FTE;
			set
			{
				FTE = value;
				MSW();
			}
		}
		/// <summary>
		/// Load-sharing code for spur gears. It appears in reports only when the ISO 2006 Method
		/// B1XF rating is selected.
		/// </summary>
		public Gears.GearDesigns.Cylindrical.SpurGearLoadSharingCodes HOUT
		{
			get => QTE;
			set
			{
				QTE = value;
				MSW();
			}
		}

		/// <summary>
		/// Gets the properties that are not valid for reporting.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var property in base.invalidReportableProperties) yield return property;
				// For the ISO 2006 Method B1XF rating, only the base list is invalid, so these
				// usage options are reported. For every other rating method, the four properties
				// below are hidden from reports.
				if (PLG.LYY.MJUT == Materials.CylindricalGearRatingMethods.ISO2006MethodB1XF) yield break;
				yield return () => HOUT;
				yield return () => YNUT;
				yield return () => VNUT;
				yield return () => KEXT;
			}
		}
	}
}
#endregion
