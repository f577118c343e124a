using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
	/// <summary>
	/// Class to calculate Spiral bevel gear mesh data.
	/// </summary>
	[Description( "Spiral Bevel Gear Mesh Design" )]
	public sealed class YFU : XOU
	{
		#region Constructors
		/// <summary>
		/// Constructor used where gear mesh is part of a gear set and has the inputs configured by the set.
		/// For internal use by gear set only.
		/// </summary>
		/// <param name="gear1">Pinion</param>
		/// <param name="gear2">Wheel</param>
		/// <param name="gear1Position">Gear 1 position in the gear set.</param>
		/// <param name="gear2Position">Gear 2 position in the gear set.</param>
		internal YFU( SFU gear1, SFU gear2, int gear1Position, int gear2Position )
			: base( gear1, gear2, gear1Position, gear2Position )
		{
		}

		/// <summary>
		/// Unlinked constructor.
		/// </summary>
		/// <param name="designToLink">Gear design used to create this object.</param>
		public YFU( WFU designToLink )
			: base( designToLink )
		{
		}
		#endregion

		private static readonly TranslatableString0Parameters FormateRatioWarningMessage = "Formate manufacturing method is only suitable for meshes with ratio bigger than 2. Inaccurate tooth geometry is used. ";

		/// <summary>
		/// Gets the gears.
		/// </summary>
		[NamedObjectList( "Spiral Bevel Gears", Interleave = true )]
		[Browsable( false )]
		public new IReadOnlyList<SFU> NTGT => base.NTGT.Cast<SFU>().ToList();

		/// <summary>
		/// Gets spiral bevel meshed gears.
		/// </summary>
		[NamedObjectList( "Spiral Bevel Meshed Gears", Interleave = true )]
		[Browsable( false )]
		public new IReadOnlyList<TXU> SZRT => base.SZRT.Cast<TXU>().ToList();

		/// <summary>
		/// Design gear data.
		/// </summary>
		[ExpandableProperty( "Spiral Bevel Gear Set" )]
		[Browsable( false )]
		public new WFU QTGT => (WFU)base.QTGT;

		public new SFU GAGT => (SFU)base.GAGT;
		public new SFU DAGT => (SFU)base.DAGT;
		public new TXU EIGT => (TXU)CCM;
		public new TXU QIGT => (TXU)FCM;
		protected override void WDL()
		{
			// Create meshed gears ( top meshed gear with axis ).
			CCM = new TXU( this, GAGT );
			FCM = new TXU( this, DAGT );
		}

		#region Common Properties

		/// <summary>
		/// Gets the Face contact Ratio Factor. (mp)
		/// </summary>
		public override double HML
		{
			get
			{
				if( QTGT.GTL || QTGT.DTL )
					return base.HML;
				// The ratio VQL / WACT is raised to 0.2788 / log10(sin of the mean spiral angle),
				// and the result is clamped to the range 1.00 to 1.15. Linked designs use the base
				// value instead.
				double mp = 0.2111 * Math.Pow( QTGT.VQL / WACT, 0.2788 / Math.Log10( Math.Sin( QTGT.KDL ) ) ) + 0.7889;
				return Math.Max( 1.00, Math.Min( mp, 1.15 ) );
			}
		}

		#endregion

		/// <summary>
		/// Recommended D
		/// </summary>
		public double YTKT
		{
			get
			{
				double minFaceExtent = System.Math.Min( DAGT.YVCT, System.Math.Min( DAGT.ZVCT, DAGT.BVCT ) );
				double MeanConeAngle = QTGT.PressureAngle;
				// For example, a smallest face extent of 10 and NWO = 0 give D = 5 / tan(45°) = 5.
				double D = 0.5 * minFaceExtent / Math.Tan( 0.25 * Math.PI - 0.5 * MeanConeAngle );
				return D;
			}
		}

		/// <summary>
		/// Recommended D of the pinion, worked out as YTKT is for the wheel.
		/// </summary>
		public override double MaximumCutterEdgeRadius
		{
			get
			{
				double minFaceExtent = System.Math.Min( GAGT.YVCT, System.Math.Min( GAGT.ZVCT, GAGT.BVCT ) );
				double MeanConeAngle = QTGT.PressureAngle;
				double D = 0.5 * minFaceExtent / Math.Tan( 0.25 * Math.PI - 0.5 * MeanConeAngle );
				return D;
			}
		}

		protected override void TML( HAL status )
		{
			base.TML( status );

			// A message is added when EKL or JKL exceeds the wheel's XVJT, and each message is
			// linked to the property that is over the limit.
			if( DAGT.MQL.EKL > DAGT.XVJT )
			{
				WXL info1 = PXL.JT( status, ConicalGearMeshDesign.JNM, DAGT.Name, ( (GFV)SCV.SD ).TEQG( DAGT.XVJT, true ) );
				info1.YBRG = GetFirstLimitedProperties;
			}

			if( DAGT.MQL.JKL > DAGT.XVJT )
			{
				WXL Info2 = PXL.JT( status, ConicalGearMeshDesign.QNM, DAGT.Name, ( (GFV)SCV.SD ).TEQG( DAGT.XVJT, true ) );
				Info2.YBRG = GetSecondLimitedProperties;
			}
		}

		public override double GML => 0.0;

		#region Validation
		/// <summary>
		/// Check if manufacturing method is correct for the gear.
		/// </summary>
		/// <param name="status">The results of validation.</param>
		public bool BTKT( HAL status )
		{
			// Both sides of this test compare against FormateModifiedRoll. Ratios of 2 or less get
			// a warning.
			if( DAGT.QQL == ConicalManufactureMethods.FormateModifiedRoll || DAGT.QQL == ConicalManufactureMethods.FormateModifiedRoll )
			{
				if( LBZ <= 2 )
					PXL.JT( status, FormateRatioWarningMessage );
			}
			return true;
		}

		private bool CheckToothNumbersAndRatio( FXL status )
		{
			if( QTGT.DTL || QTGT.GTL )
				return true;

			if( QTGT.UseRecommendedToothProportions == false )
				return true;

			// Besides the low tooth count rule, a ratio above 7 is also flagged. Linked designs
			// and sets not using recommended proportions are exempt.
			if( GAGT.SYO < 12 && GAGT.SYO + DAGT.SYO < 40 )
				PXL.QT( status, IOU.P );

			if( LBZ > 7 )
				PXL.QT( status, IOU.TT );

			return true;
		}

		[SFL( "Wheel Inner Blade Angle Convex", MeasurementType.Angle )]
		public double ZTKT => DAGT.MQL.QKL;

		[SFL( "Wheel Outer Blade Angle Concave", MeasurementType.Angle )]
		public double STKT => DAGT.MQL.RKL;

		protected bool HGKT( FXL P )
		{
			if( QTGT.DTL || QTGT.GTL )
				return true;

			// Checks the wheel blade angles against NWO with a 5 degree margin.
			PXL.TT<YFU, double>( P, this, x => x.ZTKT ).LT<double>( x => x.QTGT.PressureAngle, UnitConversions.ToRadians( 5 ) );
			PXL.TT<YFU, double>( P, this, x => x.STKT ).WT<double>( x => x.QTGT.PressureAngle, UnitConversions.ToRadians( 5 ) );

			return true;
		}
		/// <summary>
		/// Validation of the input values.
		/// </summary>
		/// <param name="status">Results of validation.</param>
		/// <param name="stopOnFirstError">True to stop validation on first error. False to check all validation rules.</param>
		protected override void updateValidityMessage( HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus )
		{
			status.LSRG( stopOnFirstError, stopOnFirstErrorOrWarning, CheckToothNumbersAndRatio, HGKT );
			base.updateValidityMessage( status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus );
		}
		#endregion

		public CALLEMEX.MathUtility.DoubleRange TGKT
		{
			get
			{
				double mGearRatio = (double)DAGT.SYO / (double)GAGT.SYO;
				double uBeta = Math.Atan( mGearRatio );
				// The minimum is NQL / 18 divided by the sine of the angle whose tangent is the
				// ratio, and the maximum is three times the minimum. For example, a 3:1 ratio
				// gives a sine of 0.949.
				double betaMinimum = QTGT.NQL / 18 / System.Math.Sin( uBeta );
				double betaMaximum = betaMinimum * 3.0;

				return new CALLEMEX.MathUtility.DoubleRange( betaMinimum, betaMaximum );
			}
		}

		/// <summary>
		/// If pinion number of teeth are less than 12, Ramda has to be between 35 degrees and 40 degrees.
		/// </summary>
		/// <param name="statusMessage"></param>
		public bool GGKT( System.Text.StringBuilder statusMessage )
		{
			if( GAGT.SYO < 12 )
			{
				// The 35 to 40 degree window includes both ends. Only a warning is added to the
				// text and the method still returns true.
				if( QTGT.KDL < UnitConversions.ToRadians( 35 ) || QTGT.KDL > UnitConversions.ToRadians( 40 ) )
					statusMessage.Append( "Warning: When pinion has fewer than 12 teeth, spiral angle should be between 35 and 40 degrees. " );
			}
			return true;
		}

		private IEnumerable<SPV> GetFirstLimitedProperties() => new[] { PropertyFixes.Create( DAGT.MQL, x => x.EKL, DAGT.XVJT ) };
		private IEnumerable<SPV> GetSecondLimitedProperties() => new[] { PropertyFixes.Create( DAGT.MQL, x => x.JKL, DAGT.XVJT ) };
	}
}
