/*
 * Models one planet gear of a cylindrical planetary set: it keeps its position and planet count in
 * a lazily created planet design (OQG) and lays out a gear copy for every planet. KNL's AU event
 * and the VKL override keep the gear position and the design's SYTT in step. The sun and annulus
 * are found among the meshing gears NYRT, and updateValidityMessage uses them to report assembly,
 * mesh, spacing and factorising problems. Per-planet assembly indices and side band factors are
 * exposed as lists of small wrappers whose setters write back through YBXT and BBXT.
 */
namespace CALLEMEX
{
  using CALLEMEX.Utility ;
  using CALLEMEX.Utility.Translation ;
  using System ;
  using System.Collections.Generic ;
  using System.ComponentModel ;
  using System.Linq ;
  using System.Linq.Expressions ;
  using MAU = CALLEMEX.MastaAPIUtility ;

  /// <summary>
  /// Cylindrical planet gear
  /// </summary>
  [Description("Cylindrical Planet Gear Design")]
  public sealed class KUM : DZU
  {
    #region Fields

    /// <summary>
    /// Holds the design behind KNL; read it through KNL so the lazy creation and the AU
    /// subscription happen.
    /// </summary>
    private OQG planetDesign ;
    /// <summary>
    /// Holds one factor per planet; ZBXT rebuilds it when its length no longer equals VTL.
    /// </summary>
    [BJV("PlanetSideBandAmplitudeFactors" ) ]
    private Double[] sideBandAmplitudeFactors ;

    private static readonly TranslatableString0Parameters factorisingSunMessage =
            (TranslatableString0Parameters)"Planets Have Factorising Sun. The number of sun teeth is divisible by the number of planets." ;
    private static readonly TranslatableString0Parameters factorisingAnnulusMessage =
            (TranslatableString0Parameters)"Planets Have Factorising Annulus. The number of annulus teeth is divisible by the number of planets." ;
    private static readonly TranslatableString0Parameters meshErrorsMessage =
            (TranslatableString0Parameters)"The planet's meshes have errors" ;
    private static readonly TranslatableString0Parameters notEnoughRoomMessage =
        (TranslatableString0Parameters)"Planetary Gear Set Assembly Failure. There is not enough room to contain the planets.";
    private static readonly TranslatableString0Parameters assemblyFailureMessage =
        (TranslatableString0Parameters)"Planet Gear Assembly Failure. The planet gear set cannot be assembled with the current planet angles. Deselect Planetary Details > Regularly Spaced Planets if it is selected, and set Planet Assembly Indices to integer values.";
    #endregion Fields

    public new SDM CBXT
    {
      get
      {
        return (SDM)base.QTGT ;
      }
    }
    #region Constructors

    /// <summary>Initializes a new instance of the KUM class. </summary>
    public KUM( PWU P, Int32 TT, LDM GT )
      : base( P, TT, GT )
    {
      // Goes through the VKL override, so the planet design's SYTT gets the same starting value.
      this.VKL( -1, new UZP( 0.025, 0.0 ) ) ;
    }

    public KUM( PWU P, System.Xml.XmlElement TT )
      : base( P, TT )
    {
      QTV documentInfo = HRV.HG( TT.OwnerDocument ) ;
      // Only files without a PlanetDesign element reach KUL.JT; reading KNL here creates a default
      // design if none exists yet.
      if ( TT[ "PlanetDesign" ] == null )
        KUL.JT( KNL, TT, ( MAU.TaskProgress )null ) ;
    }

    #endregion Constructors

    #region Properties

    [BJV( "PlanetDesign" )]
    public OQG KNL
    {
      get
      {
        if ( planetDesign == null )
          KNL = new OQG( false ) ;
        return planetDesign ;
      }
      // Unhooks the previous design before replacing it, so a discarded design no longer calls
      // OnPlanetDesignChanged.
      set
      {
        if ( planetDesign != null )
          planetDesign.AU -= new Action( OnPlanetDesignChanged ) ;
        planetDesign = value ;
        if ( planetDesign != null )
          planetDesign.AU += new Action( OnPlanetDesignChanged ) ;
      }
    }

    private void OnPlanetDesignChanged()
    {
      // When CBXT.TLRT is set, the change is passed to CBXT.LVRT.MXL; otherwise the design's SYTT
      // is copied back to this gear unless it already matches. LTGT runs in both cases.
      if ( CBXT.TLRT )
        CBXT.LVRT.MXL( this ) ;
      else if ( !INFT(-1).UJUG( KNL.SYTT ) )
        PNFT( -1, KNL.SYTT ) ;
      LTGT() ;
    }

    public override string LDV
    {
      get
      {
        return base.LDV + VTL ;
      }
    }

    public override string RLO
    {
      get
      {
        return "CylindricalPlanetGearDesign" ;
      }
    }

    /// <summary>
    /// Mirrors OnPlanetDesignChanged in the other direction. The UJUG check skips HBTT when SYTT
    /// already holds TT, and the result is true if either the base call or this copy changed
    /// something.
    /// </summary>
    public override Boolean VKL( int P, UZP TT )
    {
      Boolean changed = base.VKL( P, TT ) ;
      if ( !KNL.SYTT.UJUG( TT ) )
      {
        KNL.HBTT( TT ) ;
        changed = true;
      }
      return changed ;
    }

    protected override void OKL()
    {
      // The planet design's CTV runs before the base OKL.
      KNL.CTV() ;
      base.OKL() ;
    }

    #endregion Properties

    [BPV]
    public override CALLEMEX.Geometry.TwoD.InternalExternalType QBO
    {
      get
      {
        return base.QBO ;
      }
      set
      {
        // Any value other than External throws, so QBO stays External; both property lists below
        // also hide it and mark it read-only.
        if ( value != CALLEMEX.Geometry.TwoD.InternalExternalType.External ) throw new InvalidOperationException( "Planet gears cannot be internal" ) ;
        base.QBO = value ;
      }
    }

    protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
    {
      get
      {
        foreach ( var exp in base.hiddenReportableProperties )
          yield return exp ;
        yield return () => QBO ;
      }
    }

    protected override IEnumerable<Expression<GXL>> readOnlyProperties
    {
      get
      {
        foreach ( var exp in base.readOnlyProperties )
          yield return exp ;
        yield return () => QBO ;
      }
    }

    public override Boolean OTL
    {
      get
      {
        return true ;
      }
    }

    /// <summary>
    /// Uses only the first meshing gear that is not a planet. For example, with ZBV = 1, P = π/2,
    /// that gear's SYO = 30 and this SYO = 20, rotation is 0.75π before being reduced modulo YYRT.
    /// With no such gear the result is 0.
    /// </summary>
    public Double QSL( Double P )
    {
      foreach ( DZU meshingGear in NYRT.Where( EE => !( EE is KUM ) ) )
      {
        Double rotation = ( meshingGear.ZBV * P * meshingGear.SYO ) / this.SYO ;
        return rotation % YYRT ;
      }
      return 0 ;
    }

    #region Properties

    public UZP QTB
    {
      get
      {
        return INFT( -1 ) ;
      }
    }

    public TBM XBXT
    {
      // Planet 1 sits at QTB with baseAngle and no phase. Each later planet is placed at
      // QTB.PT(angle) and turned by baseAngle + QSL(angle) + angle. With VTL = 4 and no stored
      // angles, planet 2 uses angle π/2.
      get
      {
        TBM planets = new TBM() ;
        WYM planetGear = (TBM)JXB().GU() ;
        Double angle = 0 ;
        UZP position = QTB ;
        Double baseAngle = QTGT.DJFT( this, true, -1, 0 ) ;
        planetGear.MU( baseAngle ) ;
        planetGear.JU = position ;
        planets.EM( planetGear ) ;
        for ( Int32 i = 1; i < VTL; ++i )
        {
          // Stored angles cover planets 2 to VTL only, so they are used only when there are
          // exactly VTL - 1 of them. Any other length falls back to even spacing of (Math.PI * 2) /
          // VTL per planet.
          if ( KNL.QBTT != null && KNL.QBTT.GetLength( 0 ) == VTL - 1 )
            angle = KNL.QBTT[ i - 1 ] ;
          else
            angle = ( Math.PI * 2 ) / VTL * i ;

          position = QTB.PT( angle ) ;
          planetGear = (TBM)JXB().GU() ;
          Double phase = QSL( angle ) ;
          planetGear.MU( baseAngle + phase + angle ) ;
          planetGear.JU = position ;
          planets.EM( planetGear ) ;
        }
        return planets ;
      }
    }

    [Description( "The number of teeth on the meshing sun is divisible by the number of planets." )]
    public Boolean ABXT
    {
      get
      {
        // Without a sun the result is false; otherwise the tooth count over VTL goes to XBP.HM
        // with tolerance 1E-12, for example 24 / 4 = 6.
        if (NBXT == null )return false ;
        return XBP.HM( ( Double ) NBXT.SYO / VTL, 1E-12 ) ;
      }
    }

    [Description( "The number of teeth on the meshing annulus is divisible by the number of planets." )]
    public Boolean IBXT
    {
      get
      {
        if ( PBXT == null ) return false ;
        return XBP.HM( ( Double ) PBXT.SYO / VTL, 1E-12 ) ;
      }
    }

    public DZU PBXT
    {
      get
      {
        // The first meshing gear with AGY is used as the annulus, and NBXT below takes the first
        // gear with neither AGY nor KUM type as the sun. Later matches are ignored.
        return NYRT.FirstOrDefault( TT => TT.AGY ) ;
      }
    }

    public DZU NBXT
    {
      get
      {
        return NYRT.FirstOrDefault( TT => !TT.AGY && !( TT is KUM ) ) ;
      }
    }

    #endregion Properties

    public void OBXT( HAL P )
    {
      if ( IBXT ) PXL.QT( P, factorisingAnnulusMessage ) ;
      if ( ABXT ) PXL.QT( P, factorisingSunMessage ) ;

    }

    public Boolean VBXT( HAL P )
    {
      // The index and mesh checks run only when CBXT.ZYXT is set. An index passes within 0.001 of
      // the XBP.HM test, so 2.0004 passes and 2.01 fails.
      if ( TZXT )
      {
        Boolean allIntegral = true ;
        foreach ( Double index in WBXT )
          if ( !XBP.HM( index, 0.001 ) ) { allIntegral = false ; break ; }
        if ( !allIntegral ) PXL.JT( P, assemblyFailureMessage ) ;
        // If either mesh reports CKFT, a VUM is built for the gear set and its settings for this
        // gear are prepared with TG. The fix action is attached to the message only when
        // CBXT.FJFT() is true.
        if ( PYRT( NBXT, -1, -1 ).CKFT || PYRT( PBXT, -1, -1 ).CKFT )
        {
          VUM meshFixer = new VUM( CBXT ) ;
          NUM planetSettings = (NUM)meshFixer.AT( this ) ;
          planetSettings.TG() ;
          WXL message = PXL.ET( P, meshErrorsMessage ) ;
          if ( CBXT.FJFT() )
            message.DZRG( new AOV[] { new FOV( new Action( meshFixer.XT ), "Change Centre Distance and Number of Teeth" ) } ) ;
        }
      }
      // This room check runs whatever TZXT is. VTL > 1 leaves out a single planet, where sin(π) =
      // 0 would make the product 0. For VTL = 3 and EEW = 100 the product is about 86.6, so an HWO
      // of 86.6 or more raises notEnoughRoomMessage.
      if ( VTL > 1 && KNL.EEW * Math.Sin( Math.PI / VTL ) <= HWO )
        PXL.JT( P, notEnoughRoomMessage ) ;
      return true;
    }

    protected override void updateValidityMessage( HAL status, Boolean stopOnFirstError, Boolean stopOnFirstErrorOrWarning, Boolean isTemporaryStatus )
    {
      // The base checks run first, then assembly and room checks, then the factorising warnings.
      base.updateValidityMessage( status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus ) ;
      VBXT( status ) ;
      OBXT( status ) ;
    }


    #region Properties

    public Boolean LBXT
    {
      get
      {
          return NBXT != null && PBXT != null ;
      }
    }

    #endregion Properties

    public override void LKL( PUM P )
    {
      base.LKL( P ) ;
      // The cast throws InvalidCastException unless P is a NUM; its PT and IT go into the design's
      // EEW and VTL.
      NUM settings = (NUM)P ;
      KNL.EEW = settings.PT ;
      KNL.VTL = settings.IT ;
    }

    #region Properties

    public override Int32 VTL
    {
      get
      {
        return KNL.VTL ;
      }
      set
      {
        KNL.VTL = value ;
      }
    }

    /// <summary>
    /// Stored angles and assembly indices are the same array in different units: the getter divides
    /// each angle by the gear set's TBXT and the setter multiplies back. With TBXT = 0.5, a stored
    /// 1.0 reads as index 2.
    /// </summary>
    public Double[] WBXT
    {
      get
      {
        Double divisor = ( ( SDM )( QTGT ) ).TBXT ;
        return planetDesign.QBTT.Select( ( Double T ) => T / divisor ).ToArray() ;
      }
      set
      {
        Double factor = ( ( SDM )( QTGT ) ).TBXT ;
        planetDesign.QBTT = value.Select( (Double T) => T * factor ).ToArray() ;
      }
    }

    /// <summary>Sets the planet assembly index for a single planet. </summary>
    public void YBXT( Int32 P, Double TT )
    {
      // Assigning back through WBXT is what converts the edited index into a stored angle.
      Double[] indices = VUV.XG( WBXT ) ;
      indices[P] = TT ;
      WBXT = indices ;
      onPropertyChanged() ;
    }
    /// <summary>Sets the planet side band amplitude factor for a single planet. </summary>
    public void BBXT( Int32 P, Double TT )
    {
      Double[] factors = VUV.XG( ZBXT ) ;
      factors[P] = TT ;
      ZBXT = factors ;
      onPropertyChanged() ;
    }

    public Double[] ZBXT
    {
      get
      {
        // A change of VTL, for example from 3 to 4, discards every existing factor and starts
        // again with 1.0 for each planet.
        if ( sideBandAmplitudeFactors == null || sideBandAmplitudeFactors.Length != this.VTL )
        {
          sideBandAmplitudeFactors = Enumerable.Repeat( 1.0, this.VTL ).ToArray() ;
        }
        return sideBandAmplitudeFactors ;
      }
      set
      {
        // The assignment is skipped when the AGV.KT comparison reports IT. Otherwise ToArray
        // stores a copy, so later edits to the caller's array do not reach this gear, and the
        // design's CTV is called.
        if ( AGV.KT( sideBandAmplitudeFactors, value ).IT ) return ;
        sideBandAmplitudeFactors = value == null ? null : value.ToArray() ;
        planetDesign.CTV() ;
      }
    }

    [Description("Used in the calculation of the planetary sideband content in Design Mode as a factor for each planet to annulus mesh which multiplies the assumed sinusoidal acceleration due to TE for that mesh." )]
    public IReadOnlyList<UUM> SBXT
    {
      get
      {
        // A new list of wrappers is built on every read, one per factor, each holding this gear
        // and its position.
        return Enumerable.Range( 0, ZBXT.Length ).Select( i => new UUM( this, i ) ).ToList();
      }
    }

    [Description("For simple planetaries the Planet Assembly Index must be an integer for the gear set to be assemblable. Specify as different integers to investigate different possibilities for assembly. Note that the Planet Gear Phasing Chart in the Gear Set report indicates the relative phasing between meshes.")]
    public IReadOnlyList<DUM> HZXT
    {
      get
      {
        return Enumerable.Range(0, WBXT.Length).Select( i => new DUM( this, i ) ).ToList();
      }
    }
    #endregion Properties

    public Boolean TZXT
    {
      get
      {
        return CBXT.ZYXT ;
      }
    }

    protected override IEnumerable<Expression<GXL>> invalidReportableProperties
    {
      get
      {
        foreach ( var exp in base.invalidReportableProperties )
          yield return exp ;
        // The two lists are reported as invalid when the design's GBTT is set or when ZYXT is off
        // for the gear set.
        if ( KNL.GBTT || !TZXT )
        {
          yield return () => SBXT ;
          yield return () => HZXT ;
        }
      }
    }

    [Description("Named Planet Assembly Index")]
    public sealed class DUM : OEV
    {
      readonly KUM gear ;
      readonly Int32 index ;
      readonly String name ;
      public DUM(KUM P, Int32 TT )
      {
        // Index 0 is named "Planet 2" because assembly indices cover planets 2 to VTL, while side
        // band factors in UUM start at planet 1.
        name = "Planet " + ( TT + 2 ) ;
        index = TT ;
        gear = P ;
      }

      [Description("For simple planetary gear sets the Planet Assembly Index must be an integer for the gear set to be assemblable. Specify as different integers to investigate different possibilities for assembly. Note that the Planet Gear Phasing Chart in the Gear Set report indicates the relative phasing between meshes.")]
      public Double WAAT
      {
        get
        {
          return gear.WBXT[ index ] ;
        }
        set
        {
            // Writes go through YBXT, which converts the index back into a stored angle and raises
            // onPropertyChanged.
            gear.YBXT(index, value);
        }
      }

      public String Name
      {
        get
        {
          return name ;
        }
      }

      public override string ToString()
      {
        return Name ;
      }
    }


    [Description( "Named Planet Side Band Amplitude Factor" )]
    public sealed class UUM : OEV
    {
      readonly KUM gear ;
      readonly Int32 index ;
      readonly String name ;
      public UUM( KUM P, Int32 TT )
      {
        name = "Planet " + ( TT + 1 ) ;
        index = TT ;
        gear = P ;
      }

      [Description("Used in the calculation of the planetary sideband content in Design Mode as a factor for each planet to annulus mesh which multiplies the assumed sinusoidal acceleration due to TE for that mesh.")]
      public Double YAAT
      {
        get
        {
          return gear.ZBXT[ index ] ;
        }
        set
        {
          // BBXT stores the factor through ZBXT and already raises onPropertyChanged.
          gear.BBXT( index, value ) ;
          gear.onPropertyChanged();
        }
      }

      public String Name
      {
        get
        {
          return name ;
        }
      }

      public override string ToString()
      {
        return Name ;
      }
    }
  }
}
