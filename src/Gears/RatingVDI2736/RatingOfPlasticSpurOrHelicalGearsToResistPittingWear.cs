/*
 * Rates plastic spur and helical gear meshes to VDI 2736, and also holds one ISO 6336 gear rating
 * that computes criterion B factors. The abstract mesh single flank rating builds the tooth flank
 * and tooth root load factors from inputs stored on its rateable mesh. Its plastic-plastic and
 * metal-plastic subclasses create their per-gear ratings through HDV and narrow Pinion, Wheel and
 * Mesh by casting the base members. PlasticGearRatingHelper holds per-gear temperatures, life
 * cycles and oil viscosity. The SN curve class reads its temperatures, life cycles and lubricant
 * from a gear rating, so that rating must be assigned before those members are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Geometry;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility;

namespace CALLEMEX.Gears.RatingVDI2736 {

/// <summary>
/// Mesh-level rating shared by plastic-plastic and metal-plastic meshes; most inputs are passed
/// straight through from the rateable mesh given to the constructor.
/// </summary>
[Description( "Plastic Gear VDI 2736 Abstract Mesh Single Flank Rating" )]
public abstract class PlasticVDI2736AbstractMeshSingleFlankRating
	:
	TLG
{
	protected PlasticVDI2736AbstractMeshSingleFlankRating(
		PlasticVDI2736AbstractRateableMesh mesh
	)
	: base( mesh ) { }

	/// <summary>
	/// Casts the base gear slot, so reading it throws InvalidCastException if a gear rating of
	/// another type has been stored there.
	/// </summary>
	public new PlasticVDI2736GearSingleFlankRating Pinion {
		get {
			return (PlasticVDI2736GearSingleFlankRating) base.ZKGT;
		}
		set {
			base.ZKGT = value;
		}
	}

	public new PlasticVDI2736GearSingleFlankRating Wheel {
		get {
			return (PlasticVDI2736GearSingleFlankRating) base.SKGT;
		}
		set {
			base.SKGT = value;
		}
	}

	[NamedObjectList( "Plastic VDI 2736 Cylindrical Gear Single Flank Ratings" )]
	public new IReadOnlyList<PlasticVDI2736GearSingleFlankRating> GearSingleFlankRatings
		=> DCGT<PlasticVDI2736GearSingleFlankRating>();

	public new PlasticVDI2736AbstractRateableMesh Mesh => (PlasticVDI2736AbstractRateableMesh) base.PKGT;

	/// <summary>
	/// Compares references through object, so no overloaded == is used; any argument that is not
	/// the pinion object, including null, yields the pinion.
	/// </summary>
	public PlasticVDI2736GearSingleFlankRating GetTheOtherGear(
		PlasticVDI2736GearSingleFlankRating gear
	) {
		return ( (object) gear == (object) Pinion ) ? Wheel : Pinion;
	}

	[PropertyMetadata( "Rating Standard Name" )]
	public override string TDV => "VDI 2736:2014";

	/// <summary>
	/// Returns the mesh's narrower effective face width when IsEffectiveFaceWidthIgnored is set,
	/// otherwise a unit width of 1.0.
	/// </summary>
	protected double GetFaceWidthForSpecificationCalculations() {

		return Mesh.IsEffectiveFaceWidthIgnored ?
			Mesh.NarrowerEffectiveFaceWidth :
			1.0;
	}

	/// <summary>
	/// Uses the mesh's stored TransverseContactFactor when its IsTransverseContactFactorIgnored
	/// flag is true; otherwise the factor is 1.0. The three factors below choose their values the
	/// same way, each with its own flag.
	/// </summary>
	[PropertyMetadata( "Transverse Load Factor (Contact)", "K<sub>H&alpha;</sub>", MeasurementType.Unmeasurable )]
	public override double MRV
		=> ( Mesh as PlasticVDI2736AbstractRateableMesh ).IsTransverseContactFactorIgnored ?
			( Mesh as PlasticVDI2736AbstractRateableMesh).TransverseContactFactor : 1.0;

	[PropertyMetadata( "Transverse Load Factor (Bending)", "K<sub>F&alpha;</sub>", MeasurementType.Unmeasurable )]
	public double TransverseLoadFactorBending
		=> ( Mesh as PlasticVDI2736AbstractRateableMesh).IsTransverseBendingFactorIgnored ?
			( Mesh as PlasticVDI2736AbstractRateableMesh).TransverseBendingFactor : 1.0;

	[PropertyMetadata( "Face Load Factor (Contact)", "K<sub>H&beta;</sub>", MeasurementType.Unmeasurable )]
	public override double DRV
		=> (Mesh as PlasticVDI2736AbstractRateableMesh).IsFaceContactFactorIgnored ?
			(Mesh as PlasticVDI2736AbstractRateableMesh).FaceContactFactor : 1.0;

	[PropertyMetadata( "Face Load Factor (Bending)", "K<sub>F&beta;</sub>", MeasurementType.Unmeasurable )]
	public double FaceLoadFactorBending
		=> (Mesh as PlasticVDI2736AbstractRateableMesh).IsFaceBendingFactorIgnored ?
			(Mesh as PlasticVDI2736AbstractRateableMesh).FaceBendingFactor : 1.0;

	/// <summary>
	/// K_H is a plain product, e.g. ApplicationFactor 1.25 with PUV, MRV and DRV all 1.0 gives
	/// 1.25, and DRV 1.1 would raise it to 1.375.
	/// </summary>
	[PropertyMetadata( "Factor for Tooth Flank Loading", "K<sub>H</sub>", MeasurementType.Unmeasurable )]
	public double FactorForToothFlankLoading =>
		ApplicationFactor *
		PUV *
		MRV *
		DRV;

	/// <summary>
	/// Same as K_H but with the bending factors, so the two differ only when the mesh gives
	/// different contact and bending values.
	/// </summary>
	[PropertyMetadata( "Factor for Tooth Root Load", "K<sub>F</sub>", MeasurementType.Unmeasurable )]
	public double FactorForToothRootLoad =>
		ApplicationFactor *
		PUV *
		TransverseLoadFactorBending *
		FaceLoadFactorBending;

	/// <summary>
	/// VDI 2736-2 takes K_V = 1 for plastic gears unless the mesh gives a user-specified value (PUV).
	/// </summary>
	protected override double PQV() => 1.0;

	/// <summary>
	/// Feeds the base calculation with the same face factor as DRV, so that path sees the mesh's
	/// contact value or 1.0.
	/// </summary>
	protected override double URV() => DRV;

	public override bool ERV => WOL.CT( UVL.CylindricalGearRating );

	[PropertyMetadata( "Application Factor", "K<sub>A</sub>", MeasurementType.Unmeasurable )]
	public double ApplicationFactor => ( (XYG) Mesh ).VXTT;

	[PropertyMetadata( "Coefficient of Friction", "&mu;", MeasurementType.Unmeasurable )]
	public double FrictionCoefficient => Mesh.FrictionCoefficient;

	[PropertyMetadata( "Type of Mechanism Housing" )]
	public TypeOfMechanismHousing MechanismHousingType => Mesh.MechanismHousingType;

	[PropertyMetadata( "Percentage Of Openings In The Housing Surface", MeasurementType.Percentage )]
	public double PercentageOfOpeningsInTheMechanismHousingSurface =>
		Mesh.PercentageOfOpeningsInTheMechanismHousingSurface;

	[PropertyMetadata( "Relative Tooth Engagement Time", "ED", MeasurementType.Percentage )]
	public double RelativeToothEngagementTime => Mesh.RelativeToothEngagementTime;

	[PropertyMetadata( "Heat Transfer Resistance of Housing", "R<sub>&lambda;,G</sub>", MeasurementType.AreaTempOverPower )]
	public double HeatTransferResistanceOfHousing => Mesh.HeatTransferResistanceOfHousing;

	[PropertyMetadata( "Heat Dissipating Surface Of Housing", "A<sub>G</sub>", MeasurementType.Area )]
	public double HeatDissipatingSurfaceOfHousing => Mesh.HeatDissipatingSurfaceOfHousing;

	[PropertyMetadata( "Degree of Tooth Loss", "H<sub>v</sub>", MeasurementType.Unmeasurable )]
	public double DegreeOfToothLossPercentage => Mesh.DegreeOfToothLossPercentage;

	[PropertyMetadata( "Air Temperature (Ambient and Assembly)", MeasurementType.Temperature )]
	public double AirTemperature => Mesh.AirTemperature;

	/// <summary>
	/// Math.Cos takes radians; for 20° (about 0.349 rad) cos is about 0.940 and the factor about
	/// 0.969. An angle of exactly zero returns 1.0 directly.
	/// </summary>
	[PropertyMetadata( "Helix Angle Factor (Contact)", "Z<sub>&beta;</sub>", MeasurementType.Unmeasurable )]
	public double HelixAngleFactorContact
			=> Pinion.HelixAngle == 0.0 ? 1.0 : Math.Sqrt( Math.Cos( Pinion.HelixAngle ) );

	[Category( "Frictional Wear for Plastic Gear" )]
	[Description(
		"This is the wear coefficient for plastic. Its value depends on the material combination of the gears in the mesh and which is the driving gear. " +
		"Default values are taken from pin-on-disk test results in VDI 2736 Parts 1 & 2."
	)]
	[PropertyMetadata( "Wear Coefficient", "k<sub>w</sub>", MeasurementType.WearCoefficientPlasticOrElastomer )]
	public double WearCoefficient {
		// The mesh holds one coefficient for each driving case; if the pinion's IsDriving is not
		// true, the larger-wheel-driving value is used.
		get {
			if ( Pinion.IsDriving == true ) {
				return Mesh.WearCoefficientSmallerWheelDriving;
			}
			else {
				return Mesh.WearCoefficientLargerWheelDriving;
			}
		}
	}

	/// <summary>
	/// True exactly when the pinion's IsDriving is true.
	/// </summary>
	public bool IsCriterionBPinionLessDriving {
		get {
			if ( Pinion.IsDriving == true ) {
				return true;
			}
			return false;
		}
	}

#region methods that throw NotSupportedException
	/// <summary>
	/// These base members throw NotSupportedException, so any path that reads them on a plastic
	/// mesh rating fails at run time.
	/// </summary>
	public override double QQV( double Zαt, double? lowerLimit = null, double? upperLimit = null ) => throw new NotSupportedException();
	public override double IQV( double Cγα ) => throw new NotSupportedException();
	protected double ComputeZV( double pitchLineVelocity ) => throw new NotSupportedException();
	public override FVG HRV( EVG position ) => throw new NotSupportedException();
	protected double ComputeZW() => throw new NotSupportedException();
	public override double RQV => throw new NotSupportedException();
	public override double KQV => throw new NotSupportedException();
	public override double NQV => throw new NotSupportedException();
	protected override double OQV( double position ) => throw new NotSupportedException();
	public override double LQV => throw new NotSupportedException();
	public override double WQV => throw new NotSupportedException();
	public override double YQV => throw new NotSupportedException();
	public override double BQV => throw new NotSupportedException();
	public override double ZQV => throw new NotSupportedException();
	public override double SQV => throw new NotSupportedException();

#endregion methods that throw NotSupportedException

	/// <summary>
	/// Adds seven of the throwing properties to the base list, so reporting skips them instead of
	/// reading them.
	/// </summary>
	protected override IEnumerable<Expression<GXL>> invalidReportableProperties {
		get {
			foreach ( var x in base.invalidReportableProperties ) {
				yield return x;
			}

			yield return () => LQV;
			yield return () => WQV;
			yield return () => YQV;
			yield return () => BQV;
			yield return () => ZQV;
			yield return () => SQV;
			yield return () => NQV;
		}
	}

}

/// <summary>
/// Plain storage for the user inputs of a plastic mesh; setters keep any value without checking
/// range or sign.
/// </summary>
[Description( "Plastic Gear VDI 2736 Abstract Rateable Mesh" )]
public abstract class PlasticVDI2736AbstractRateableMesh : CylindricalGearRateableMesh
{
	private string _notes;
	private double _frictionCoefficient;
	private TypeOfMechanismHousing _mechanismHousingType;
	private double _percentageOfOpeningsInTheMechanismHousingSurface;
	private double _relativeToothEngagementTime;
	private double _heatTransferResistanceOfHousing;
	private double _heatDissipatingSurfaceOfHousing;
	private double _degreeOfToothLossPercentage;
	private double _airTemperature;
	private double _flankTemperatureCoefficient;
	private double _rootTemperatureCoefficient;
	private double _wearCoefficientSmallerWheelDriving;
	private double _wearCoefficientLargerWheelDriving;
	private double _permissibleWear;

	protected PlasticVDI2736AbstractRateableMesh() { }

	public string Notes {
		get { return _notes; }
		set { _notes = value; }
	}

	public double FrictionCoefficient {
		get { return _frictionCoefficient; }
		set { _frictionCoefficient = value; }
	}

	public TypeOfMechanismHousing MechanismHousingType {
		get { return _mechanismHousingType; }
		set { _mechanismHousingType = value; }
	}

	public double PercentageOfOpeningsInTheMechanismHousingSurface {
		get { return _percentageOfOpeningsInTheMechanismHousingSurface; }
		set { _percentageOfOpeningsInTheMechanismHousingSurface = value; }
	}

	public double RelativeToothEngagementTime {
		get { return _relativeToothEngagementTime; }
		set { _relativeToothEngagementTime = value; }
	}

	public double HeatTransferResistanceOfHousing {
		get { return _heatTransferResistanceOfHousing; }
		set { _heatTransferResistanceOfHousing = value; }
	}

	public double HeatDissipatingSurfaceOfHousing {
		get { return _heatDissipatingSurfaceOfHousing; }
		set { _heatDissipatingSurfaceOfHousing = value; }
	}

	public double DegreeOfToothLossPercentage {
		get { return _degreeOfToothLossPercentage; }
		set { _degreeOfToothLossPercentage = value; }
	}

	public double AirTemperature {
		get { return _airTemperature; }
		set { _airTemperature = value; }
	}

	public double FlankTemperatureCoefficient {
		get { return _flankTemperatureCoefficient; }
		set { _flankTemperatureCoefficient = value; }
	}

	public double RootTemperatureCoefficient {
		get { return _rootTemperatureCoefficient; }
		set { _rootTemperatureCoefficient = value; }
	}

	public double WearCoefficientSmallerWheelDriving {
		get { return _wearCoefficientSmallerWheelDriving; }
		set { _wearCoefficientSmallerWheelDriving = value; }
	}

	public double WearCoefficientLargerWheelDriving {
		get { return _wearCoefficientLargerWheelDriving; }
		set { _wearCoefficientLargerWheelDriving = value; }
	}

	public double PermissibleWear {
		get { return _permissibleWear; }
		set { _permissibleWear = value; }
	}
}

/// <summary>
/// Gear rating used inside a metal-plastic or plastic-metal mesh; one constructor takes the plastic
/// gear's helper, the other the metal gear.
/// </summary>
[Description( "Plastic VDI 2736 Gear Single Flank Rating in a Metal-Plastic or a Plastic-Metal Mesh" )]
public sealed class PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal : PlasticVDI2736GearSingleFlankRating
{
	public PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal(
		PlasticGearRatingHelper plasticGear,
		MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating meshRating
	)
	: base( plasticGear, meshRating ) { }

	public PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal(
		VDI2736MetalGear metalGear,
		MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating meshRating
	)
	: base( metalGear, meshRating ) { }

	public new PlasticGearRatingHelper PlasticRatingHelper {
		get {
			return base.PlasticRatingHelper;
		}
		set {
			base.PlasticRatingHelper = value;
		}
	}
}

[Description( "Metal-Plastic or Plastic-Metal VDI 2736 Mesh Single Flank Rating" )]
public sealed class MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating : PlasticVDI2736AbstractMeshSingleFlankRating
{
	public MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating(
		VDI2736PlasticMetalRateableMesh mesh
	)
	: base( mesh ) { }

	public MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating(
		VDI2736MetalPlasticRateableMesh mesh
	)
	: base( mesh ) { }

	public new PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal Pinion {
		get {
			return ( PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal ) base.Pinion;
		}
		set {
			base.Pinion = value;
		}
	}

	public new PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal Wheel {
		get {
			return ( PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal ) base.Wheel;
		}
		set {
			base.Wheel = value;
		}
	}

	/// <summary>
	/// Picks the constructor from the runtime type: a VDI2736MetalGear gets the metal constructor,
	/// and anything else is cast to PlasticGearRatingHelper, which throws InvalidCastException for
	/// other types.
	/// </summary>
	protected override JFG HDV(
		QXG gear
	) {
		if ( gear is VDI2736MetalGear ) {
			return new PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal(
				(VDI2736MetalGear) gear,
				this
			);
		}
		else {
			return new PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal(
				(PlasticGearRatingHelper) gear,
				this
			);
		}
	}

	/// <summary>
	/// The pinion's IsMetal flag selects which typed view of the one stored mesh is returned.
	/// </summary>
	public new PlasticVDI2736AbstractRateableMesh Mesh {
		get {
			if ( Pinion.IsMetal ) {
				return MetalPlasticMesh;
			}
			else {
				return PlasticMetalMesh;
			}
		}
	}

	/// <summary>
	/// This and MetalPlasticMesh cast the same base mesh, and a cast to a type the mesh is not
	/// throws InvalidCastException.
	/// </summary>
	public VDI2736PlasticMetalRateableMesh PlasticMetalMesh {
		get {
			return (VDI2736PlasticMetalRateableMesh) base.Mesh;
		}
	}

	public VDI2736MetalPlasticRateableMesh MetalPlasticMesh {
		get {
			return (VDI2736MetalPlasticRateableMesh) base.Mesh;
		}
	}
}

/// <summary>
/// Curve view whose temperatures, life cycles and lubricant come from a gear rating rather than
/// from values set on this object.
/// </summary>
[Description( "Plastic SN Curve for the Specified Operating Conditions" )]
public sealed class PlasticSNCurveForTheSpecifiedOperatingConditions : PlasticSNCurve
{
	private PlasticVDI2736GearSingleFlankRating _gearRating;
	private PlasticVDI2736AbstractMeshSingleFlankRating _meshRating;
	private PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal _metalPlasticGearRating;
	private MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating _metalPlasticMeshRating;

	public PlasticSNCurveForTheSpecifiedOperatingConditions() { }

	/// <summary>
	/// GearRating must be set before CurveMaterial, since that line reads the material through
	/// GearRating. The parameterless constructor leaves GearRating null, so Material, Mesh and the
	/// overridden getters throw NullReferenceException until it is assigned.
	/// </summary>
	public PlasticSNCurveForTheSpecifiedOperatingConditions(
		PlasticVDI2736GearSingleFlankRating gearRating,
		PlasticVDI2736AbstractMeshSingleFlankRating meshRating
	) {
		GearRating = gearRating;
		MeshRating = meshRating;
		CurveMaterial = GearRating.PlasticMaterial;
	}

	public PlasticVDI2736GearSingleFlankRating GearRating {
		get { return _gearRating; }
		set { _gearRating = value; }
	}

	public PlasticVDI2736AbstractMeshSingleFlankRating MeshRating {
		get { return _meshRating; }
		set { _meshRating = value; }
	}

	/// <summary>
	/// No constructor fills this or MetalPlasticMeshRating; MetalPlasticGearMaterial throws
	/// NullReferenceException until this is assigned.
	/// </summary>
	public PlasticSingleFlankRatingInMetalPlasticOrPlasticMetal MetalPlasticGearRating {
		get { return _metalPlasticGearRating; }
		set { _metalPlasticGearRating = value; }
	}

	public MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating MetalPlasticMeshRating {
		get { return _metalPlasticMeshRating; }
		set { _metalPlasticMeshRating = value; }
	}

	public PlasticMaterialSpecification Material => GearRating.PlasticMaterial;

	public PlasticMaterialSpecification MetalPlasticGearMaterial => MetalPlasticGearRating.PlasticMaterial;

	public PlasticVDI2736AbstractRateableMesh Mesh => GearRating.Mesh;

	/// <summary>
	/// The material whose curves are shown, held as the base's material specification.
	/// </summary>
	public PlasticMaterialSpecification CurveMaterial {
		get { return PlasticGearMaterial; }
		set { PlasticGearMaterial = value; }
	}

	[NamedObjectList( "Flank Curve" )]
	public IReadOnlyList<PlasticContactStressCycle> FlankCurve => contactStressCycles;

	[NamedObjectList( "Root Curve" )]
	public IReadOnlyList<PlasticBendingStressCycle> RootCurve => bendingStressCycles;

	/// <summary>
	/// The setter hands the value to the base, but the getter reads the lubricant from the mesh, so
	/// a set value is not what this getter returns.
	/// </summary>
	[PropertyMetadata( "Lubricant" )]
	public override VDI2736LubricantType Lubricant {
		get {
			return Mesh.YUB.ZXDG;
		}
		set {
			base.Lubricant = value;
		}
	}

	/// <summary>
	/// Reads the gear rating's flank temperature through OverridableBase&lt;double&gt;.GetValue; as
	/// with Lubricant, the value set here goes only to the base.
	/// </summary>
	[PropertyMetadata( "Flank Temperature", MeasurementType.Temperature )]
	public override double FlankTemp {
		get {
			return OverridableBase<double>.GetValue( GearRating.FlankTemperature );
		}
		set {
			base.FlankTemp = value;
		}
	}

	[PropertyMetadata( "Root Temperature", MeasurementType.Temperature )]
	public override double RootTemp {
		get {
			return OverridableBase<double>.GetValue( GearRating.RootTemperature );
		}
		set {
			base.RootTemp = value;
		}
	}

	[PropertyMetadata( "Life Cycles", MeasurementType.Cycles )]
	public override double LifeCycles {
		get {
			return GearRating.LifeCycles;
		}
		set {
			base.LifeCycles = value;
		}
	}

	/// <summary>
	/// Hides the flank or root curve when the material flags it as unavailable. Being an iterator,
	/// onPropertyChanged runs only when a caller enumerates to the end, and again on every full
	/// enumeration.
	/// </summary>
	protected override IEnumerable<Expression<GXL>> invalidReportableProperties {
		get {
			foreach ( var x in base.invalidReportableProperties ) {
				yield return x;
			}

			if ( CurveMaterial.IsFlankCurveUnavailable ) {
				yield return () => FlankCurve;
			}

			if ( CurveMaterial.IsRootCurveUnavailable ) {
				yield return () => RootCurve;
			}

			onPropertyChanged();
		}
	}
}

/// <summary>
/// Gear rating used inside a plastic-plastic mesh; both gears are built from
/// PlasticGearRatingHelper instances.
/// </summary>
[Description( "Plastic VDI 2736 Gear Single Flank Rating in a Plastic-Plastic Mesh" )]
public sealed class PlasticGearInPlasticPlasticGearMeshSingleFlankRating : PlasticVDI2736GearSingleFlankRating
{
	public PlasticGearInPlasticPlasticGearMeshSingleFlankRating(
		PlasticGearRatingHelper gear,
		PlasticVDI2736GearMeshSingleFlankRating meshRating
	)
	: base( gear, meshRating ) { }

	public new PlasticGearRatingHelper PlasticRatingHelper {
		get {
			return base.PlasticRatingHelper;
		}
		set {
			base.PlasticRatingHelper = value;
		}
	}
}

[Description( "Plastic-Plastic VDI 2736 Mesh Single Flank Rating" )]
public sealed class PlasticVDI2736GearMeshSingleFlankRating : PlasticVDI2736AbstractMeshSingleFlankRating
{
	public PlasticVDI2736GearMeshSingleFlankRating(
		PlasticVDI2736RateableMesh mesh
	)
	: base( mesh ) { }

	public new PlasticGearInPlasticPlasticGearMeshSingleFlankRating Pinion {
		get {
			return ( PlasticGearInPlasticPlasticGearMeshSingleFlankRating ) base.Pinion;
		}
		set {
			base.Pinion = value;
		}
	}

	public new PlasticGearInPlasticPlasticGearMeshSingleFlankRating Wheel {
		get {
			return ( PlasticGearInPlasticPlasticGearMeshSingleFlankRating ) base.Wheel;
		}
		set {
			base.Wheel = value;
		}
	}

	/// <summary>
	/// Every gear in a plastic-plastic mesh is cast to PlasticGearRatingHelper; any other type
	/// throws InvalidCastException.
	/// </summary>
	protected override JFG HDV( QXG gear ) {
		return new PlasticGearInPlasticPlasticGearMeshSingleFlankRating(
			(PlasticGearRatingHelper) gear,
			this
		);
	}

	public new PlasticVDI2736RateableMesh Mesh {
		get {
			return ( PlasticVDI2736RateableMesh ) base.Mesh;
		}
	}
}

/// <summary>
/// Per-gear inputs for a plastic mesh: material, overridable flank and root temperatures, life
/// cycles and oil viscosity.
/// </summary>
public class PlasticGearRatingHelper
	: RatingHelper
{
	public PlasticGearRatingHelper( PlasticVDI2736AbstractRateableMesh mesh )
	: base( mesh ) { }

	GearMaterial _material;

	public GearMaterial Material {
		get { return _material; }
		set { _material = value; }
	}

	Overridable<double> _flankTemperature;

	public Overridable<double> FlankTemperature {
		get { return _flankTemperature; }
		set { _flankTemperature = value; }
	}

	Overridable<double> _rootTemperature;

	public Overridable<double> RootTemperature {
		get { return _rootTemperature; }
		set { _rootTemperature = value; }
	}

	private Overridable<double> _lifeCycles;

	public Overridable<double> LifeCycles {
		get {
			return _lifeCycles;
		}
		set {
			_lifeCycles = value;
		}
	}

	private double _oilViscosity;

	public double OilViscosity
	{
		get { return _oilViscosity; }
		set { _oilViscosity = value; }
	}
}

/// <summary>
/// Plastic-plastic mesh whose pinion and wheel helpers are typed as PlasticGearRatingHelper.
/// </summary>
[Description( "VDI 2736 Plastic Plastic Rateable Mesh" )]
public class PlasticVDI2736RateableMesh : XYG
{
	/// <summary>
	/// Creates two separate helpers, each bound to this mesh, so the typed getters below cast
	/// without error unless a helper of another type is assigned later.
	/// </summary>
	public PlasticVDI2736RateableMesh() {
		PinionRatingHelper = new PlasticGearRatingHelper( this );
		WheelRatingHelper = new PlasticGearRatingHelper( this );
	}

	public new PlasticGearRatingHelper PinionRatingHelper {
		get {
			return (PlasticGearRatingHelper) base.PinionRatingHelper;
		}
		set {
			base.PinionRatingHelper = value;
		}
	}

	public new PlasticGearRatingHelper WheelRatingHelper {
		get {
			return (PlasticGearRatingHelper) base.WheelRatingHelper;
		}
		set {
			base.WheelRatingHelper = value;
		}
	}
}

[Description( "ISO 6336 2019 Gear Single Flank Rating" )]
public sealed class ISO63362019GearSingleFlankRating : OBG
{
	/// <summary>
	/// The base constructor takes the gear first, so the arguments are passed in the opposite order
	/// to this constructor's parameters.
	/// </summary>
	public ISO63362019GearSingleFlankRating(
		BYG mesh,
		FBG gear
	) : base(
		gear,
		mesh
	) { }

	public new XBG Mesh {
		get {
			return (XBG) base.PKGT;
		}
		set {
			base.PKGT = value;
		}
	}

	/// <summary>
	/// ε_β, ε_α and ε_γ = ε_α + ε_β of the rateable mesh; the surface hardness HV of this gear.
	/// </summary>
	double OverlapRatio => Mesh.EDUT;

	double TransverseContactRatio => Mesh.FYGT;

	double FaceContactRatio => Mesh.FYGT + Mesh.EDUT;

	double SurfaceHardness => Material.VADG;

	/// <summary>
	/// For S ≤ 1 the factor is 1 + ε_β(√ε_γ − 1); above that S itself is blended toward √ε_γ by ε_β
	/// and held at no less than 1. With ε_β 0.5 and ε_γ 2.0, S 1.0 gives 1.207 and S 1.2 gives
	/// 1.307; both branches agree at S = 1.
	/// </summary>
	double GetCriterionBLengthOfContactFactor( double ratingMinimumSafetyFactor ) {

		if ( ratingMinimumSafetyFactor <= 1.0 ) {
			return 1.0 + OverlapRatio * ( Math.Sqrt( FaceContactRatio ) - 1.0 );
		}
		else {
			return Math.Max(
				1.0,
				ratingMinimumSafetyFactor + OverlapRatio * ( ( Math.Sqrt( FaceContactRatio )) - ratingMinimumSafetyFactor )
			);
		}
	}

	/// <summary>
	/// √ε_γ, e.g. ε_γ 2.0 gives about 1.414.
	/// </summary>
	double CriterionBPitchLineVelocitySafetyFactor {
		get {
			return ( Math.Sqrt( FaceContactRatio ) );

		}
	}

	/// <summary>
	/// HV below 162 gives 1.2, above 344 gives 1.0, and values between follow a straight line. For
	/// example, HV 250 gives 1.2 − (467.5 − 303.6)/1700 ≈ 1.104, and the line meets the limits to
	/// within about 0.0004 at both ends.
	/// </summary>
	double ComputeCriterionBLubricantsHardeningFactor() {
		double result;

		if ( SurfaceHardness < 162.0 ) {
			result = 1.2;
		}
		else if ( SurfaceHardness > 344.0 ) {
			result = 1.0;
		}
		else {
			result = 1.2 - ( ( 1.87 * SurfaceHardness ) - 303.6 ) / ( 1700.0 );
		}
		return result;
	}

	double GetCriterionBPitchLineVelocityRoughnessFactor() {
		// Scales the 2006 velocity and roughness factors Z_V·Z_R by f_ε.
		return JHMT * OKV * CriterionBLoadDistributionInfluenceFactor;
	}

	/// <summary>
	/// Uses ε_β and ε_α (the local names hold these two ratios) to choose among four cases.
	/// </summary>
	[PropertyMetadata( "Load Distribution Influence Factor", "f<sub>&epsilon;</sub>", MeasurementType.Unmeasurable )]
	public double CriterionBLoadDistributionInfluenceFactor {
		get {
			double mebering = OverlapRatio;
			double deckung = TransverseContactRatio;
			// Only an overlap of exactly zero takes this spur-gear branch; ε_α of 2.0 or more
			// gives 0.7, otherwise 1.0.
			if ( mebering == 0 ) {
				if ( deckung >= 2.0 ) {
					return 0.7;
				}
				else {
					return 1.0;
				}
			}
			else if ( mebering > 1 ) {
				// Overlap above one depends only on ε_α; e.g. ε_α 1.5 gives about 0.816, the same
				// value the branch below gives at ε_β = 1.
				return 1 / Math.Sqrt( deckung );
			}
			else {
				// Partial overlap blends between the spur and full-overlap cases; e.g. ε_β 0.5 and
				// ε_α 1.5 give √(0.5 + 0.333) ≈ 0.913. Negative overlaps also reach this branch.
				if ( deckung < 2.0 ) {
					return Math.Sqrt( 1 - mebering + mebering / deckung );
				}
				else {
					return Math.Sqrt( ( 1 - mebering ) / 2 + mebering / deckung );
				}
			}
		}
	}
}
}
