/*
 * Defines the shared base for cylindrical rack designs. It stores addendum, whole depth, tip
 * diameter, thread count, effective length, hand, worm type and an overridable normal thickness,
 * and the dedendum is derived as whole depth minus addendum. Most setters call OnChanged without
 * comparing the old and new values. The derived values chain together: the reference diameter uses
 * the tip diameter, addendum and thickness; MCJT uses the reference diameter; MBO and NGUT use
 * MCJT; and ECJT uses NGUT. When no override is set, the normal thickness falls back to half the
 * normal pitch, which is recomputed on every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// The base class for cylindrical gear rack designs.
	/// </summary>
	[Description("Cylindrical Gear Rack Design")]
	public abstract class NWD : IYD
	{
		#region Design Document

		/// <summary>
		/// This rack's tip diameter (if applicable).
		/// </summary>
		[BJV("TipDiameter")]
		private double tipDiameter;
		[SFL("Flat Tip Width", MeasurementType.Length)]
		[Description("The width of the flat top of the rack tooth.")]
		[Category("Edge Design Parameters")]
		public abstract double RPV { get; set; }

		[Browsable(false)]
		[ExpandableProperty("Nominal Rack Shape")]
		public abstract RBD CPV { get; }

		[SFL("Edge Height", MeasurementType.Length)]
		[Description("This is the height of the edge circle from the tip.")]
		[Category("Edge Design Parameters")]
		public abstract double XPV
		{
			get;
			set;
		}

		public abstract double IPV { get; set; }

		public abstract bool PPV { get; set; }

		public abstract bool NPV { get; set; }

		public abstract double OPV { get; set; }

		public abstract double VPV { get; set; }

		public abstract double LPV { get; set; }

		public abstract double WPV { get; set; }

		[Obsolete("This constructor should be called by NamedDatabase.Create only.")]
		protected NWD()
		{
		}

		protected NWD( NWD P )
			: base( P )
		{
		}

		/// <summary>
		/// Changing the addendum here leaves the whole depth fixed, so the dedendum shifts. For
		/// example, a whole depth of 2.25 with an addendum of 1 gives a dedendum of 1.25, and
		/// raising the addendum to 1.1 lowers it to 1.15.
		/// </summary>
		[SFL("Addendum", "H<sub>aP</sub>", MeasurementType.Length)]
		public double SDL
		{
			get => addendum;
			set
			{
				addendum = value;
				OnChanged();
			}
		}

		[SFL("Addendum Keeping Dedendum Constant", "H<sub>aP</sub>", MeasurementType.Length)]
		public double SKJT
		{
			get => addendum;
			set
			{
				// Captures the dedendum before the addendum changes; the HCJT setter then sets the
				// whole depth to new addendum plus old dedendum. For example, raising the addendum
				// from 1 to 1.1 with a dedendum of 1.25 gives a whole depth of 2.35, and OnChanged
				// fires through TUL.
				double dedendum = HCJT;
				addendum = value;
				HCJT = dedendum;
			}
		}
		[BJV("Addendum")]
		private double addendum;

		[SFL("Addendum Factor", "H<sub>aP</sub>*", MeasurementType.None)]
		[Description("The height between the rack tooth tip and the rack datum divided by the normal module. This determines the root diameter of the gear, given rack and gear tooth thicknesses.")]
		public double OWHT
		{
			// Both factors divide by UBO, so a UBO of 2 with an addendum of 2.5 gives 1.25; a UBO
			// of 0 gives an infinite or NaN factor.
			get => SDL / UBO;
			set => SDL = value * UBO;
		}

		/// <summary>
		/// This rack's whole depth.
		/// </summary>
		[BJV("WholeDepth")]
		private double wholeDepth;
		[SFL("Dedendum", "H<sub>fP</sub>", MeasurementType.Length)]
		[Description("The height between the rack tooth root and the rack datum. This determines the upper limit of the tip diameter of the gear, given rack and gear tooth thicknesses.")]
		public double HCJT
		{
			// The dedendum is not stored; it is always worked out from the whole depth and the
			// addendum.
			get => wholeDepth - addendum;
			// Setting the dedendum rewrites the whole depth as the current addendum plus the
			// value.
			set => TUL = SDL + value;
		}

		[SFL("Dedendum Factor", "H<sub>fP</sub>*", MeasurementType.None)]
		[Description("The height between the rack tooth root and the rack datum divided by the normal module. This determines the upper limit of the tip diameter of the gear, given rack and gear tooth thicknesses.")]
		public double BWHT
		{
			get => HCJT / UBO;
			set => HCJT = value * UBO;
		}

		[SFL("Tip Diameter", MeasurementType.Length)]
		[Category("Cutter Design Details")]
		public double HWO
		{
			get => tipDiameter;
			set
			{
				tipDiameter = value;
				OnChanged();
			}
		}

		/// <summary>
		/// The number of threads on the worm (if applicable).
		/// </summary>
		[BJV("NumberOfThreads")]
		private int numberOfThreads = 1;

		[Description("The sum of the rack addendum and dedendum. This is the maximum tooth height that could be cut by this rack.")]
		[SFL("Whole Depth", "H<sub>P</sub>", MeasurementType.Length)]
		public double TUL
		{
			get => wholeDepth;
			set
			{
				wholeDepth = value;
				OnChanged();
			}
		}

		/// <summary>
		/// The thread count, which defaults to 1, feeds both MCJT and ECJT.
		/// </summary>
		[Category("Cutter Design Details")]
		[SFL("Number of Threads", "Z<sub>W</sub>", MeasurementType.None)]
		public int TCJT
		{
			get => numberOfThreads;
			set
			{
				numberOfThreads = value;
				OnChanged();
			}
		}

		[Category("Cutter Design Details")]
		[SFL("Effective Length", MeasurementType.Length)]
		public double ZSY
		{
			get => effectiveLength;
			set
			{
				effectiveLength = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Defaults to 0.05 when nothing is read from saved data.
		/// </summary>
		[BJV("EffectiveLength")]
		private double effectiveLength = 0.05;

		[Category("Cutter Design Details")]
		[SFL("Hand")] public Gears.Hand VKJT
		{
			get => hand;
			set
			{
				hand = value;
				OnChanged();
			}
		}

		[Category("Cutter Design Details")]
		[SFL("Worm Type")]
		public Gears.WormType GCJT
		{
			get => HFU;
			set
			{
				HFU = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Read-only, and taken directly from the nominal rack shape CPV.
		/// </summary>
		[CALLEMEX.Utility.Property.SFL("Flat Root Width", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("The width of the flat root of the rack tooth.")]
		public double DCJT => CPV.VVJT;

		/// <summary>
		/// Whether the edge shape when in its working position is to
		/// use the maximum edge radius.
		/// </summary>
		[BJV("UseMaximumEdgeRadius")]
		private bool useMaximumEdgeRadius;

		[SFL("Use Maximum Edge Radius?")]
		[Category("Edge Design Parameters")]
		public bool UCJT
		{
			get => useMaximumEdgeRadius;
			set
			{
				useMaximumEdgeRadius = value;
				OnChanged();
			}
		}

		[Category("Edge Design Parameters")]
		[System.ComponentModel.Description(
			"The edge radius of the cutter tip which when roughing, determines the gear root fillet shape.")]
		[CALLEMEX.Utility.Property.SFL("Edge Radius", "&rho;<sub>0</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
		public override double KPV
		{
			// When UCJT is true, the edge radius comes from CPV.XVJT and the stored base value is
			// ignored, although the setter still writes to it.
			get => UCJT ? CPV.XVJT : base.KPV;
			set => base.KPV = value;
		}

		public override XBD FPV => CPV;

		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				foreach (var b in base.readOnlyProperties) yield return b;
				// The edge radius is read-only while the maximum radius is in use, and the convert
				// action JCJT is read-only while the thickness is not overridden.
				if (UCJT) yield return () => KPV;
				if (!XNV.Overridden) yield return () => JCJT;
				yield break;
			}
		}

		#endregion

		#region Datum tooth thickness

		// Normal pitch.
		public double TAJT => Math.PI * UBO;

		[Description(
			"The normal tooth thickness at the datum height, determines the maximum cutter working depth when roughing a gear to a particular tooth thickness.")]
		[SFL("Normal Thickness", "S<sub>Pn</sub>", MeasurementType.Length)]
		public Overridable<double> XNV
		{
			get
			{
				// Refreshes the calculated value on every read so that it follows the current UBO;
				// for example, a UBO of 2 gives π, about 3.1416.
				normalThickness.SetCalculatedValue( TAJT / 2, "From Normal Pitch" );
				return normalThickness;
			}
			set
			{
				// Returns without assigning and without raising OnChanged when IYRG(value) holds.
				if( normalThickness.IYRG( value ) ) return;
				normalThickness = value;
				OnChanged();
			}
		}

		#endregion

		#region Derived Properties

		/// <summary>
		/// For example, a tip diameter of 100 and a whole depth of 4.5 give 91.
		/// </summary>
		public double TWO => tipDiameter - wholeDepth * 2;

		[SFL("Reference Diameter", MeasurementType.Length)]
		public double YDL => tipDiameter - 2 * ( addendum + CGM.LT( Overridable<double>.TGUG( XNV ), UBO, JBO ) );

		public double MCJT
		{
			get
			{
				// For example, a UBO of 2, one thread and a reference diameter of 50 give
				// asin(0.04), about 0.04 rad. A ratio above 1 gives NaN, and a left hand negates
				// the result.
				double angle = Math.Asin( UBO * TCJT / YDL );
				if( VKJT == Gears.Hand.Left ) angle = -angle;
				return angle;
			}
		}

		public double MBO
		{
			get
			{
				// The complement of |MCJT|, negated for a left hand, so both hands share the same
				// magnitude.
				double angle = Math.PI / 2 - Math.Abs( MCJT );
				if( VKJT == Gears.Hand.Left ) angle = -angle;
				return angle;
			}
		}

		public double NGUT
		{
			get
			{
				// The cosine is even, so a negative MCJT for a left hand keeps the same magnitude
				// before the sign flip.
				double radians = Math.PI * UBO / Math.Cos( MCJT );
				if( VKJT == Gears.Hand.Left ) radians = -radians;
				return radians;
			}
		}

		/// <summary>
		/// Scales NGUT by the thread count, so the sign for a left hand carries through.
		/// </summary>
		public double ECJT => NGUT * TCJT;

		/// <summary>
		/// The X offset is half of Math.PI × UBO minus half the normal thickness.
		/// </summary>
		public override UZP APV => new UZP( Math.PI * UBO / 2 - 0.5 * Overridable<double>.TGUG( XNV ), 0 );

		/// <summary>
		/// Convert to standard tooth thickness.
		/// </summary>
		[Browsable(false)]
		[SFL("Convert to Standard Thickness")]
		public QRE JCJT => new FOV(ConvertToStandardThickness, "Convert");

		/// <summary>
		/// Convert to standard tooth thickness.
		/// </summary>
		protected void QCJT( double P, double TT )
		{
			// The new addendum is TT minus CGM.LT of the thickness; resetting the field drops any
			// override, so XNV falls back to half the pitch. The direct field write skips the IYRG
			// check, and OnChanged fires once.
			double tt = CGM.LT( P, UBO, JBO );
			addendum = TT - tt;
			normalThickness = new Overridable<double>();
			OnChanged();
		}

		private void ConvertToStandardThickness()
		{
			// Passes the current thickness, override included, and the current addendum.
			QCJT( Overridable<double>.TGUG( XNV ), SDL );
		}

		#endregion

		#region Database Stuff

		[BJV("NormalThicknessOverridable")]
		private Overridable<double> normalThickness = new Overridable<double>();

		[BJV("Hand")]
		private Gears.Hand hand = Gears.Hand.Right;
		[BJV("WormType")]
		protected Gears.WormType HFU;

		public override void ReadAdditionalXml( XmlElement element, TaskProgress progress )
		{
			base.ReadAdditionalXml( element, progress );
			double thickness;
			// A saved thickness that XBP.WG matches to half the pitch within 1e-09 loads as not
			// overridden; any other value loads as an override. Both cases go through the XNV
			// setter.
			if( HRV.VT( element, "NormalThickness", out thickness ) )
			{
				bool eq = XBP.WG( thickness, TAJT / 2, 1e-09 );
				XNV = eq
					? new Overridable<double>()
					: new Overridable<double>( thickness, true, null, null );
			}

			// Only when the maximum radius is not in use, the stored radius exceeds CPV.XVJT, and
			// XBP.WG matches the two within 1e-09, is the edge radius set to CPV.XVJT.
			bool fixEdgeRadius = !UCJT && base.KPV > CPV.XVJT;
			if( fixEdgeRadius && XBP.WG( base.KPV, CPV.XVJT, 1e-09 ) ) KPV = CPV.XVJT;
		}

		#endregion

	}
}
