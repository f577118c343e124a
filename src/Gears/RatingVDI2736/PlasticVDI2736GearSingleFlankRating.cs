using System;
using System.ComponentModel;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX.Gears.RatingVDI2736 {

/// <summary>
/// Per-gear VDI 2736-2 rating of a plastic gear, or of the metal gear of a mixed mesh: tooth root
/// stress σ_F = K_F·Y_Fa·Y_Sa·Y_ε·Y_β·F_t/(b·m_n) and flank stress
/// σ_H = Z_E·Z_H·Z_ε·Z_β·√(K_H·F_t/(b·d_1)·(u+1)/u).
/// </summary>
[Description( "Plastic VDI 2736 Gear Single Flank Rating" )]
public abstract class PlasticVDI2736GearSingleFlankRating : CylindricalGearSingleFlankRating
{
	protected PlasticVDI2736GearSingleFlankRating(
		DLG gear,
		PlasticVDI2736AbstractMeshSingleFlankRating meshRating
	)
	: base( gear, meshRating ) { }

	public new PlasticVDI2736AbstractMeshSingleFlankRating FUV {
		get { return (PlasticVDI2736AbstractMeshSingleFlankRating) base.FUV; }
		set { base.FUV = value; }
	}

	public new PlasticVDI2736AbstractRateableMesh Mesh => (PlasticVDI2736AbstractRateableMesh) PKGT;

	/// <summary>
	/// The plastic gear's inputs; null when this is the metal gear of a mixed mesh.
	/// </summary>
	public PlasticGearRatingHelper PlasticRatingHelper {
		get { return IKGT as PlasticGearRatingHelper; }
		set { IKGT = value; }
	}

	public bool IsMetal => IKGT is VDI2736MetalGear;

	/// <summary>
	/// The plastic material as its S-N curves are read; null for a metal gear.
	/// </summary>
	public PlasticMaterialSpecification PlasticMaterial {
		get {
			GSG plastic = ( IKGT as LYG )?.XYUT;
			return plastic == null ? null : new PlasticMaterialSpecification( plastic );
		}
	}

	/// <summary>
	/// The plastic material of a plastic gear; the ISO (else AGMA) material of a metal gear.
	/// </summary>
	public override WHD Material {
		get {
			if ( IKGT is VDI2736MetalGear metal ) {
				return (WHD) metal.SecondaryRating ?? metal.PrimaryRating;
			}
			return ( IKGT as LYG )?.XYUT;
		}
	}

	[PropertyMetadata( "Helix Angle", "&beta;", MeasurementType.Angle )]
	public double HelixAngle => MBO;

	/// <summary>
	/// The gear that puts power into the mesh (torque and speed in the same sense).
	/// </summary>
	public bool IsDriving => Power > 0;

	/// <summary>
	/// ϑ_Fla = ϑ_0 + P·μ·H_V·(k_ϑ,Fla/(b·z·(v·m_n)^0.75) + R_λ,G/A_G)·ED^0.64 (VDI 2736-2), k_ϑ,Fla
	/// the gear's (from its lubricant and pairing, else the mesh's), an override of the gear's input
	/// kept; null for a metal gear.
	/// </summary>
	[PropertyMetadata( "Flank Temperature", MeasurementType.Temperature )]
	public Overridable<double> FlankTemperature {
		get {
			PlasticGearRatingHelper helper = PlasticRatingHelper;
			if ( helper == null ) {
				return null;
			}
			helper.FlankTemperature = helper.FlankTemperature ?? new Overridable<double>();
			helper.FlankTemperature.SetCalculatedValue( ToothTemperature( ( helper as LYG )?.SYUT?.Value ?? Mesh.FlankTemperatureCoefficient ) );
			return helper.FlankTemperature;
		}
	}

	/// <summary>
	/// ϑ_Fuß as the flank temperature, with k_ϑ,Fuß.
	/// </summary>
	[PropertyMetadata( "Root Temperature", MeasurementType.Temperature )]
	public Overridable<double> RootTemperature {
		get {
			PlasticGearRatingHelper helper = PlasticRatingHelper;
			if ( helper == null ) {
				return null;
			}
			helper.RootTemperature = helper.RootTemperature ?? new Overridable<double>();
			helper.RootTemperature.SetCalculatedValue( ToothTemperature( ( helper as LYG )?.ZYUT?.Value ?? Mesh.RootTemperatureCoefficient ) );
			return helper.RootTemperature;
		}
	}

	/// <summary>
	/// The VDI 2736-2 tooth temperature, °C, for the heat transfer coefficient k_ϑ: power P in W, b
	/// and m_n in mm, v the pitch line velocity in m/s, z this gear's teeth, R_λ,G in K·m²/W over
	/// A_G in m² (no housing term for an open housing, R_λ,G = 0), ED the relative engagement time.
	/// </summary>
	private double ToothTemperature( double coefficient ) {
		double housing = FUV.HeatTransferResistanceOfHousing == 0.0 ?
			0.0 :
			FUV.HeatTransferResistanceOfHousing / FUV.HeatDissipatingSurfaceOfHousing;
		double tooth = coefficient /
			( FUV.UVGT * 1000.0 * Math.Abs( SYO ) * Math.Pow( FUV.IDUT * UBO * 1000.0, 0.75 ) );
		return FUV.AirTemperature +
			Math.Abs( Power ) * FUV.FrictionCoefficient * FUV.DegreeOfToothLossPercentage * ( tooth + housing ) *
			Math.Pow( FUV.RelativeToothEngagementTime, 0.64 );
	}

	/// <summary>
	/// The plastic gear's S-N curves at its flank and root temperatures, load cycles and lubricant;
	/// null for a metal gear.
	/// </summary>
	[PropertyMetadata( "Plastic SN Curve for the Specified Operating Conditions" )]
	public PlasticSNCurveForTheSpecifiedOperatingConditions PlasticSNCurve =>
		PlasticMaterial == null ? null : new PlasticSNCurveForTheSpecifiedOperatingConditions( this, FUV );

	/// <summary>
	/// A plastic gear's S_H = σ_H,lim/σ_H and S_F = σ_F,lim/σ_F, the limits read off its S-N curves
	/// at the flank and root temperatures (VDI 2736-2); a metal gear is rated as its ISO material.
	/// </summary>
	public override double FailureMargin( FailureModes mode ) {
		PlasticSNCurveForTheSpecifiedOperatingConditions curve = PlasticSNCurve;
		if ( curve == null || ( mode != FailureModes.Contact && mode != FailureModes.Bending ) ) {
			return base.FailureMargin( mode );
		}
		return mode == FailureModes.Contact ? curve.ASNcontact / FlankPressure : curve.NSN / ToothRootStress;
	}

	/// <summary>
	/// Damage of a plastic gear's load cycles (Miner): its cycles over those its S-N curve at the
	/// flank or root temperature allows at the stress scaled by the factor; a metal gear's as its
	/// material's. Its wear damage is the averaged linear wear (in proportion to the load) over
	/// the permissible.
	/// </summary>
	public override double Damage( FailureModes mode, bool isWhole = true, double fac = 1 ) {
		if ( mode == FailureModes.Wear ) {
			return AveragedLinerWear * fac / PermissibleLinearWear;
		}
		PlasticSNCurveForTheSpecifiedOperatingConditions curve = PlasticSNCurve;
		if ( curve == null || ( mode != FailureModes.Contact && mode != FailureModes.Bending ) ) {
			return base.Damage( mode, isWhole, fac );
		}
		FailureModes curveMode = mode == FailureModes.Contact ? FailureModes.ContactPitting : FailureModes.Bending;
		return Cycles / curve.reverseLogFunction( curveMode, StressFor( mode ) * fac );
	}

	/// <summary>
	/// l_Fl: the length of the involute between the roll distances where the active contact starts
	/// and ends, (ρ_end² - ρ_start²)/d_b.
	/// </summary>
	[PropertyMetadata( "Profile Line Length of The Active Tooth Flank", "l<sub>Fl</sub>", MeasurementType.Length )]
	public double ProfileLineLength {
		get {
			double start = UTUT( FUV.DUUT ) * DGTT, end = UTUT( FUV.TUUT ) * DGTT;
			return Math.Abs( end * end - start * start ) / UYO;
		}
	}

	/// <summary>
	/// W_m = T 2π N_L H_V k_w / (b z l_Fl) (VDI 2736-2, wear of a plastic gear; k_w is the plastic's, so
	/// the metal gear of a mixed mesh wears none).
	/// </summary>
	public override double AveragedLinerWear => IsMetal ? 0.0 :
		Math.Abs( Torque ) * 2 * Math.PI * Cycles * FUV.DegreeOfToothLossPercentage * FUV.WearCoefficient /
		( Math.Abs( FaceWidth ) * Math.Abs( QHTT ) * ProfileLineLength );

	[PropertyMetadata( "Life Cycles", MeasurementType.Cycles )]
	public double LifeCycles => Cycles;

	/// <summary>
	/// Y_ε = 0.25 + 0.75/ε_α.
	/// </summary>
	[PropertyMetadata( "Contact Ratio Factor (Bending)", "Y<sub>&epsilon;</sub>", MeasurementType.Unmeasurable )]
	public double ContactRatioFactorBending => 0.25 + 0.75 / FUV.FYGT;

	/// <summary>
	/// Y_β = 1 − ε_β·β/120°, with ε_β taken as 1 above 1 and β as 30° above 30°.
	/// </summary>
	[PropertyMetadata( "Helix Angle Factor (Bending)", "Y<sub>&beta;</sub>", MeasurementType.Unmeasurable )]
	public double HelixAngleFactorBending {
		get {
			double overlap = Math.Min( 1.0, FUV.EDUT );
			double helix = Math.Min( Math.Abs( HelixAngle ), Math.PI / 6.0 );
			return 1.0 - overlap * helix / ( 2.0 * Math.PI / 3.0 );
		}
	}

	/// <summary>
	/// Y_Fa = 6·(h_Fa/m_n)·cos α_Fan / ((s_Fn/m_n)²·cos α_n), from the tooth data of the gear.
	/// </summary>
	[PropertyMetadata( "Form Factor", "Y<sub>Fa</sub>", MeasurementType.Unmeasurable )]
	public double FormFactor {
		get {
			double thickness = TJV / UBO;
			return 6.0 * GJV / UBO * Math.Cos( IKGT.IMUT ) / ( thickness * thickness * Math.Cos( JBO ) );
		}
	}

	/// <summary>
	/// Y_Sa = (1.2 + 0.13·L)·q_s^(1/(1.21 + 2.3/L)), L = s_Fn/h_Fa, q_s = s_Fn/(2·ρ_F) held
	/// within 1..8.
	/// </summary>
	[PropertyMetadata( "Stress Correction Factor", "Y<sub>Sa</sub>", MeasurementType.Unmeasurable )]
	public double StressCorrectionFactor => YBG.CJMT( DJV, TJV, GJV );

	/// <summary>
	/// Z_H = √(2·cos β_b·cos α_wt / (cos²α_t·sin α_wt)), with cos α_wt = d_b/d_w.
	/// </summary>
	[PropertyMetadata( "Zone Factor", "Z<sub>H</sub>", MeasurementType.Unmeasurable )]
	public double ZoneFactor {
		get {
			double operatingAngle = Math.Acos( Math.Abs( UYO / ZDL ) );
			double cosTransverse = Math.Cos( DVGT );
			return Math.Sqrt(
				2.0 * Math.Cos( XSGT ) * Math.Cos( operatingAngle ) /
				( cosTransverse * cosTransverse * Math.Sin( operatingAngle ) )
			);
		}
	}

	/// <summary>
	/// Z_ε = √((4 − ε_α)/3·(1 − ε_β) + ε_β/ε_α) for ε_β &lt; 1, and √(1/ε_α) from ε_β = 1.
	/// </summary>
	[PropertyMetadata( "Contact Ratio Factor (Contact)", "Z<sub>&epsilon;</sub>", MeasurementType.Unmeasurable )]
	public double ContactRatioFactorContact {
		get {
			double transverse = FUV.FYGT;
			double overlap = FUV.EDUT;
			return overlap >= 1.0 ?
				Math.Sqrt( 1.0 / transverse ) :
				Math.Sqrt( ( 4.0 - transverse ) / 3.0 * ( 1.0 - overlap ) + overlap / transverse );
		}
	}

	/// <summary>
	/// σ_F per unit tangential load without K_F: Y_Fa·Y_Sa·Y_ε·Y_β/(b·m_n).
	/// </summary>
	private double BendingStressScale =>
		FormFactor * StressCorrectionFactor * ContactRatioFactorBending * HelixAngleFactorBending / ( FUV.UVGT * UBO );

	/// <summary>
	/// σ_H per square root of tangential load without K_H: Z_E·Z_H·Z_ε·Z_β·√((u+1)/(b·d_1·u)).
	/// </summary>
	private double ContactStressScale {
		get {
			double ratio = FUV.BDUT;
			return FUV.JQV * ZoneFactor * ContactRatioFactorContact * FUV.HelixAngleFactorContact *
				Math.Sqrt( ( ratio + 1.0 ) / ( FUV.UVGT * FUV.ZKGT.YDL * ratio ) );
		}
	}

	[PropertyMetadata( "Tooth Root Stress", "&sigma;<sub>F</sub>", MeasurementType.Stress )]
	public double ToothRootStress => ContactStressAt( FUV.KDUT, true );

	[PropertyMetadata( "Flank Pressure", "&sigma;<sub>H</sub>", MeasurementType.Stress )]
	public double FlankPressure => PermissibleContactStressAt( FUV.KDUT, true );

	public override double ContactStressAt( double load, bool applyFactor ) =>
		load * BendingStressScale * ( applyFactor ? FUV.FactorForToothRootLoad : 1.0 );

	public override double BendingStressAt( double stress, bool applyFactor ) =>
		stress / BendingStressScale / ( applyFactor ? FUV.FactorForToothRootLoad : 1.0 );

	public override double PermissibleContactStressAt( double load, bool applyFactor ) =>
		ContactStressScale * Math.Sqrt( load * ( applyFactor ? FUV.FactorForToothFlankLoading : 1.0 ) );

	public override double PermissibleBendingStressAt( double stress, bool applyFactor ) {
		double root = stress / ContactStressScale;
		return root * root / ( applyFactor ? FUV.FactorForToothFlankLoading : 1.0 );
	}

	protected override double CalculatedBendingStress() => ToothRootStress;

	protected override double CalculatedContactStress() => FlankPressure;

	public override double StressFor( FailureModes mode ) {
		switch ( mode ) {
			case FailureModes.Pitting:
			case FailureModes.Contact:
			case FailureModes.ContactPitting:
				return FlankPressure;
			case FailureModes.Root:
			case FailureModes.Bending:
				return ToothRootStress;
			default:
				return base.StressFor( mode );
		}
	}

	/// <summary>
	/// VDI 2736 reads the permissible stresses straight off the material's curves for the flank
	/// or root temperature and the lubricant, so no derating factor applies on top of them.
	/// </summary>
	protected override double FailureProbability( FailureModes mode ) => 1.0;

	/// <summary>
	/// The hardness limits of the cast iron welding factor have no meaning for plastic gears.
	/// </summary>
	protected override double LowerHardnessLimit => double.NaN;

	protected override double UpperHardnessLimit => double.NaN;
}
}
