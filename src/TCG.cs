using System.ComponentModel;

namespace CALLEMEX
{
  /// <summary>
  /// Throughput and interference analysis for use with cylindrical gear sets.
  /// </summary>
  [Description( "Cylindrical Gear Set TIFF Analysis" )]
  public sealed class TCG : EKG
  {
    private readonly NDU gearSet;

    /// <summary>
    /// TIFF analysis
    /// </summary>
    /// <param name="P">Gear set to be analysed</param>
    public TCG( NDU P ) : base( (DCU)P.MFW, P.HGGT )
    {
      // Base gets the set's MFW cast to DCU and its HGGT; the set itself is kept for DUGT.
      gearSet = P;
    }

    /// <summary>
    /// Gear set under TIFF analysis
    /// </summary>
    public NDU DUGT
    {
      get { return gearSet; }
    }


    /// <summary>
    /// TIFF object for pipa
    /// </summary>
    public override ORG HTV( CCU P )
    {
      return new HCG( P, this );
    }

    /// <summary>
    /// TIFF object for pinion-wheel interface
    /// </summary>
    /// <param name="P">Pinion -wheel </param>
    public override NRG HTV( JCU P )
    {
      return new GCG( P, this );
    }

    /// <summary>
    /// The TIFF objects keep nothing of their own in XML, so a loaded one is built afresh from
    /// its design.
    /// </summary>
    protected override NRG TTV( System.Xml.XmlElement P, JCU TT )
    {
      return HTV( TT );
    }

    /// <inheritdoc cref="TTV" />
    protected override ORG GTV( System.Xml.XmlElement P, CCU TT )
    {
      return HTV( TT );
    }

    /// <inheritdoc />
    protected override void UTV(bool P)
    {
      // Invalidating the cached contact results only when engagement is switched on avoids redoing
      // slow contact analysis on disable.
      if ( P )
      {
        // When setting engagement should invalidate contact analysis as it may be slow
        ( (Utility.DynamicReportablePropertyCached)DUGT ).IOO();
      }

      // The base call runs after the invalidation so it never sees stale contact results.
      base.UTV( P );
    }
  }
}
