/*
 * Computes gear pocketing power loss from a coefficient set. CylindricalPocketingPowerLoss stores
 * reference sizes, a raw loss table over gear speed and oil/air mixture ratio, and straight-line
 * factors for face width, helix angle and three oil viscosity ranges.
 * PocketingPowerLossCoefficientClassificationInput binds one gear's geometry and oil conditions to
 * such a set and scales the interpolated raw loss by those factors. Each coefficient setter calls
 * OnChanged, and edits inside the viscosity range specs reach OnChanged through their Changed
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.MeasuredData;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
  /// <summary>
  /// Holds one gear's values, fixed at construction; the coefficient set is read on each call, so
  /// later edits to it change the result.
  /// </summary>
  public sealed class PocketingPowerLossCoefficientClassificationInput : PowerLossInput
  {
    private readonly CylindricalPocketingPowerLoss _pocketingPowerLoss;
    private readonly double _gearOuterDiameter;
    private readonly double _pocketDimension;
    private readonly double _faceWidth;
    private readonly double _helixAngle;
    private readonly double _oilAirMixtureRatio;
    private readonly double _oilKinematicViscosity;
    private readonly double _numberOfPockets;

    public PocketingPowerLossCoefficientClassificationInput(CylindricalPocketingPowerLoss pocketingPowerLoss, double gearOuterDiameter, double pocketDimension, double faceWidth, double helixAngle, double oilAirMixtureRatio, double oilKinematicViscosity, double numberOfPockets)
    {
      _pocketingPowerLoss = pocketingPowerLoss;
      _gearOuterDiameter = gearOuterDiameter;
      _pocketDimension = pocketDimension;
      _faceWidth = faceWidth;
      _helixAngle = helixAngle;
      _oilAirMixtureRatio = oilAirMixtureRatio;
      _oilKinematicViscosity = oilKinematicViscosity;
      _numberOfPockets = numberOfPockets;
    }

    /// <summary>
    /// The factor is evaluated left to right, so the pocket dimension ratio only divides and the
    /// pocket count multiplies. With the default references: an outer diameter of 50e-3 gives 2, a
    /// pocket of 11e-3 gives 1, a face width of 0.01 gives 100*0.01-0.2 = 0.8, and a helix angle of
    /// 0 gives 1. A viscosity factor of 1 and 2 pockets then give 2*0.8*1*1/1*2 = 3.2.
    /// </summary>
    public override double HundredPercentOfMechanicalLoss(double speed, out double sign)
    {
      double signCurve;
      double scaling;
      // The table is read with the size of the speed only; the direction comes back only through
      // sign.
      var rawPocketingPowerLoss = _pocketingPowerLoss.RawPocketingPowerLossCalculation( Math.Abs( speed ), _oilAirMixtureRatio, out signCurve, out scaling );
      double diameterRatio = _gearOuterDiameter / _pocketingPowerLoss.ReferenceDiameter;
      double pocketDimensionRatio = _pocketDimension / _pocketingPowerLoss.ReferencePocketDimension;
      double faceWidthFactor = _pocketingPowerLoss.FactorForToothFlanks( _faceWidth );
      double viscosityFactor = _pocketingPowerLoss.FactorForOilKinematicViscosity( _oilKinematicViscosity );
      double helixAngleFactor = _pocketingPowerLoss.FactorForHelixAngle( _helixAngle );
      double classificationFactor = diameterRatio * faceWidthFactor * viscosityFactor * helixAngleFactor / pocketDimensionRatio * _numberOfPockets;
      // sign is not limited to ±1, since it also carries the classification factor, and zero speed
      // makes it 0; the scaling output goes unused.
      sign = Math.Sign( speed ) * signCurve * classificationFactor;

      return rawPocketingPowerLoss * classificationFactor;
    }
  }

  [Description( "Pocketing Power Loss Coefficients" )]
  public sealed class CylindricalPocketingPowerLoss : GearLoadCaseWithIsoKey, IDisposable
  {
    /// <summary>
    /// Names of the three viscosity ranges; FactorForOilKinematicViscosity finds each spec by
    /// exactly these names, so they must match the ones setupViewGenerationSpecifications gives.
    /// </summary>
    private const string lowerBound = "Less Than Lower Bound";
    private const string notBounded = "Within Bounds";
    private const string upperBound = "Greater Than Or Equal To Upper Bound";

    /// <summary>
    /// Left at 0, so by default only negative viscosities fall in the lower range.
    /// </summary>
    [UnknownProperty( "LowerBoundForOilKinematicViscosity" )]
    private double _lowerBound;

    private List<ViewGenerationSpecification> storedSpecifications;

    [UnknownProperty( "ReferenceGearOuterDiameter" )]
    private double _referenceDiameter = 25e-3;

    [UnknownProperty( "ReferenceGearPocketDimension" )]
    private double _referencePocketDimension = 11e-3;

    [UnknownProperty( "RawPocketingPowerLossLookupTable" )]
    private MeasuredGriddedData _rawPocketingPowerFlowLookup = new MeasuredGriddedData();

    [UnknownProperty( "ExtrapolationOptions" )]
    private ExtrapolationOptions _volumeFlowExtrapolationOption = CALLEMEX.MathUtility.ExtrapolationOptions.Extrapolate;

    /// <summary>
    /// With these defaults the face width factor is 100*width-0.2: 0.8 at 10e-3, zero at 2e-3 and
    /// negative below that.
    /// </summary>
    [UnknownProperty( "SlopeOfLinearEquationDefiningTheEffectOfGearFaceWidth" )]
    private double _widthSlope = 100;

    [UnknownProperty( "InterceptOfLinearEquationDefiningTheEffectOfGearFaceWidth" )]
    private double _widthIntercept = -0.2;

    /// <summary>
    /// Gives 1 at zero helix and falls by 1.8 per half turn, so a 30 degree helix (a sixth of a
    /// half turn) gives 1-0.3 = 0.7.
    /// </summary>
    [UnknownProperty( "SlopeOfLinearEquationDefiningTheEffectOfHelixAngle" )]
    private double _helixSlope = -1.8 / AngleConstants.HalfTurnInRadians;

    [UnknownProperty( "InterceptOfLinearEquationDefiningTheEffectOfHelixAngle" )]
    private double _helixIntercept = 1;

    [UnknownProperty( "UpperBoundForOilKinematicViscosity" )]
    private double _upperBound = 5e-5;

    [Obsolete( "This constructor should be called by NamedDatabase.Create only." )]
    public CylindricalPocketingPowerLoss()
    {
      setupViewGenerationSpecifications();
    }

    /// <summary>
    /// Does not build the viscosity specs; the VGSpecs getter builds them on first read if none, or
    /// the wrong count, are stored.
    /// </summary>
    public CylindricalPocketingPowerLoss( CylindricalPocketingPowerLoss viewGenerationSpecification )
      : base( viewGenerationSpecification )
    { }

    [ReadableName( "Reference Gear Outer Diameter", MeasurementType.Length )]
    public double ReferenceDiameter
    {
      get { return _referenceDiameter; }
      set
      {
        _referenceDiameter = value;
        OnChanged();
      }
    }

    [ReadableName( "Reference Gear Pocket Dimension", MeasurementType.Length )]
    public double ReferencePocketDimension
    {
      get { return _referencePocketDimension; }
      set
      {
        _referencePocketDimension = value;
        OnChanged();
      }
    }

    [ReadableName( "Raw Pocketing Power Loss Lookup Table", MeasurementType.Power )]
    public MeasuredGriddedSurface RawPocketingPowerLossLookupTable
    {
      // Each read wraps the stored grid in a new surface with axis labels and units. The setter
      // keeps only the grid, and a null value leaves the table unchanged but still raises
      // OnChanged.
      get { return new MeasuredGriddedSurface( _rawPocketingPowerFlowLookup, MeasurementTypes.RotationalFrequency, MeasurementTypes.Other, MeasurementTypes.Power, "Gear Speed", "Volumetric Oil/Air Mixture Ratio", "Raw Pocketing Power Loss" ); }
      set
      {
        if ( value != null )
          _rawPocketingPowerFlowLookup = value.Grid;
        OnChanged();
      }
    }

    [ReadableName( "Extrapolation Options" )]
    public EnumWithSelectedValue<ExtrapolationOptions> ExtrapolationOptions
    {
      // Offers the extrapolation choices with Shield left out; setting it passes the selected item
      // through VolumeFlowExtrapolationOption, which raises OnChanged.
      get { return new EnumWithSelectedValue<ExtrapolationOptions>( VolumeFlowExtrapolationOption, EnumUtility.ValuesExcept( CALLEMEX.MathUtility.ExtrapolationOptions.Shield ) ); }
      set { VolumeFlowExtrapolationOption = value.SelectedItem; }
    }

    public ExtrapolationOptions VolumeFlowExtrapolationOption
    {
      get { return _volumeFlowExtrapolationOption; }
      set
      {
        _volumeFlowExtrapolationOption = value;
        OnChanged();
      }
    }

    public double RawPocketingPowerLossCalculation( double speed, double oilAirMixtureRatio, out double signCurve, out double scaling )
    {
      // The same extrapolation option applies to both the speed axis and the mixture ratio axis.
      return RawPocketingPowerLossLookupTable.Grid.InterpolatedData( speed, oilAirMixtureRatio, VolumeFlowExtrapolationOption, VolumeFlowExtrapolationOption, out signCurve, out scaling );
    }

    [ReadableName( "Slope of Linear Equation Defining The Effect of Gear Face Width", MeasurementType.PerLength )]
    public double WidthSlope
    {
      get { return _widthSlope; }
      set
      {
        _widthSlope = value;
        OnChanged();
      }
    }

    [ReadableName( "Intercept of Linear Equation Defining The Effect of Gear Face Width", MeasurementType.PerLength )]
    public double WidthIntercept
    {
      get { return _widthIntercept; }
      set
      {
        _widthIntercept = value;
        OnChanged();
      }
    }

    public double FactorForToothFlanks( double width )
    {
      return WidthSlope * width + WidthIntercept;
    }

    [ReadableName( "Upper Bound For Oil Kinematic Viscosity", MeasurementType.KinematicViscosity )]
    public double UpperBound
    {
      get { return _upperBound; }
      set
      {
        _upperBound = value;
        OnChanged();
      }
    }

    [ReadableName( "Lower Bound For Oil Kinematic Viscosity", MeasurementType.KinematicViscosity )]
    public double LowerBound
    {
      get { return _lowerBound; }
      set
      {
        _lowerBound = value;
        OnChanged();
      }
    }

    [NamedObjectList( "Specifications For The Effect Of Oil Kinematic Viscosity" )]
    public IReadOnlyList<ViewGenerationSpecification> SpecificationsForTheEffectOfOilKinematicViscosity
    {
      get { return VGSpecs; }
    }

    [UnknownProperty( "SpecificationsForTheEffectOfOilKinematicViscosity" )]
    public List<ViewGenerationSpecification> VGSpecs
    {
      get
      {
        // Any stored list that is null or not exactly three long is replaced with fresh default
        // specs, and its entries are dropped.
        if ( storedSpecifications == null || storedSpecifications.Count != 3 )
          setupViewGenerationSpecifications();

        return storedSpecifications;
      }
      // Unsubscribes the old specs before wiring the new ones, so an old spec no longer raises
      // OnChanged here; assigning the list itself does not call OnChanged.
      set
      {
        if ( storedSpecifications != null )
        {
          foreach ( var spec in storedSpecifications )
          {
            spec.Changed -= WireUpSpecEvent;
          }
        }

        storedSpecifications = value;

        if ( storedSpecifications != null )
        {
          foreach ( var spec in storedSpecifications )
          {
            spec.Changed += WireUpSpecEvent;
          }
        }
      }
    }

    private void WireUpSpecEvent( object sender, EventArgs e )
    {
      OnChanged();
    }

    private void setupViewGenerationSpecifications()
    {
      // Goes through the VGSpecs setter so the new specs get subscribed.
      VGSpecs = new List<ViewGenerationSpecification>()
            {
                new ViewGenerationSpecification(lowerBound),
                new ViewGenerationSpecification(notBounded),
                new ViewGenerationSpecification(upperBound),
            };
    }

    /// <summary>
    /// Below LowerBound uses the first range, [LowerBound, UpperBound) the middle one, and anything
    /// else the upper one. The range's line gives Slope times the viscosity plus YIntercept, as
    /// the face width and helix angle lines do.
    /// </summary>
    public double FactorForOilKinematicViscosity( double oilKinematicViscosity )
    {
      ViewGenerationSpecification staticChartGroup;
      // With the defaults LowerBound 0 and UpperBound 5e-5, a viscosity of 3e-5 takes the
      // within-bounds line and 5e-5 itself takes the upper one. Single throws unless exactly one
      // spec has the chosen name.
      if ( oilKinematicViscosity < LowerBound )
      {
        staticChartGroup = VGSpecs.Single( _ => _.Name == lowerBound );
      }
      else if ( oilKinematicViscosity < UpperBound )
      {
        staticChartGroup = VGSpecs.Single( _ => _.Name == notBounded );
      }
      else
      {
        staticChartGroup = VGSpecs.Single( _ => _.Name == upperBound );
      }

      return staticChartGroup.Slope * oilKinematicViscosity + staticChartGroup.YIntercept;
    }

    [ReadableName( "Slope of Linear Equation Defining The Effect of Helix Angle", MeasurementType.PerLength )]
    public double HelixSlope
    {
      get { return _helixSlope; }
      set
      {
        _helixSlope = value;
        OnChanged();
      }
    }

    [ReadableName( "Intercept of Linear Equation Defining The Effect of Helix Angle", MeasurementType.PerLength )]
    public double HelixIntercept
    {
      get { return _helixIntercept; }
      set
      {
        _helixIntercept = value;
        OnChanged();
      }
    }

    /// <summary>
    /// HundredPercentOfMechanicalLoss passes the helix angle in as width.
    /// </summary>
    public double FactorForHelixAngle( double width )
    {
      return HelixSlope * width + HelixIntercept;
    }

    /// <summary>
    /// Assigning null unsubscribes the forwarding handlers from the specs; a later read of VGSpecs
    /// builds new ones.
    /// </summary>
    public void Dispose()
    {
      VGSpecs = null;
    }
  }
}
