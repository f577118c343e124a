using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;

namespace CALLEMEX
{
  /// <summary>
  /// Profile and lead relief
  /// </summary>
  [Description( "Bias Modification" )]
  public abstract class KCG : ICG
  {
    [BJV( "LeadEvaluationLowerLimitFactor" )]
    private double leadEvaluationLowerLimitFactor;

    [BJV( "ProfileEvaluationLowerLimitFactor" )]
    private double profileEvaluationLowerLimitFactor;

    [BJV( "ProfileLinearReliefAtLeadEvaluationUpperLimit" )]
    private double reliefAtUpperLimit;

    [BJV( "ProfileLinearReliefAtLeadEvaluationLowerLimit" )]
    private double reliefAtLowerLimit;

    /// <summary>
    /// NaN marks an unset value so that AUGT falls back to ZTV on first read.
    /// </summary>
    [BJV( "FactorAtCenterOfBiasRelief" )]
    private double zeroReliefFactor = double.NaN;

    [BJV( "LeadEvaluationUpperLimitFactor" )]
    private double leadEvaluationUpperLimitFactor = 1;

    [BJV( "ProfileEvaluationUpperLimitFactor" )]
    private double profileEvaluationUpperLimitFactor = 1;

    protected KCG( CCG P )
      : base( P )
    {
    }

    protected KCG( XmlElement P, CCG TT )
      : base( P, TT )
    {
    }

    public void ZHV( XmlElement P )
    {
      XmlElement biasElement = P.WT( "BiasModification" );
      biasElement.ET( this, false );
    }

    /// <inheritdoc />
    public override string Name
    {
      get { return "Bias Modification"; }
    }

    /// <summary>
    /// Profile or lead position which evaluation limit is applied..
    /// </summary>
    [SFL( "Lead Evaluation Upper Limit Factor", MeasurementType.NotApplicable )]
    [VKL( 0.5, 1 )]
    public double JUGT
    {
      get { return leadEvaluationUpperLimitFactor; }

      set
      {
        // The range check runs before the order check, so out-of-range values report the range
        // message.
        if ( value < 0 || 1 < value )
        {
          throw new ArgumentException( "Lead Evaluation Upper Limit Factor must be between 0 and 100%" );
        }

        // Rising to equal the lower limit is allowed; LinearReliefAtLeadPosition then returns
        // zero.
        if ( value < QUGT ) throw new ArgumentException( "Lead Evaluation Upper Limit must be greater than Lower Limit" );
        leadEvaluationUpperLimitFactor = value; PGV();
      }
    }

    /// <summary>
    /// Profile or lead position.to apply evaluation limit.
    /// </summary>
    [SFL( "Lead Evaluation Lower Limit Factor", MeasurementType.NotApplicable )]
    [VKL( 0, 0.5 )]
    public double QUGT
    {
      get { return leadEvaluationLowerLimitFactor; }

      set
      {
        if ( value < 0 || 1 < value )
        {
          throw new ArgumentException( "Lead Evaluation Lower Limit Factor must be between 0 and 100%" );
        }

        // Lower must not exceed upper; set the upper limit first when moving both up, or this
        // throws.
        if ( value > JUGT ) throw new ArgumentException( "Lead Evaluation Lower Limit must be smaller than Upper Limit" );
        leadEvaluationLowerLimitFactor = value; PGV();
      }
    }

    /// <summary>
    /// Upper end of profile evaluation range as a proportion between profile lower and upper limit values
    /// </summary>
    [VKL( 0.5, 1 )]
    [SFL( "Profile Evaluation Upper Limit Factor", MeasurementType.NotApplicable )]
    public double RUGT
    {
      get { return profileEvaluationUpperLimitFactor; }

      set
      {
        if ( value < 0 || 1 < value )
        {
          throw new ArgumentException( "Profile Evaluation Upper Limit Factor must be between 0 and 100%" );
        }

        // Equal limits are accepted, and NGV then returns zero relief.
        if ( value < KUGT ) throw new ArgumentException( "Evaluation upper limit must be greater than lower limit" );
        profileEvaluationUpperLimitFactor = value;
        PGV();
      }
    }

    /// <summary>
    /// Lower end of profile evaluation range as a proportion between profile lower and upper limit values
    /// </summary>
    [SFL( "Profile Evaluation Lower Limit Factor", MeasurementType.NotApplicable )]
    [VKL( 0, .5 )]
    public double KUGT
    {
      get { return profileEvaluationLowerLimitFactor; }

      set
      {
        if ( value < 0 || 1 < value )
        {
          throw new ArgumentException( "Profile Evaluation Lower Limit Factor must be between 0 and 100%" );
        }

        if ( value > RUGT ) throw new ArgumentException( "Evaluation lower limit must be less than upper limit" );
        profileEvaluationLowerLimitFactor = value;
        PGV();
      }
    }

    /// <summary>
    /// Linear profile relief at the upper limit for profile evaluation
    /// </summary>
    [SFL( "Relief At Upper Limit", MeasurementType.Length )]
    [VKL( 0, 0.001 )]
    [Description( "Profile Linear Relief At Lead Evaluation Upper Limit" )]
    public double CUGT
    {
      get { return reliefAtUpperLimit; }

      set
      {
        reliefAtUpperLimit = value;
        PGV();
      }
    }

    /// <summary>
    /// Linear profile relief at the lower limit for profile evaluation
    /// </summary>
    [SFL( "Relief At Lower Limit", MeasurementType.Length )]
    [VKL( 0, 0.001 )]
    [Description( "Profile Linear Relief At Lead Evaluation Lower Limit" )]
    public double FUGT
    {
      get { return reliefAtLowerLimit; }

      set
      {
        reliefAtLowerLimit = value;
        PGV();
      }
    }

    ///<summary>
    /// Total profile bias at location on the profile for a radial location within the limits of profile evaluation
    ///</summary>
    public virtual double BTV( double P, double TT )
    {
      // Clamping keeps the profile factor in [0, 1]; NGV clamps again.
      if ( TT < 0 )
      {
        TT = 0;
      }

      if ( TT > 1 )
      {
        TT = 1;
      }

      double leadRelief = LinearReliefAtLeadPosition( P );
      double biasRelief = NGV( leadRelief, TT );
      return biasRelief;
    }

    /// <summary>
    /// Total lead bias modification at location on the profile for a radial location within the limits of profile evaluation
    /// </summary>
    private double LinearReliefAtLeadPosition( double leadFactor )
    {
      // Guards against dividing by zero when both lead limits coincide.
      if ( JUGT == QUGT ) return 0;
      // Linear between FUGT at the lower lead limit and CUGT at the upper; e.g. lower 0, upper 1,
      // FUGT 0, CUGT 10e-6 gives 5e-6 at 0.5. Lead factors outside the limits are not clamped and
      // extrapolate.
      double relief = FUGT + ( CUGT - FUGT ) / ( JUGT - QUGT ) * ( leadFactor - QUGT );


      return relief;
    }

    /// <summary>
    /// Lead relief
    /// </summary>
    public double NGV( double P, double TT )
    {
      // Equal profile limits would divide by zero in the return below.
      if ( KUGT == RUGT )
        return 0;

      if ( TT < 0 )
      {
        TT = 0;
      }

      if ( TT > 1 )
      {
        TT = 1;
      }

      // The divisor is lower minus upper, so it is negative: relief is zero at the IUGT reference
      // point and changes sign across it.
      return P * ( TT - REGT.IUGT( KUGT, RUGT, AUGT ) ) / (KUGT - RUGT);
    }

    /// <summary>
    /// Proportional distance to which profile relief should be referenced to (zero relief).
    /// </summary>
    public virtual double ZTV
    {
      get { return 0.5; }
    }

  /// <summary>
  /// Proportional distance to which profile relief should be referenced to (zero relief).
  /// </summary>
    [Description( "The location on the profile where the bias relief is 0. Specified as a factor between lower (factor value of 0) and upper (factor value of 1) profile evaluation limits. For cylindrical gears the factor corresponds to a proportion of roll distance (equivalently, roll angle). The default value corresponds to the reference diameter." )]
    [SFL( "Profile Factor for 0 Bias Relief", MeasurementType.NotApplicable )]
    public double AUGT
    {
      get
      {
        if ( double.IsNaN( zeroReliefFactor ) )
        {
          // Lazily caches the virtual default, so a later change to ZTV does not affect an
          // already-read instance.
          zeroReliefFactor = ZTV;
        }

        return zeroReliefFactor;
      }

      set
      {
        // Out-of-range values throw and leave the stored value unchanged.
        if ( value < 0 || 1 < value )
        {
          throw new ArgumentException( "Profile Factor for 0 Bias Relief must be between 0 and 100%" );
        }

        zeroReliefFactor = value; PGV();
      }
    }

    public override bool STV
    {
      // Active only when some relief is non-zero; limit factors alone do not enable it.
      get { return FUGT != 0 || CUGT != 0; }
    }

    public override string ToString()
    {
      return "BiasModification";
    }

    protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
    {
      get
      {
        foreach ( var hiddenReportableProperty in base.hiddenReportableProperties )
        {
          yield return hiddenReportableProperty;
        }

        yield return () => JUGT;
        yield return () => KUGT;
        yield return () => RUGT;
        // QUGT is hidden only when the input type is measurements; the other three limits are
        // always hidden.
        if ( REGT.IGV == MicroGeometryInputTypes.Measurements ) yield return () => QUGT;
      }
    }
  }
}
