using System;
using System.ComponentModel;
using System.Xml.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Geometry;
using System.Xml;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.GleasonCALLEMEXLink;
using GSMT = CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.Gears.GearDesigns.Conical;
using System.Collections.Generic;
using CALLEMEX.Utility.Property;
using CALLEMEX.MathUtility;
using System.Linq;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
	[Description( "Spiral Bevel Gear Set Design" )]
	public sealed class WFU : AGMAGleasonConicalGearSetDesign
	{
		public const string MQM = @"Default Create Spiral Bevel Gear Set Design Report";

		public WFU()
			: this( 43, 14 )
		{
			GBO = 0.00635;
			SetNewCutters();
		}

		[BJV( "MeanSpiralAngle" )]
		private double meanSpiralAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians( 30 );

		/// <summary>
		/// Constructor to create new gear design.
		/// </summary>
		/// <param name="numberofTeethInWheel">Number of teeth in the wheel.</param>
		/// <param name="numberOfTeethInPinion">Number of teeth in the pinion.</param>
		public WFU( int numberofTeethInWheel, params int[] numberOfTeethInPinion )
			: base( numberofTeethInWheel, numberOfTeethInPinion )
		{
		}

		/// <summary>
		/// Constructor to load a saved design.
		/// </summary>
		/// <param name="xml">Gear design data in xml format.</param>
		public WFU( XmlElement xml )
			: base( xml )
		{
		}

		/// <summary>
		/// Constructor to load linked design
		/// </summary>
		/// <param name="xml">data in xml format</param>
		/// <param name="manCalcMethod">Manufacturing calculation method</param>
		public WFU( XElement xml, AGMAGleasonConicalGearGeometryMethods manCalcMethod )
			: base( xml, manCalcMethod )
		{
		}

		#region Manufacture
		private static readonly TranslatableString0Parameters CircularThicknessFactorInvalidMessage = @"Circular Thickness Factor is invalid.";
		private static readonly TranslatableString0Parameters ModuleRangeWarningMessage = @"-DEV WARNING- Module needs to be between 1.25 and 50 mm for AGMA 2101-D04 to work. See section 8.3.3 'Estimating Av', P15.";
		[NamedObjectList( "Spiral Bevel Gears", Interleave = true )]
		public new IReadOnlyList<SFU> NTGT => base.NTGT.Cast<SFU>().ToList();

		[NamedObjectList( "Spiral Bevel Meshes", Interleave = true )]
		public IReadOnlyList<YFU> MWRT => EWRT<YFU>();

		public override void ImportXml( XElement xml )
		{
			base.ImportXml( xml );
			// A saved CutterRadius takes priority; without one, the radius is recomputed from
			// BGFT.
			if( xml.Element( "CutterRadius" ) != null )
				DAGT.MQL.OXV = (double)( xml.Element( "CutterRadius" ) );
			else
				DAGT.MQL.OXV = GetStandardCutterRadius();
		}

		public new SFU DAGT => (SFU)base.DAGT;

		/// <summary>
		/// Create Pinion gear
		/// </summary>
		public override RNU GDL()
		{
			KWRT();

			try
			{
				// KWRT is called before the pinion is built and RWRT in the finally block, so RWRT
				// runs even when building the pinion or its mesh throws.
				SFU PinionGear = new SFU( this, true );
				PinionGear.Name = LJV.CU( "Pinion", NTGT, ' ', StringComparison.CurrentCulture );
				PinionGear.SYO = IFCT[ 0 ].SYO;
				QDW( PinionGear );
				// The new pinion is paired with the wheel, with -1 passed as both positions.
				IHL( DAGT, PinionGear, -1, -1 );
				return PinionGear;
			}
			finally
			{
				RWRT( false );
			}
		}

		/// <summary>
		/// Create gear node dynamically.
		/// </summary>
		/// <param name="designNode">Gear design data in xml format.</param>
		public override JCU AHL( XmlElement designNode ) => new SFU( this, designNode );

		/// <summary>
		/// Creates a new gear mesh of this design type.
		/// </summary>
		/// <returns>New gear mesh.</returns>
		protected override CCU IHL() => new YFU( this );

		/// <summary>
		/// Create a new instance of the gear mesh. This method is needed to implement the GDF framework.
		/// </summary>
		/// <param name="gear1">Pinion</param>
		/// <param name="gear2">Wheel</param>
		/// <param name="gear1Position">Gear 1 position in the gear set.</param>
		/// <param name="gear2Position">Gear 2 position in the gear set.</param>
		protected override void IHL( JCU gear1, JCU gear2, int gear1Position, int gear2Position )
		{
			new YFU( (SFU)gear1, (SFU)gear2, gear1Position, gear2Position );
		}

		/// <summary>
		/// Creates the gears in this gear design.
		/// </summary>
		/// <param name="numberofTeethInWheel">Number of teeth in wheel.</param>
		/// <param name="numberOfTeethInPinion">Number of teeth in pinion.</param>
		protected override void DDL( int numberofTeethInWheel, params int[] numberOfTeethInPinion )
		{
			// Add wheel
			SFU wheel = new SFU( this, false );
			wheel.SYO = numberofTeethInWheel;
			wheel.Name = "Wheel";
			QDW( wheel );

			// Add pinions
			int i = 1;
			foreach( int numberofTeeth in numberOfTeethInPinion )
			{
				SFU pinion = new SFU( this, true );
				pinion.SYO = numberofTeeth;
				// Pinions are numbered only when there is more than one, for example "Pinion 1"
				// and "Pinion 2".
				if( numberOfTeethInPinion.Length > 1 )
					pinion.Name = "Pinion " + i;
				else
					pinion.Name = "Pinion";
				i++;
				QDW( pinion );
			}
		}
		#endregion
		#region Rating
		/// <summary>
		/// Overrides the default rating method with the specified method.
		/// </summary>
		/// <param name="ratingMethod">
		/// Either <see cref="OverrideRatingMethods.AGMA"/> or <see cref="OverrideRatingMethods.Gleason"/>
		/// </param>
		public override CXG MHL( LDU ratingMethod ) => new EAG( this, (UUU)ratingMethod );

		/// <summary>
		/// Loads an override rating, if available.
		/// </summary>
		/// <param name="xml">Xml data.</param>
		public override CXG UHL( XmlElement xml )
		{
			return new EAG( xml, this );
		}

		/// <summary>
		/// True if advanced settings are supported. False if not (e.g. KISS bevel)
		/// </summary>
		public sealed override bool RDL => !PXCT;

		/// <summary>
		/// Mean spiral angle of the wheel.
		/// </summary>
		[Category( "Main" )]
		[SFL( "Mean Spiral Angle", "&psi;", MeasurementType.Angle )]
		[TJL]
		public sealed override double KDL
		{
			get
			{
				// The mean spiral angle comes from one of three sources in a fixed order: SHL when
				// GTL is set, the wheel's OHFT when DTL is set, otherwise the stored field. NaN
				// means the chosen source has no value yet.
				if( GTL )
				{
					if( SHL.EHGT )
						return double.NaN;

					return SHL.PBIT.LZIT.FG;
				}
				else if( DTL )
				{
					if( DAGT.OHFT == null )
						return double.NaN;
					return DAGT.OHFT.NT;
				}
				else
					return meanSpiralAngle;
			}
			set
			{
				// Rejects values below zero and at or above a quarter turn (Math.PI / 2), so 90
				// degrees itself is refused even though zero is accepted.
				if( value < 0 || value >= Math.PI / 2 )
					throw new ArgumentException( "Mean Spiral Angle has to be greater than zero and less than 90 Degrees" );

				// When GTL is set the angle is written through SHL and the local field is left
				// untouched, so the getter keeps reading the value from SHL.
				if( GTL )
					SHL.UWIT = value;
				else
				{
					// Only the local field path calls AWRT after the change; the SHL path relies
					// on its own handling.
					meanSpiralAngle = value;
					AWRT();
				}
			}
		}

		/// <summary>
		/// Input validity status
		/// </summary>
		[FVV]
		[SFL( "Design Status" )]
		public new HAL XTKT => base.Status;
		#endregion
		#region Recommended Input
		/// <summary>
		/// Tooth proportions Konverted without Overrides
		/// </summary>
		public void ATKT()
		{
			// save module
			double storedModule = PressureAngle;
			// The tooth proportion factors are saved before UseRecommendedToothProportions is cleared and written back
			// afterwards, so clearing it does not lose the current values.
			if( ToothProportionsInputMethod == ToothProportionsInputMethod.AddendumAndDepthFactors )
			{
				double speedHeightFactorTemp = MeanDepthFactor;
				double speedDepthFactorTemp = MeanAddendumFactor;
				double profileShiftCoefficientTemp = MeanClearanceFactor;

				UseRecommendedToothProportions = false;

				MeanDepthFactor = speedHeightFactorTemp;
				MeanAddendumFactor = speedDepthFactorTemp;
				MeanClearanceFactor = profileShiftCoefficientTemp;
			}
			else
			{
				double depthFactorTemp = WorkingDepthFactor;
				double profileShiftCoefficientTemp = WholeDepthFactor;
				double addendumTemp = WheelAddendumMultiplier;

				UseRecommendedToothProportions = false;

				SpecifiedWorkingDepthFactor = depthFactorTemp;
				SpecifiedWholeDepthFactor = profileShiftCoefficientTemp;
				WheelAddendumMultiplier = addendumTemp;
			}

			// Restore module, otherwise changing depth and profile shift factors will change module
			PressureAngle = storedModule;
		}

		public override double NominalPressureAngle
		{
			get
			{
				return base.NominalPressureAngle;
			}
			set
			{
				base.NominalPressureAngle = value;
				// After the base value is set, the wheel's GMCT is recomputed as 2 * SML minus
				// QKL. For example, SML = 0.35 and QKL = 0.30 give GMCT = 0.40.
				DAGT.MQL.GMCT = 2 * SML - DAGT.MQL.QKL;
			}
		}

		/// <summary>
		/// Gets a value indicating whether all meshes are within Gleason range (help file values).
		/// </summary>
		public bool ITKT
		{
			get
			{
				foreach( YFU mesh in JTGT )
				{
					if( XBP.IM( mesh.DWET ) == false )
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Indicates if recommended input values as described in "Optimizing Gear Mesh Geometry for Right and Left Spiral Bevel Gear Sets (SDL-7683)"
		/// have to be calculated.
		/// </summary>
		bool UseOptimizedRecommendedInput
		{
			get
			{
				// With exactly two gears (one pinion), the minimum wheel tooth count falls by one
				// for each extra pinion tooth, from 6/34 to 11/29. A pinion outside 6 to 11 teeth
				// never uses the optimized input.
				if( this.NTGT.Count == 2 )
				{
					if( IFCT[ 0 ].SYO == 6 && DAGT.SYO >= 34 )
						return true;
					else if( IFCT[ 0 ].SYO == 7 && DAGT.SYO >= 33 )
						return true;
					else if( IFCT[ 0 ].SYO == 8 && DAGT.SYO >= 32 )
						return true;
					else if( IFCT[ 0 ].SYO == 9 && DAGT.SYO >= 31 )
						return true;
					else if( IFCT[ 0 ].SYO == 10 && DAGT.SYO >= 30 )
						return true;
					else if( IFCT[ 0 ].SYO == 11 && DAGT.SYO >= 29 )
						return true;
					else
						return false;
				}
				else
				{
					TBP table = new TBP();
					table.BT( 6, 34 );
					table.BT( 7, 33 );
					table.BT( 8, 32 );
					table.BT( 9, 31 );
					table.BT( 10, 30 );
					table.BT( 11, 29 );
					// With more than one pinion the same pairs are looked up by AFCT. If AFCT is
					// not a key in the table, the result is false.
					if( ( (AWP)table ).CT( AFCT ) )
					{
						double minimumWheelToothNumber = ( (AWP)table ).RT( AFCT );
						return ( DAGT.SYO >= minimumWheelToothNumber );
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Graph 1 c12
		/// </summary>
		public static double NTKT( double numberOfTeethInPinion, double spiralAngle )
		{
			// for c20 = 0.25
			TBP table = new TBP();
			table.BT( 6.0, 0.1 + 0.115 / KWP.RT( spiralAngle ) );
			table.BT( 7.0, 0.11 + 0.16 / KWP.RT( spiralAngle ) );
			table.BT( 8.0, 0.13 + 0.195 / KWP.RT( spiralAngle ) );
			table.BT( 9.0, 0.145 + 0.235 / KWP.RT( spiralAngle ) );
			table.BT( 10.0, 0.175 + 0.26 / KWP.RT( spiralAngle ) );
			table.BT( 11.0, 0.21 + 0.28 / KWP.RT( spiralAngle ) );
			table.BT( 12.0, 0.21 + 0.29 / KWP.RT( spiralAngle ) );
			// The pinion tooth count is clamped to 6 to 12 before the lookup, so counts outside
			// that range take the end rows.
			return ( (AWP)table ).RT( System.Math.Min( 12, System.Math.Max( 6, numberOfTeethInPinion ) ) );
		}

		public double OTKT( double numberOfTeethInPinion, double spiralAngle )
		{
			// for c20 = 0.25
			TBP table = new TBP();
			table.BT( 5.0, 0.09 );
			table.BT( 6.0, 0.12 );
			table.BT( 7.0, 0.15 );
			table.BT( 8.0, 0.18 );
			table.BT( 9.0, 0.21 );
			table.BT( 10.0, 0.21 + 0.29 / KWP.RT( spiralAngle ) );
			table.BT( 11.0, 0.21 + 0.29 / KWP.RT( spiralAngle ) );
			table.BT( 12.0, 0.21 + 0.29 / KWP.RT( spiralAngle ) );
			// Here the count is clamped to 5 to 12. From 10 teeth upward the value depends on the
			// spiral angle; below that the entries are constants.
			return ( (AWP)table ).RT( System.Math.Min( 12, System.Math.Max( 5, numberOfTeethInPinion ) ) );
		}

		public override double RecommendedMeanAddendumFactor
		{
			get
			{
				if( LQL )
					return NTKT( AFCT, BYCT );
				else
					return OTKT( AFCT, BYCT );
			}
		}

		public override double RecommendedMeanDepthFactor
		{
			get
			{
				TBP table = new TBP();
				// Twelve or more pinion teeth always give 2. Below the smallest table row, the
				// row's value is returned directly instead of being looked up.
				if( AFCT >= 12 )
					return 2;
				else
				{
					if( LQL )
					{
						if( AFCT < 6 )
							return 1.765;

						table.BT( 6, 1.765 );
						table.BT( 7, 1.835 );
						table.BT( 8, 1.895 );
						table.BT( 9, 1.94 );
						table.BT( 10, 1.975 );
						table.BT( 11, 1.995 );
						table.BT( 12, 2.0 );
					}
					else
					{
						if( AFCT < 5 )
							return 1.75;
						table.BT( 5, 1.75 );
						table.BT( 6, 1.85 );
						table.BT( 7, 1.9 );
						table.BT( 8, 1.95 );
						table.BT( 9, 2 );
						table.BT( 10, 2 );
						table.BT( 11, 2 );
						table.BT( 12, 2 );
					}
				}

				return ( (AWP)table ).RT( AFCT );
			}
		}

		public override double RecommendedWorkingDepthFactor
		{
			get
			{
				// The optimized tables only cover 6 to 11 pinion teeth, which matches the pairs
				// that enable UseOptimizedRecommendedInput. Otherwise a fixed value is used.
				if( UseOptimizedRecommendedInput )
				{
					TBP table = new TBP();
					table.BT( 6, 1.5 );
					table.BT( 7, 1.56 );
					table.BT( 8, 1.61 );
					table.BT( 9, 1.65 );
					table.BT( 10, 1.68 );
					table.BT( 11, 1.695 );
					return ( (AWP)table ).RT( AFCT );
				}
				else
					return 1.70;
			}
		}

		// The set's spiral angle is its mean spiral angle.
		public override double SpiralAngle { get => KDL; set => KDL = value; }

		public override void CheckCageVersion() => GleasonGearSet.CheckVersion("spiral bevel set");

		public override double RecommendedWholeDepthFactor
		{
			get
			{
				if( UseOptimizedRecommendedInput )
				{
					TBP table = new TBP();
					table.BT( 6, 1.666 );
					table.BT( 7, 1.733 );
					table.BT( 8, 1.788 );
					table.BT( 9, 1.832 );
					table.BT( 10, 1.865 );
					table.BT( 11, 1.882 );
					return ( (AWP)table ).RT( AFCT );
				}
				else
					return 1.888;
			}
		}

		/// <summary>
		/// The wheel addendum factor a that gives the wheel addendum multiplier (wheel addendum over
		/// module) P at this gear ratio u and working depth factor h_k, the multiplier being
		/// a + (h_k / 2 - a) / u^2.
		/// </summary>
		private double DSCT( double wheelAddendumMultiplier )
		{
			double ratioSquared = BYCT * BYCT;
			return ( wheelAddendumMultiplier - RecommendedWorkingDepthFactor / ( 2.0 * ratioSquared ) ) / ( 1.0 - 1.0 / ratioSquared );
		}

		public override double RecommendedWheelAddendumFactor
		{
			get
			{
				if( UseOptimizedRecommendedInput )
				{
					TBP table = new TBP();
					table.BT( 6, DSCT( 0.215 ) );
					table.BT( 7, DSCT( 0.27 ) );
					table.BT( 8, DSCT( 0.325 ) );
					table.BT( 9, DSCT( 0.38 ) );
					table.BT( 10, DSCT( 0.435 ) );
					table.BT( 11, DSCT( 0.49 ) );
					return ( (AWP)table ).RT( AFCT );
				}
				else
					return 0.46;
			}
		}

		/// <summary>
		/// Returns the minimum Number of teeth in pinion for this design type.
		/// </summary>
		[SFL( "Minimum Number Of Teeth for Recommended Tooth Proportions" )]
		public override int MinNumberOfTeethForRecommendedToothProportions => 6;
		#endregion

		#region Validation
		private bool CheckLowToothNumbers( FXL status )
		{
			if( UseRecommendedToothProportions == false )
				return true;

			// Only flags a problem when recommended proportions are in use (UseRecommendedToothProportions), the pinion has
			// fewer than 12 teeth, and the pinion and wheel teeth together total less than 40.
			if( AFCT < 12 && AFCT + DAGT.SYO < 40 )
				PXL.QT( status, IOU.P );

			return true;
		}

		/// <summary>
		/// Auto check validation. Used to indicate problem area in property grid.
		/// </summary>
		/// <param name="status">Auto check status.</param>
		public bool LTKT( FXL status )
		{
			// Linked designs (GTL or DTL) skip these checks.
			if( GTL || DTL )
				return true;

			PXL.P<WFU, double>( status, this, x => x.KDL ).VT<int>( 0, 0 );

			if( NBO.P && ZQL )
			{
				// The module bounds are in metres, so 0.00125 to 0.05 is 1.25 to 50 mm.
				if( GBO < 0.00125 || GBO > 0.05 )
					PXL.JT( status, ModuleRangeWarningMessage );
			}

			PXL.P<WFU, double>( status, this, x => x.GBO ).NT( LQG.LYY.KZTT, 0 );
			PXL.P<WFU, double>( status, this, x => x.GBO ).AT( LQG.LYY.CZTT, 0 );

			// A NaN or infinite CircularThicknessFactor is reported as an invalid circular thickness factor.
			if( double.IsNaN( CircularThicknessFactor ) || double.IsInfinity( CircularThicknessFactor ) )
				PXL.ET( status, CircularThicknessFactorInvalidMessage );

			return true;
		}

		public bool WTKT( FXL status )
		{
			PXL.P<WFU, double>( status, this, x => x.WorkingDepthFactor ).AT<double>( x => x.WholeDepthFactor, 0 );
			PXL.TT<WFU, double>( status, this, x => x.WorkingDepthFactor ).IT<double>( x => x.WholeDepthFactor, 70, 0 );

			PXL.P<WFU, double>( status, this, x => x.WheelAddendumFactor ).NT( 0, 0 );
			PXL.TT<WFU, double>( status, this, x => x.WheelAddendumFactor ).IT<double>( x => x.WorkingDepthFactor, 50, 0 );

			return true;
		}

		/// <summary>
		/// Displays the valid status, error or warning for gear / worm.
		/// </summary>
		/// <param name="status">Results of the validation.</param>
		/// <param name="stopOnFirstError">True to stop auto check on first error. False to identify all errors.</param>
		protected override void updateValidityMessage( DesignValidityStatus status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus )
		{
			// The local checks run before the base validation, so when stopping on the first error
			// these are reported first.
			status.LSRG( stopOnFirstError, stopOnFirstErrorOrWarning,
					LTKT,
					CheckLowToothNumbers
						);

			base.updateValidityMessage( status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus );
		}
		#endregion

		#region Report
		/// <summary>
		/// Returns a collection of all invalid properties which we wish to report on and include in
		/// a gear set report.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach( Expression<GXL> property in base.invalidReportableProperties )
					yield return property;

				if( YQL == false )
					yield return () => AllowableScoringIndex;
			}
		}

		/// <summary>
		/// Invalid extra rating methods for this design.
		/// </summary>
		public override Dictionary<string, CXG> BHL( LDU ratingMethod ) =>
			new Dictionary<string, CXG>
			{
                { "Gleason", new EAG( this, (UUU)ratingMethod, OverrideRatingMethods.Gleason ) },
                { "AGMA", new EAG( this, (UUU)ratingMethod, OverrideRatingMethods.AGMA ) }
			};
		#endregion

		#region Results
		/// <summary>
		/// Results always come from the first mesh, so the set needs at least one mesh.
		/// </summary>
		public override VYM EOV( params string[] names ) => JTGT[ 0 ].EOV( names );
		#endregion

		public override HRG ZHL( UXG data )
		{
			return new SAG( data );
		}
		#region GDF

		public override bool SUL => true;
		#endregion

		/// <summary>
		/// Flow back method name for different cutter method.
		/// </summary>
		/// <param name="isPinion"></param>
		public override bool LDL( bool isPinion )
		{
			if( DTL )
				return false;

			// The && binds tighter than ||, so this is true for an unlinked set using the pinion
			// cutter method, or for a pinion whose WOL contains NominalCutterAngle.
			return GTL == false &&
				ManufacturingMethod == CALLEMEX.GleasonCALLEMEXLink.CutterMethod.PinionCutter ||
				( isPinion && WOL.CT( UVL.NominalCutterAngle ) );
		}

		public List<YFU> JTGT => base.JTGT.Cast<YFU>().ToList();

		public override bool ETL => true;
	}
}
