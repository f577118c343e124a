using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Translation;


namespace CALLEMEX
{
    #region Class:        RYD
    /// <summary>
    /// A mutable fillet curve in cylindrical gear face profiles using a cutter blade.
    /// </summary>
    [Description("Mutatable Fillet")]
    public sealed class RYD : TYD, ODL<RYD>, QUL
    {
        /// <summary>
        /// Status message for a fillet whose radius conflicts with an adjacent fillet.
        /// </summary>
        public static readonly TranslatableString0Parameters OFU = (TranslatableString0Parameters)"This fillet radius conflicts with an adjacent fillet.";


        /// <summary>
        /// Creates default fillet.
        /// </summary>
        /// <param name="profile">The <see cref="QYD"/> instance which contains this profile edge.</param>
        /// <param name="curve">The mathematical curve.</param>
        /// <param name="curveType">Type of mathematical curve.</param>
        public RYD( QYD profile, LZM curve, CutterFlankSections curveType )
            : base( profile, curve, curveType )
        { }

        /// <summary>
        /// Creates default fillet.
        /// </summary>
        public RYD()
            : this( null, null, CutterFlankSections.MainProfile )
        { }


        /// <summary>
        /// Gets or sets the <see cref="IZM.UQ">radius</see> of the arc type edge.
        /// </summary>
        [SFL( "Radius", MeasurementType.Length )]
        public override double OXV
        {
            get
            {
                // Any curve that is not an IZM arc, including null, reads as radius 0, so
                // IsSharpCorner also covers an edge with no curve.
                if ( FCV is IZM ) return ((IZM)FCV).UQ;

                return 0;
            }
            set
            {
                // The absolute value is taken, so a negative radius builds the same fillet as its
                // positive counterpart.
                double v = Math.Abs( value );
                FCV = CreateFillet( v );

                onPropertyChanged();

                // This check runs after the new curve is stored and the change is raised, so the
                // edge keeps whatever fillet could be built even when the exception is thrown. The
                // message reports the radius read back from that curve.
                if ( OXV.VG( v, 1e-09, 0 ) )
                    throw new InvalidOperationException( "The maximum possible radius is " + SCV.SD.TEQG( OXV, true ) );
            }
        }

        /// <summary>
        /// Gets the curve of this profile edge, built from the adjacent edges when the corner is sharp.
        /// </summary>
        public override GSM YPV()
        {
            if ( IsSharpCorner )
            {
                QYD lead = this.SCJT<TYD>( BasicCurveTypes.Point ) as QYD;
                QYD cntr = this.HFJT<TYD>( BasicCurveTypes.Point ) as QYD;

                // A sharp corner is only built when the neighbour found by SCJT is also KCJT, and
                // beside a section with no curve (one the nominal cutter has not) there is none.
                if ( lead == null || cntr == null || lead != KCJT || lead.FCV == null || cntr.FCV == null )
                    return null;

                LZM leadLeg1 = lead.FCV;
                LZM cntrLeg2 = cntr.FCV;

                double t1 = leadLeg1.SK( lead.JXJT.Max );
                double t2 = cntrLeg2.SK( cntr.JXJT.Min );

                if ( t2.BG( t1, 1e-08 ) )
                    return null;

                // When this edge has no curve of its own, which is the usual state of a sharp
                // corner, the second neighbour's curve is used instead.
                return XTE.PN(
                    ( FCV ?? cntrLeg2 ).ER,
                    t1,
                    t2
                    );
            }

            return base.YPV();
        }

        /// <summary>
        /// Returns the fillet curve of the given radius between the adjacent edges, or null if none can be made.
        /// </summary>
        /// <param name="radius">The nominal radius of the curve.</param>
        private LZM CreateFillet( double radius )
        {
            // Both contact parameters are cleared first, so every early return below leaves them
            // NaN rather than holding values from an earlier fillet.
            XXJT = AXJT = Double.NaN;

            // A zero radius gives no curve, which the radius getter reads back as 0, making the
            // edge a sharp corner.
            if ( radius == 0 ) return null;

            QYD LeadFillet = this.HFJT<QYD>( BasicCurveTypes.Point );
            QYD TraiFillet = this.SCJT<QYD>( BasicCurveTypes.Point );

            // If either neighbour is flagged this way, no fillet is built.
            if ( LeadFillet.RXJT || TraiFillet.RXJT )
                return null;

            // The leg taken from the neighbour found by SCJT is the one trimmed by that
            // neighbour's JXJT range and later used for XXJT. The crossed local names are kept as
            // they stand.
            LZM LeadLeg1 = TraiFillet.FCV;
            LZM TraiLeg2 = LeadFillet.FCV;

            UZP p1 = LeadLeg1.LQ( LeadLeg1.TRange.Max );
            UZP p2 = TraiLeg2.LQ( TraiLeg2.TRange.Min );

            if ( p2.PXET.WG( p1.PXET, 1e-08 ) )
                return null; // Curves don't extend.

            DoubleRange range1 = DoubleRange.CreateRangeExplicit( TraiFillet.JXJT.Min, LeadLeg1.TRange.Max );
            DoubleRange range2 = DoubleRange.CreateRangeExplicit( TraiLeg2.TRange.Min, LeadFillet.JXJT.Max );

            // A leg is trimmed only when its range is valid and non-zero. Otherwise the whole
            // neighbouring curve is used.
            ETE leg1 = range1.IsValidAndNonZero( 1e-30 )
                    ? LeadLeg1.VJ( range1.Min, range1.Max, false )
                    : LeadLeg1;

            ETE leg2 = range2.IsValidAndNonZero( 1e-30 )
                     ? TraiLeg2.VJ( range2.Min, range2.Max, false )
                     : TraiLeg2;


            var fillet = NHE.FA( leg1, leg2, radius );

            // The parameters are taken on the untrimmed neighbouring curves, so they are in those
            // curves' own parameterisation rather than in that of the trimmed legs.
            XXJT = LeadLeg1.AQ( fillet.ER );
            AXJT = TraiLeg2.AQ( fillet.JR );

            return fillet;
        }


        /// <summary>
        /// The curve parameter at which the fillet meets the first adjacent edge; NaN when there is no fillet.
        /// </summary>
        public double XXJT
        {
            get; private set;
        }

        /// <summary>
        /// The curve parameter at which the fillet meets the second adjacent edge; NaN when there is no fillet.
        /// </summary>
        public double AXJT
        {
            get; private set;
        }


        /// <summary>
        /// Breaks this component profile edge into two while preserving adjacent curve characteristics.
        /// </summary>
        public override void BPV()
        {
            UZP p0 = FCV.CR;
            UZP pm = FCV.LQ( FCV.TRange.Middle );

            QTE sector1 = QTE.WA( p0, UZP.SOIT( 1000, pm ) );


            QYD prof;

            QYD leadRadial = this.SCJT<QYD>( BasicCurveTypes.Point );
            QYD traiRadial = this.HFJT<QYD>( BasicCurveTypes.Point );

            UZP q = sector1.SQ( (LZM)traiRadial.FCV ).DG().QT;

            QTE sector2 = QTE.WA( q, UZP.SOIT( 1000, pm.GEY() ) );

            UZP b = sector2.SQ( (LZM)leadRadial.FCV ).WT().QT;

            QTE siam = QTE.MN( b, q );


            prof = new QYD( this, siam, YCJT )
            {
                YFJT = leadRadial.YFJT,
            };


            leadRadial.FCV = leadRadial.WFJT( leadRadial.FCV.ER, b );
            traiRadial.FCV = traiRadial.WFJT( q, traiRadial.FCV.JR );


            switch ( OCJT )
            {
            case BasicCurveTypes.Fillet:
                // The radius is read before the curve is rebuilt. The new edge on the split-off
                // profile is then given the same value, and its setter throws if that radius
                // cannot be fitted there.
                double orad = OXV;
                FCV = CreateFillet( orad );

                RYD radial
                    = new RYD( prof, null, YCJT )
                    {
                        OXV = orad,
                    };
                break;

            default:
                throw new NotSupportedException( JMV.ZT( OCJT ) + " not supported for division" );
            }
        }

        /// <summary>
        /// Attempts to make a curve of the specified type which obeys the geometric constraints
        /// (such as adjacent segments) of the profile.
        /// </summary>
        /// <param name="curveTypeRequested">A mathematical curve type.</param>
        /// <returns>A valid curve of the requested type.</returns>
        protected override LZM ZPV( BasicCurveTypes curveTypeRequested )
        {
            switch ( curveTypeRequested )
            {
            case BasicCurveTypes.Fillet:
                return CreateFillet( OXV );
            case BasicCurveTypes.Point:
                // A point request builds with radius 0, which always yields a null curve.
                return CreateFillet( 0 );
            case BasicCurveTypes.Line:
                throw new InvalidEnumArgumentException( "Linear curve types are not possible for fillets." );
            default:
                throw new NotSupportedException( JMV.ZT( OCJT ) + " not supported for fillets." );
            }
        }

        /// <summary>
        /// Translates the mathematical curve by the specified vector.
        /// </summary>
        /// <param name="translation">The translation vector.</param>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3" )]
        protected override void SPV( UZP translation )
        {
            switch ( OCJT )
            {
            // A point has no arc to move.
            case BasicCurveTypes.Point: return;

            case BasicCurveTypes.MultiCentre:
            case BasicCurveTypes.Fillet:
                IZM radial = (IZM)FCV;
                // Only the centre moves. The radius and the third arc value are carried over
                // unchanged.
                FCV = new IZM( UZP.FUCT( radial.JQ, translation ), radial.UQ, radial.CQ );
                break;

            default:
                throw new NotSupportedException( JMV.ZT( OCJT ) + " not supported for translation" );
            }
        }

        /// <summary>
        /// Gets a list of reportable properties that are unavailable at the current
        /// moment in time for an instance of this class.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                return base.invalidReportableProperties
                    .AT( OCJT == BasicCurveTypes.Point, new Expression<GXL>[]
                    {
                        () => PCJT,
                    } )
                    .AT( !NXJT, new Expression<GXL>[]
                    {
                        () => OXV,
                    } );
            }
        }


        /// <summary>
        /// Gets a list of reportable properties that have read-only getters.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                return base.readOnlyProperties
                    .AT( IsSharpCorner, new Expression<GXL>[]
                    {
                        () => NCJT,
                    } );
            }
        }

        /// <summary>
        /// True if the radius is zero, but labelled as a fillet edge. In effect, a sharpened corner.
        /// </summary>
        private bool IsSharpCorner
        {
            get { return OXV == 0; }
        }

        /// <summary>
        /// Ensures that a solid arc ensues.
        /// </summary>
        public void LFJT()
        {
            double radius = OXV;
            BasicCurveTypes type = OCJT;

            // When both this edge and the previous fillet are real arcs, this edge is first
            // collapsed to a point before it is rebuilt in its own type.
            if ( OCJT != BasicCurveTypes.Point )
            {
                RYD prevLegFlank = this.SCJT<TYD>( BasicCurveTypes.Point ) as RYD;

                if ( prevLegFlank != null && prevLegFlank.OCJT != BasicCurveTypes.Point )
                    FCV = ZPV( BasicCurveTypes.Point );
            }

            FCV = type == BasicCurveTypes.Fillet ? CreateFillet( radius ) : ZPV( type );
        }

        /// <summary>
        /// Derived behaviour.
        /// </summary>
        protected override void updateStatus( HAL status )
        {
            base.updateStatus( status );

            QYD prevLegFlank = this.SCJT<TYD>( BasicCurveTypes.Point ) as QYD;

            // Each neighbour is checked on its own, so the conflict message can be added twice.
            if ( prevLegFlank != null && prevLegFlank.QXJT.VG( 0, 1e-09, 0 ) )
                ( (FXL)status ).ET( OFU );

            QYD nextLegFlank = this.HFJT<TYD>( BasicCurveTypes.Point ) as QYD;

            if ( nextLegFlank != null && nextLegFlank.QXJT.VG( 0, 1e-09, 0 ) )
                ( (FXL)status ).ET( OFU );
        }

        /// <summary>
        /// Gets the position of this fillet center of curvature in the hub. Does not depend on this edges radius.
        /// </summary>
        public UZP PXJT
        {
            // This is read from KCJT, so it does not change when this edge's radius changes.
            get { return ( (QYD)KCJT ).EXJT; }
        }


        /// <summary>
        /// Gets a representation of a curve which is contained on the supporting cylinder.
        /// </summary>
        /// <param name="expanded">Is the tooth expanded?</param>
        /// <returns>The related base curve.</returns>
        public override LZM HNV( bool expanded )
        {
            // The flag is ignored. The edge's own curve is always returned.
            return FCV;
        }

        public bool NXJT
        {
            get
            {
                // A point edge exposes a radius only when neither adjacent RYD is itself a real
                // fillet. Neighbours that are not RYD never block it.
                if ( OCJT != BasicCurveTypes.Point ) return true;

                {
                    RYD leadingRadius = this.SCJT<TYD>( BasicCurveTypes.Point ) as RYD;
                    if ( leadingRadius != null && leadingRadius.OCJT != BasicCurveTypes.Point ) return false;
                }
                {
                    RYD trailingRadius = this.HFJT<TYD>( BasicCurveTypes.Point ) as RYD;
                    if ( trailingRadius != null && trailingRadius.OCJT != BasicCurveTypes.Point ) return false;
                    return true;
                }
            }
        }
    }
    #endregion
}
