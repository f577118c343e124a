using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System;
using System.ComponentModel;

namespace CALLEMEX
{
	/// <summary>
	/// Gleason Hypoid Mesh Single Flank Rating
	/// </summary>
	[Description("Gleason Hypoid Mesh Single Flank Rating")]
	public sealed class ONG : DOG
	{
		/// <summary>
		/// Performs a Rating of a Hypoid Rateable Mesh according to the Gleason method
		/// </summary>
		/// <param name="P">Hypoid Rateable Mesh</param>
		public ONG(LNG P) : base(P)
		{
		}

		protected override JFG HDV(QXG P)
		{
			// Throws InvalidCastException unless the mesh passed in is a VNG. Hypoid ratings only
			// accept hypoid meshes.
			return new NNG((VNG)P, this);
		}

		/// <summary>
		/// Rating curves for the drive side of the gear.
		/// </summary>
		public NNG ZKGT
		{
			// Casts the base curves to NNG, which holds because HDV only ever creates NNG
			// instances.
			get => (NNG)base.ZKGT;
			set => base.ZKGT = value;
		}

		/// <summary>
		/// Rating curves for the drive side of the pinion.
		/// </summary>
		public NNG SKGT
		{
			get => (NNG)base.SKGT;
			set => base.SKGT = value;
		}

		/// <summary>
		/// Rating Standard Name
		/// </summary>
		[SFL("Rating Standard Name")]
		public override string TDV => "Gleason";

		/// <summary>
		/// Parameters used to calculate the tooth stress.
		/// </summary>
		public LNG PKGT => (LNG)base.PKGT;

		/// <summary>
		/// Gear side, taken from the gear's drive curves. UBDT below is the pinion side.
		/// </summary>
		public VNG DBDT => ZKGT.IKGT;

		public VNG UBDT => SKGT.IKGT;

		/// <summary>
		/// Normal unit module
		/// </summary>
		public double AAGT => Math.Abs(DBDT.MYO / 2d * DBDT.TTO);

		/// <summary>
		/// The rating uses the tangential load at the large end. Adjustment is made in the geometry factor to correct the load for the mean pitch diameter.
		/// </summary>
		[Description("The rating uses the tangential load at the large end. Adjustment is made in the geometry factor to correct the load for the mean pitch diameter.")]
		[SFL("Transmitted Tangential Load at Large End", "W<sub>t</sub>", MeasurementType.Force)]
		public double DYGT => 2d * Math.Abs(DBDT.TZO) / DBDT.MYO;

		/// <summary>
		/// Elasticity factor defined by AGMA as the square-root of psi.
		/// </summary>
		[SFL("Elastic Coefficient", "C<sub>p</sub>", MeasurementType.SquareRootOfUnitForcePerUnitArea)]
		public double SYGT => PKGT.SYGT;

		/// <summary>
		/// Surface condition factor.
		/// </summary>
		[SFL("Surface Condition Factor", "C<sub>f</sub>")]
		public double MBDT => PKGT.MBDT;

		/// <summary>
		/// Size factor for tooth beading.
		/// </summary>
		[SFL("Size Factor (Bending)", "K<sub>s</sub>")]
		public Overridable<double> HLGT => PKGT.HLGT;

		/// <summary>
		/// Size factor for contact.
		/// </summary>
		[SFL("Size Factor (Contact)", "C<sub>s</sub>", Shorthand = "Size Factor (Contact)")]
		public Overridable<double> TLGT => PKGT.TLGT;

		/// <summary>
		/// The pinion's SYO divided by the gear's SYO. EMV squares this ratio.
		/// </summary>
		public double LBZ => UBDT.SYO / DBDT.SYO;

		/// <summary>
		/// Calculated Contact Stress
		/// </summary>
		[SFL("Calculated Contact Stress", "S<sub>c</sub>", MeasurementType.Stress)]
		public double EMV => SYGT * Math.Sqrt(2d * Math.Abs(DBDT.TZO) * OverridableBase<double>.TGUG(BYGT) * OverridableBase<double>.TGUG(TLGT) * ZUTT * LBZ * LBZ * PKGT.MBDT / (OverridableBase<double>.TGUG(PUV) * UBDT.JRV * UBDT.MYO * UBDT.MYO * PKGT.OYGT));

		/// <summary>
		/// Geometry Factor for Contact  (same as 'I' for gears)
		/// </summary>
		[SFL("Geometry Factor I", "I")]
		public double OYGT => PKGT.OYGT;

		/// <summary>
		/// Load distribution factor for contact and bending
		/// </summary>
		public double ZUTT => PKGT.ZUTT;

		/// <summary>
		/// Load distribution factor for contact
		/// </summary>
		[SFL("Load Distribution Factor (Contact)", "C<sub>m</sub>", Shorthand = "Load Distribution Factor")]
		public double QYGT => ZUTT;

		/// <summary>
		/// Load distribution factor for bending
		/// </summary>
		[SFL("Load Distribution Factor (Bending)", "K<sub>m</sub>", Shorthand = "Load Distribution Factor")]
		public double RYGT => ZUTT;

		/// <summary>
		/// Temperature factor for contact
		/// </summary>
		[SFL("Temperature Factor (Contact)", "C<sub>T</sub>", Shorthand = "Temperature Factor")]
		public Overridable<double> GBGT => UBGT;

		/// <summary>
		/// Temperature factor for bending
		/// </summary>
		[SFL("Temperature Factor (Bending)", "K<sub>T</sub>", Shorthand = "Temperature Factor")]
		public Overridable<double> DBGT => UBGT;

		/// <summary>
		/// Overload factor for contact
		/// </summary>
		[SFL("Overload Factor (Contact)", "C<sub>o</sub>", Shorthand = "Overload Factor")]
		public Overridable<double> BYGT => PKGT.YBDT;

		/// <summary>
		/// Overload factor for bending
		/// </summary>
		[SFL("Overload Factor (Bending)", "K<sub>o</sub>", Shorthand = "Overload Factor")]
		public Overridable<double> ZYGT => PKGT.YBDT;

		/// <summary>
		/// Temperature Factor
		/// </summary>
		public double EBDT
		{
			get
			{
				// PKGT.BBDT is held in Celsius. The limit and the formula below work in
				// Fahrenheit.
				double T = PKGT.BBDT;
				// Up to 160°F (about 71.1°C) the factor stays at 1.
				if (T <= UnitConversions.FahrenheitToCelsius(160d))
				{
					return 1;
				}
				else
				{
					// At 160°F this gives 620/620 = 1, so the factor is continuous at the limit.
					// At 250°F it gives 710/620 ≈ 1.145.
					return (460d + UnitConversions.CelsiusToFahrenheit(T)) / 620d;
				}
			}
		}

		/// <summary>
		/// Temperature factor.
		/// </summary>
		public Overridable<double> UBGT
		{
			get
			{
				// Only the calculated value is replaced. The value is recomputed on every read, so
				// it follows the current temperature.
				var P = PKGT.UBGT;
				P.SetCalculatedValue(this.EBDT);
				return P;
			}
		}

		/// <summary>
		/// Dynamic factor adjusts rated load capacity, based on the operating speeds of the gear set  (bending)
		/// </summary>
		[SFL("Dynamic Factor (Bending)", "K<sub>v</sub>")]
		public Overridable<double> PUV
		{
			get
			{
				var P = PKGT.PUV;
				// A user override is returned as it is, and no calculated value is set on it.
				if (!P.Overridden)
				{
					// Both members' WBDT must be at least 11 to use the AZTT split. Below 11, VLGT
					// is used.
					if (Math.Min(DBDT.WBDT, UBDT.WBDT) >= 11)
					{
						// Pinion MYO below LQG.LYY.AZTT gives a factor of exactly 1.
						if (UBDT.MYO < LQG.LYY.AZTT)
						{
							P.SetCalculatedValue(NLGT);
						}
						else
						{
							P.SetCalculatedValue(OLGT);
						}
					}
					else
					{
						P.SetCalculatedValue(VLGT);
					}
				}
				return P;
			}
		}

		/// <summary>
		/// Dynamic factor adjusts rated load capacity, based on the operating speeds of the gear set  (contact)
		/// </summary>
		[SFL("Dynamic Factor (Contact)", "C<sub>v</sub>", Shorthand = "Dynamic Factor")]
		public Overridable<double> JBDT => PUV;

		double NLGT
		{
			get
			{
				return 1d;
			}
		}

		double OLGT
		{
			get
			{
				// This is the mean of 1 and the VLGT expression. For AAGT = 4: √4 = 2, 5.559/7.559
				// ≈ 0.735, √0.735 ≈ 0.858, so the factor is ≈ 0.929. The result always lies
				// between 0.5 and 1.
				return 0.5 * (1 + Math.Sqrt(5.55938126d / (5.55938126d + Math.Sqrt(AAGT))));
			}
		}

		/// <summary>
		/// AAGT is already non-negative, so the square root is always real. The factor falls toward
		/// 0 as AAGT grows and equals 1 only at AAGT = 0.
		/// </summary>
		double VLGT => Math.Sqrt(5.55938126d / (5.55938126d + Math.Sqrt(Math.Abs(AAGT))));
	}

}
