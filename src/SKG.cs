/*
 * Builds a finite-element stress history for one gear from a contact analysis. RT runs four steps
 * in order: it creates a solver from the model, builds one load case per contact load step with KT
 * and CT, solves, and then turns the first result of each case into an AVO entry of HG. CT spreads
 * each step's reaction load over the teeth within the Hertzian half-width of the transverse mesh
 * point, using weights shaped like an ellipse. AnalysedGear picks the contact analysis side whose
 * MFW matches BT.MFW.
 */
using CALLEMEX.Gears.LTCA;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
  /// <summary>
  /// Stress history calculator
  /// </summary>
  public sealed class SKG : YKG
  {
    private readonly RDU contactAnalysis;
    private AVO[] stressHistories;
    /// <summary>
    /// SKG constructor
    /// </summary>
    public SKG( WRU P, RDU TT ) : base(P)
    {
      contactAnalysis = TT;
    }
    
    /// <summary>
    /// Null tooth pair
    /// </summary>
    private static readonly VectorND NullDisplacement = new VectorND( new double[6] );
    /// <summary>
    ///  Loads
    /// </summary>
    public AVO[] HG
    {
      get { return stressHistories; }

      private set { stressHistories = value; }
    }

    /// <summary>
    /// Gear being analysed (not considering direction of motion)
    /// </summary>
    private GDU AnalysedGear
    {
      get
      {
        // Compares the MFW of ITGT with BT.MFW, so either side of the analysis can be the gear
        // being stressed.
        return BT.MFW == contactAnalysis.ITGT.MFW ? contactAnalysis.ITGT : contactAnalysis.PTGT;
      }
    }

    /// <summary>
    /// Solve system
    /// </summary>
    public override void RT( TaskProgress P )
    {
      BOO model;
      PSN solver = null;
      // Shared across the task steps: the step that fills it runs before the solver step and the
      // results step. Entry i therefore belongs to load step i.
      List<PHO> results = new List<PHO>();
      using ( TaskProgress task = P.CreateNewTask( $"Stress History Analysis for {contactAnalysis.MFW.Name}", 4, true ) )
      {
        task.ContinueWith( "Creating FE Model", () =>
        {
          model = BT.UTRT.LTYT;
          solver = new PSN( model, new RNO() );
        } )
          .ContinueWith( "Applying Boundary Conditions", () =>
                              {
                                for ( int loadStep = 0; loadStep < contactAnalysis.UAQT().Count; loadStep++ )
                                {
                                  results.Add( KT( loadStep ) );
                                }

                                // Each load case is added only after all cases are built, and the
                                // solver set up in the first step must already exist.
                                results.ForEach( solver.AT );
                              } )
                .ContinueWith( "Preparing for Analysis", (subTask) =>
                {
                  solver.IT( subTask );

                } )
                .ContinueWith( "Processing Results", () =>
                {
                  // Sized by the load step count again, so it matches the results list one to one.
                  HG = new AVO[contactAnalysis.UAQT().Count];
                  for ( int i = 0; i < HG.Length; i++ )
                  {
                    HG[i] = VUV.DG( ( (FHO)results[i] ).TD.First().Value );
                  }
                } );
      }
    }

    /// <summary>
    /// Set up boundary conditions
    /// </summary>
    protected override PHO KT(int P)
    {

      // Teeth whose REMG holds 4 or 6 get a zero displacement entry, and then the engagement loads
      // from CT are added to the same case.
      PHO load = new PHO();
      /*Create nodal loads for all teeth in mesh*/
      var nodalLoads = from loadedTooth in ( (YIN)ZT ).AT.AsParallel()
                       where loadedTooth.REMG.Contains( 4 )
                             || loadedTooth.REMG.Contains( 6 ) /*Load tooth in specific or any QSA*/
                       select NullToothLoad( loadedTooth );
      
      foreach ( var nodalLoad in nodalLoads )
      {
        load.AD( nodalLoad );
      }

      /*Apply loads for engagement*/
      load.OD( CT( P ) );
      load.KD = true;

      return load;

    }

    /// <summary>
    /// Calculate loading vector
    /// </summary>
    /// <returns></returns>
    protected override UHO CT(int P)
    {
      UHO loads = new UHO();
      // Selects load step P of the contact analysis, the same index KT was given.
      PDU stressPipa = (PDU)contactAnalysis.UAQT()[P];
      QZP meshPoint = TransverseMeshPoint( stressPipa );
      // The averaged Hertzian half-width sets the radius of the capture circle around the mesh
      // point.
      double radius = stressPipa.KVQT( ContactResultType.HertzianContactHalfWidth ).Average();

      var applicableToothPairs = ( (YIN)ZT ).AT.Where( loadedTooth =>
      {
        // Teeth outside the plane given by OBQT are left out, whatever their distance.
        if ( !loadedTooth.REMG.Contains( PRU.ED( contactAnalysis.OBQT ) ) ) /*Load in specific plane*/
        {
          return false;
        }

        QZP toothPoint = loadedTooth.FAUG;
        return Math.Abs( JZP.NG( ref toothPoint, ref meshPoint ) ) <= radius;
      } );
      /*Load from specific pair*/
      List<int> pairIndices = new List<int>();
      List<double> weighting = new List<double>();


      foreach ( var loadedTooth in applicableToothPairs )
      {
        pairIndices.Add( loadedTooth.CQWT );
        QZP toothPoint = loadedTooth.FAUG;
        double distance = JZP.NG( ref toothPoint, ref meshPoint );
        // Elliptical weight sqrt(1 - d²/r²): a tooth at the mesh point gets 1, and one at d = 0.6r
        // gets sqrt(1 - 0.36) = 0.8. A tooth at the circle's edge gets 0.
        weighting.Add(
          Math.Sqrt(
                   1 -
                   distance *
                   distance
                 /
                    (
                     radius *
                     radius
                    )
                   )
                   );
      }

      EZP allLoad = ReactionLoad( stressPipa );

      // The summed weights go with the full reaction load into EYDG, and each pair then takes SOIT
      // of its own weight with that result.
      EZP normalizedCornersLoad = EZP.EYDG( allLoad, weighting.Sum() );
      for ( var i = 0; i < pairIndices.Count; i++ )
      {
        EZP pairLoad = EZP.SOIT( weighting[i], ref normalizedCornersLoad );
        // Uses CQWT + 1, the same numbering as NullToothLoad, so a tooth's zero entry and its load
        // refer to one id.
        loads.TT( new SHO( pairIndices[i] + 1, ref pairLoad ) );
      }

      return loads;
    }
    
    /// <summary>
    /// Torque acting back on input gear
    /// </summary>
    private EZP ReactionLoad(PDU stressPipa)
    {
      // The summed DOQT values are multiplied by the cosine of MBO and divided by JRV.
      double torque = stressPipa.DOQT.Sum() * Math.Cos( AnalysedGear.MFW.MBO ) / AnalysedGear.MFW.JRV;

      /* Resultant torque line of action. Based on average of load distribution */
      double lineOfAction = BT.MFW == contactAnalysis.ITGT.MFW ? stressPipa.TWV.Average( point => point.ROA ) : stressPipa.DWV.Average( point => point.ROA );

      /* Transverse direction component (used for load distribution) */
      EZP transverseComponent = CGM.SD( (KGM)BT.MFW, lineOfAction, 0, contactAnalysis.OBQT );
      return EZP.SOIT( ref transverseComponent, torque );
    }

    /// <summary>
    /// Transverse mesh point at face center
    /// </summary>
    private QZP TransverseMeshPoint(PDU stressPipa)
    {

      var corners = stressPipa.NWV( AnalysedGear ).ToArray();
      QZP meshPoint = new QZP( corners.Average( point => point.QOA ), corners.Average( point => point.ROA ), corners.Average( point => point.IOA ) );
      // The angle grows in proportion to the point's IOA coordinate. Rotating by its negative
      // brings the point back before the projection sets IOA to 0.
      double rotation = BT.MFW.QZFT * meshPoint.IOA;

      meshPoint = JZP.XT( ref meshPoint, BBP.TEUG( -rotation ) ); /*Undo helix rotation*/
      meshPoint = meshPoint.MQUG( null, null, 0 );                 /*Project to transverse plane*/
      return meshPoint;
    }


    /// <summary>
    /// Null tooth pair
    /// </summary>
    private static RHO NullToothLoad( ENN tooth )
    {
      return new RHO( tooth.CQWT + 1, NullDisplacement );
    }

    public override string ToString()
    {
      return contactAnalysis.Name;
    }
  }


}
