/*
 * Models a loaded contact line on a conical mesh as a chain of analysis points, each a start,
 * middle and stop ZDD taken from the precondition's RT array, and derives per-point loads from a
 * torque or a transmission error. The constructor stores the zone, point count and precondition,
 * then splits RT once; RVV, the load loops and every point getter below all follow from the two
 * arrays that split produces. RWV walks the points in order: it converts or copies the torque,
 * subtracts JOQT (and UOQT for some bending options), and writes DOQT, MOQT and XPQT. The geometry
 * getters move mid and boundary points between frames through the precondition's KT and rotations
 * built from RECTIFICATION and RECTIFICATION2. The XY point arrays are cached in YLU under fixed
 * keys.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using CALLEMEX.MathUtility;



namespace CALLEMEX

{

    /// <summary>

    /// 锥齿轮加载啮合接触线

    /// </summary>

    [System.ComponentModel.Description( "Conical Mesh Loaded Contact Line" )]

    public sealed class ConicalMeshLoadedContactLine : ATU

    {
        /// <summary>
        /// Analysis points built by pr___Initialize; their count is RVV, and every per-point index
        /// here (DOQT, MOQT, IWV, AWV, TWV and so on) runs over this array.
        /// </summary>
        private ConicalMeshLoadedContactLinePoint[] m_vMeshPoints;



        /// <summary>
        /// Boundary points between analysis points: the start of each analysis point plus the final
        /// stop, so RVV + 1 entries when any point was built and none otherwise; XWV, GWV and UWV
        /// index this array.
        /// </summary>
        private ZDD[] m_vContactPoints;


        /// <summary>

        /// 准备条件

        /// </summary>

        private readonly GGD m_preCon;


        /// <summary>

        /// 线上的点个数

        /// </summary>

        private readonly int m_ePointCount;



        /// <summary>
        /// pointCount only feeds EWV; how many analysis points are actually built depends on the
        /// length of pre's RT array.
        /// </summary>
        public ConicalMeshLoadedContactLine( QGU zone, int pointCount, GGD pre )
           
        {

            // 准备数据

            this.EUGT = zone;

            this.m_ePointCount = pointCount;

            this.m_preCon = pre;

            // Runs last because it reads PreCondition.RT, which needs m_preCon assigned first.
            pr___Initialize();

        }



        /// <summary>

        /// 啮合区域

        /// </summary>

        public new QGU EUGT
        {
            // The base holds the zone untyped and the getter casts it back, so a zone that is not
            // a QGU fails here with an invalid cast.
            get { return (QGU)base.EUGT; }
            set { base.EUGT = value; }
        }



        /// <summary>

        /// 准备条件

        /// </summary>

        public GGD PreCondition
        {
            get { return m_preCon; }
        }

        public GGD HWQT => PreCondition;

        /// <summary>
        /// VWQT and OWQT forward unchanged to ContactRotation and FlankRotation.
        /// </summary>
        public BBP VWQT( RNU mesh ) => this.ContactRotation( mesh );

        public BBP OWQT( RNU mesh ) => this.FlankRotation( mesh );

        /// <summary>
        /// One entry per contact-line point: start, stop and mid point.
        /// </summary>
        public XGU[] ZLZ => this.m_vMeshPoints.Select( p => new XGU { MT = p.StartPoint, UT = p.StopPoint, DT = p.MidPoint } ).ToArray();

        /// <summary>
        /// Last value given to SWV; HYV returns it as is unless transmissionErrorIsAngular is set.
        /// </summary>
        private double transmissionError;

        private bool transmissionErrorIsAngular;

        /// <summary>
        /// Stores the transmission error; angular (TT) values are turned into a normal shift per
        /// point by HYV, as RWV does with the torque.
        /// </summary>
        public override void SWV( double P, bool TT )
        {
            this.transmissionError = P;
            this.transmissionErrorIsAngular = TT;
        }

        /// <summary>
        /// In the angular case, converts the stored value for point P with OTCT at that point's
        /// mid-point position, the same conversion RWV applies to the torque when app is set; P
        /// must be a valid analysis-point index.
        /// </summary>
        public override double HYV( int P )
        {
            if ( !this.transmissionErrorIsAngular ) return this.transmissionError;
            var point = this.m_vMeshPoints[P].MidPoint.JT.UM;
            return this.EUGT.MFW.OTCT( this.transmissionError, this.EUGT.MFW.GAGT, point.BT() );
        }

        /// <summary>
        /// Load of point TT for the approach P, as in RWV.
        /// </summary>
        public override double TYV( double P, int TT )
        {
            // BasicISO makes the load linear in P: ILQT 2, UnitLength 0.5 and P 3 give 3. Other
            // options go through HVQT(TT).NT and divide by ZWV.
            if ( this.EUGT.QLV == Gears.DeflectionFromBendingOption.BasicISO )
                return this.EUGT.ILQT * this.UnitLength * P;
            return this.HVQT( TT ).NT( P ) / this.ZWV;
        }

        /// <summary>
        /// Recomputes XPQT from the point loads DOQT, as RWV accumulates it.
        /// </summary>
        public override void GYV()
        {
            // Starts from zero so only the current DOQT values count; points with zero or negative
            // load add nothing, matching the torq > 0 test in RWV.
            this.XPQT = 0.0;
            for ( int i = 0; i < RVV; ++i )
            {
                if ( this.DOQT[i] <= 0.0 ) continue;
                var point = this.m_vMeshPoints[i].MidPoint.JT.UM;
                this.XPQT += this.EUGT.MFW.LTCT( this.DOQT[i], this.EUGT.GAGT.MFW, point.BT() );
            }
        }



        public override int LWV
        {
            get { return 0; }
        }



        public override double KLV
        {
            get { return 0.0; }
        }



        public override int EWV
        {
            get
            {
                // Counts back from the last index: with 10 points and VOQT 2 this gives 10 − 1 − 2
                // = 7.
                var v = this.m_ePointCount - 1 - this.VOQT;

                return ( v );
            }
        }



        public override int MWV( PHU mesh )

        {
            // The ITGT side starts at VOQT and the other side at EWV, the same offset measured
            // from the far end.
            var startIndex = ( mesh == this.EUGT.ITGT ) ? this.VOQT : this.EWV;



            var conEnt = ( (RNU)mesh.MFW ).MRCT( EUGT.XVV );



            // The sign is positive when the mesh's VRL flag meets a convex flank or its NAGT flag
            // meets a concave flank, both read through MRCT for XVV; every other combination
            // negates the index.
            var stToothFlag = ( ( (RNU)mesh.MFW ).VRL && conEnt == Gears.GearDesigns.Conical.ConicalFlanks.Convex ) ||

                ( ( (RNU)mesh.MFW ).NAGT && conEnt == Gears.GearDesigns.Conical.ConicalFlanks.Concave );



            var fact = stToothFlag ? 1 : ( -1 );



            // For example, startIndex 7 on a non-matching flank returns −7.
            var value = fact * startIndex;



            return ( value );

        }



        /// <summary>

        /// 数据初始化

        /// </summary>

        private void pr___Initialize()

        {

            var meshPoints = new List<ConicalMeshLoadedContactLinePoint>();

            var ctPoints = new List<ZDD>();



            // A null RT, or one with fewer than three entries, leaves both arrays empty, so RVV is
            // 0 and the getters below return empty results.
            if ( this.PreCondition.RT != null )

            {

                var count = this.PreCondition.RT.Length;



                if ( count >= 3 )

                {

                    // Steps by two so neighbouring points share an end: RT[i] is a start, RT[i+1]
                    // the middle and RT[i+2] the stop, which is also the next start. Length 5
                    // gives points (0,1,2) and (2,3,4); length 4 gives only (0,1,2), and RT[3] is
                    // not read.
                    for ( var i = 0; i < count - 2; i += 2 )

                    {

                        var s = this.PreCondition.RT[i];

                        var r = this.PreCondition.RT[i + 1];

                        var e = this.PreCondition.RT[i + 2];



                        // The constructor takes start, stop, mid, so e goes second and r third.
                        var p = new ConicalMeshLoadedContactLinePoint( s, e, r, this );



                        ctPoints.Add( s );



                        meshPoints.Add( p );

                    }



                    // Closes the polyline with the final stop, which no loop pass adds as a start.
                    var v5 = meshPoints.Last().StopPoint;



                    ctPoints.Add( v5 );

                }

            }



            this.m_vMeshPoints = meshPoints.ToArray();

            this.m_vContactPoints = ctPoints.ToArray();

        }



        /// <summary>

        /// 啮合线上的每个分析点

        /// </summary>

        public ConicalMeshLoadedContactLinePoint[] MeshLinesPoints => this.m_vMeshPoints;



        /// <summary>

        /// 啮合线上各分析点两端点的集合

        /// </summary>

        public ZDD[] Polyline => this.m_vContactPoints;



        /// <summary>
        /// Assumes every point has the same length, UnitLength, which QWV returns whatever the
        /// index.
        /// </summary>
        public override double JWV => RVV * this.UnitLength;



        public override double QWV( int index )

        {

            return ( this.UnitLength );

        }



        /// <summary>

        /// 单个分析点的长度

        /// </summary>

        public double UnitLength => this.PreCondition.VT;



        /// <summary>
        /// Distributes torque over the points. With app set, the torque is converted per point with
        /// OTCT at the mid point; otherwise every point starts from the same value. Each point's
        /// share becomes a load only if something is left after the subtractions below.
        /// </summary>
        public override void RWV( double torque, bool app )

        {

            this.OAV();



            for ( int i = 0; i < RVV; ++i )

            {

                double torq;

                QZP point;



                if ( app )
                {

                    point = this.m_vMeshPoints[i].MidPoint.JT.UM;

                    var uMax = this.EUGT.MFW.OTCT( torque, this.EUGT.MFW.GAGT, point.BT() );

                    torq = uMax;

                }
                else
                {
                    torq = torque;
                }



                // For example, torq 5 with JOQT[i] 2 leaves 3; under an option that also subtracts
                // a UOQT[i] of 1, it leaves 2.
                torq = torq - this.JOQT[i];



                if ( this.EUGT.QLV != Gears.DeflectionFromBendingOption.None && this.EUGT.QLV != Gears.DeflectionFromBendingOption.BasicISO )
                {
                    torq = torq - this.UOQT[i];
                }



                if ( torq > 0.0 )
                {

                    // Under BasicISO the remainder is stored in UOQT, the array other options
                    // subtract from, and the load is ILQT × UnitLength × torq. Other options store
                    // it in MOQT and take the load from HVQT(i).NT divided by ZWV, as TYV does.
                    if ( this.EUGT.QLV == Gears.DeflectionFromBendingOption.BasicISO )
                    {

                        this.DOQT[i] = this.EUGT.ILQT * this.UnitLength * torq;



                        this.UOQT[i] = torq;

                    }
                    else
                    {

                        this.MOQT[i] = torq;



                        this.DOQT[i] = this.HVQT( i ).NT( torq ) / this.ZWV;

                    }



                    // XPQT is added to in this method, not reset; GYV rebuilds it from DOQT alone.
                    point = this.m_vMeshPoints[i].MidPoint.JT.UM;

                    this.XPQT += this.EUGT.MFW.LTCT( this.DOQT[i], this.EUGT.GAGT.MFW, point.BT() );

                }

                else

                {

                    // 非啮合状态

                    this.DOQT[i] = this.MOQT[i] = 0.0;

                }

            }



            ( (MGV<string, object>)this.BLU ).AT();

        }



        /// <summary>
        /// Projects YPQT, evaluated at the cone-angle position UM for the matching gear (GAGT when
        /// src is GAGT's MFW, otherwise DAGT), onto direction EM with NRUG, and flips the result
        /// when EM's QOA component is negative.
        /// </summary>
        public override double YWV( JCU src )

        {

            var coneAngle = ( (HDD)this.EUGT.WHET ).OM();



            var p1 = coneAngle.UM;

            var p2 = coneAngle.EM;



            var curPiont = ( src == this.EUGT.GAGT.MFW ) ? this.EUGT.GAGT : this.EUGT.DAGT;



            var y = this.YPQT( ref p1, curPiont );



            var forceAndPlaneSign = p2.QOA / System.Math.Abs( p2.QOA );



            var d = forceAndPlaneSign * y.NRUG( ref p2 );



            return ( d );

        }



        /// <summary>
        /// JT values of the RVV + 1 boundary points; empty when no analysis point exists.
        /// </summary>
        public List<KNM> MeshNormalUnitValueCollection1
        {

            get
            {

                var q = new List<KNM>();



                if ( this.RVV != 0 )
                {

                    for ( var i = 0; i < ( this.RVV + 1 ); ++i )

                    {

                        q.Add( this.m_vContactPoints[i].JT );

                    }

                }



                return ( q );

            }

        }



        /// <summary>
        /// JT values of the RVV mid points.
        /// </summary>
        public List<KNM> MeshNormalUnitValueCollection2
        {

            get
            {

                var q = new List<KNM>();



                if ( this.RVV != 0 )
                {

                    for ( var i = 0; i < this.RVV; ++i )

                    {

                        q.Add( this.m_vMeshPoints[i].MidPoint.JT );

                    }

                }



                return ( q );

            }

        }



        /// <summary>
        /// ET values of the RVV mid points, the counterpart of MeshNormalUnitValueCollection2.
        /// </summary>
        public List<KNM> MeshNormalUnitValueCollection3
        {

            get
            {

                var q = new List<KNM>();



                if ( this.RVV != 0 )
                {

                    for ( var i = 0; i < this.RVV; ++i )

                    {

                        q.Add( this.m_vMeshPoints[i].MidPoint.ET );

                    }

                }



                return ( q );

            }

        }



        /// <summary>
        /// ET values of the RVV + 1 boundary points.
        /// </summary>
        public List<KNM> MeshTangentUnitValueCollection
        {

            get
            {

                var q = new List<KNM>();



                if ( this.RVV != 0 )
                {

                    for ( var i = 0; i < ( this.RVV + 1 ); ++i )

                    {

                        q.Add( this.m_vContactPoints[i].ET );

                    }

                }



                return ( q );

            }

        }



        /// <summary>
        /// Reads the mid point's UT; PWV returns the same value.
        /// </summary>
        public override double IWV( int index )
        {
            return ( this.m_vMeshPoints[index].MidPoint.UT );
        }



        public override double PWV( int index )
        {
            return ( this.IWV( index ) );
        }



        /// <summary>
        /// The non-primitive case uses PTGT's WYRT with the mid point's ET position, the primitive
        /// case uses ITGT's WYRT with its JT position; both multiply by BT() of that position.
        /// </summary>
        public override double AWV( int index, bool isPrimitive )
        {

            double v;



            if ( !isPrimitive )
            {
                var b1 = this.EUGT.PTGT.MFW.WYRT;

                var n1 = ( this.m_vMeshPoints[index].MidPoint.ET ).UM;

                v = b1 * n1.BT();

            }
            else
            {
                var b2 = ( this.EUGT.ITGT.MFW.WYRT );

                var n2 = ( this.m_vMeshPoints[index].MidPoint.JT ).UM;

                v = b2 * n2.BT();
            }



            var n = v;



            return ( n );

        }



        /// <summary>

        /// 赫兹接触变形的计算方式

        /// </summary>

        protected override Gears.HertzianContactDeflectionCalculationMethod BWV
        {

            get
            {
                // Fixed at Weber for this contact line.
                return ( Gears.HertzianContactDeflectionCalculationMethod.Weber );
            }

        }



        /// <summary>
        /// index runs over the RVV + 1 boundary points, not the analysis points. The result is the
        /// larger of the first two values from KT and ignores the third, so (3, 4, 9) gives 4.
        /// </summary>
        public override double XWV( int index )
        {

            var contactPoint = this.m_vContactPoints[index];

            contactPoint.KT( out var x, out var y, out var z );



            var radialContactRatio = System.Math.Max( x, y );



            return ( radialContactRatio );

        }



        public override UZP[] TWV

        {

            get
            {

                // Built on first use and stored in YLU under this key; later calls return the
                // stored array without reading the points again, and an empty result is stored
                // too.
                var key = "GearAContactPointsInXY";

                if ( !( (MGV<string, object>)this.YLU ).FT( key, out UZP[] q ) )
                {

                    var q1 = System.Array.Empty<UZP>();

                    var r = this.MeshNormalUnitValueCollection2;



                    if ( this.RVV != 0 )
                    {

                        q1 = new UZP[this.RVV];



                        for ( var i = 0; i < this.RVV; ++i )

                        {

                            // Only the LU and WU components of each mid-point JT value are kept as
                            // the XY pair.
                            q1[i] = new UZP( r[i].LU, r[i].WU );

                        }

                    }



                    ( (MGV<string, object>)this.YLU )[key] = ( q = q1 );

                }



                return ( q );

            }

        }



        public UZP[] MeshLineStopsInP
        {
            get { return this.TWV; }
        }



        public override UZP[] DWV
        {

            get
            {

                // Same cached pattern as TWV, built from the mid points' ET values.
                var key = "GearBContactPointsInXY";

                if ( !( (MGV<string, object>)this.YLU ).FT( key, out UZP[] q ) )
                {

                    var q1 = System.Array.Empty<UZP>();
                    var r = this.MeshNormalUnitValueCollection3;



                    if ( this.RVV != 0 )
                    {

                        q1 = new UZP[this.RVV];



                        for ( var i = 0; i < this.RVV; ++i )

                        {

                            q1[i] = new UZP( r[i].LU, r[i].WU );

                        }

                    }



                    ( (MGV<string, object>)this.YLU )[key] = ( q = q1 );

                }



                return ( q );

            }

        }



        public UZP[] MeshLineStopsInD
        {
            get { return this.DWV; }
        }



        public override UZP[] GWV

        {
            get
            {

                // Same pattern over the RVV + 1 boundary points' JT values, so it is one entry
                // longer than TWV.
                var key = "GearAStripEndPointsInXY";

                if ( !( (MGV<string, object>)this.YLU ).FT( key, out UZP[] q ) )
                {

                    var q1 = System.Array.Empty<UZP>();
                    var r = this.MeshNormalUnitValueCollection1;



                    if ( this.RVV != 0 )
                    {

                        q1 = new UZP[this.RVV + 1];



                        for ( var i = 0; i < ( this.RVV + 1 ); ++i )

                        {

                            q1[i] = new UZP( r[i].LU, r[i].WU );

                        }

                    }



                    ( (MGV<string, object>)this.YLU )[key] = ( q = q1 );

                }



                return ( q );

            }
        }



        public UZP[] MeshLineEndsInP1
        {
            get { return this.GWV; }
        }



        public override UZP[] UWV

        {
            get
            {

                // Boundary points' ET values, RVV + 1 entries, cached like the others.
                var key = "GearBStripEndPointsInXY";

                if ( !( (MGV<string, object>)this.YLU ).FT( key, out UZP[] q ) )
                {

                    var q1 = System.Array.Empty<UZP>();
                    var r = this.MeshTangentUnitValueCollection;



                    if ( this.RVV != 0 )
                    {

                        q1 = new UZP[this.RVV + 1];



                        for ( var i = 0; i < ( this.RVV + 1 ); ++i )

                        {

                            q1[i] = new UZP( r[i].LU, r[i].WU );

                        }

                    }



                    ( (MGV<string, object>)this.YLU )[key] = ( q = q1 );

                }



                return ( q );
            }
        }



        public UZP[] MeshLineEndsInP2
        {
            get { return this.UWV; }
        }



        /// <summary>
        /// Moves a point with HRU.AG, always using DAGT's MFW and its MRCT for XVV.
        /// </summary>
        public QZP MoveInCoordinate( in QZP point )

        {

            var value = HRU.AG( in point, this.EUGT.DAGT.MFW, this.EUGT.DAGT.MFW.MRCT( this.EUGT.XVV ) );

            return ( value );

        }



        /// <summary>
        /// ToBasic and FromBasic of the precondition's KT are the two directions of one frame
        /// change; MeshPointsB uses ToBasic and MeshPointsA uses FromBasic.
        /// </summary>
        public QZP CoordinateTranform( in QZP point )

        {

            var value = this.PreCondition.KT.ToBasic( in point );

            return ( value );

        }



        public EZP CoordinateTranform( in EZP normal )

        {

            var value = this.PreCondition.KT.ToBasic( in normal );

            return ( value );

        }



        public QZP CoordinateTranformCoversed( in QZP point )

        {

            var value = this.PreCondition.KT.FromBasic( in point );

            return ( value );

        }



        /// <summary>
        /// Normals do not go through FromBasic; they are multiplied by the inverse of
        /// BBP.Multiply(RECTIFICATION2, RECTIFICATION).
        /// </summary>
        public EZP CoordinateTranformCoversed( in EZP normal )

        {

            var value = EZP.Multiply( BBP.Multiply( this.PreCondition.KT.RECTIFICATION2, this.PreCondition.KT.RECTIFICATION ).Inverse(), normal );

            return ( value );

        }



        /// <summary>
        /// Select is deferred, so the points are read only when the sequence is enumerated; side A
        /// maps mid-point JT positions back with CoordinateTranformCoversed.
        /// </summary>
        public IEnumerable<QZP> MeshPointsA()
        {

            return ( this.m_vMeshPoints.Select( this.pr__MeshPointA ) );

        }



        public IEnumerable<QZP> MeshPointsB()
        {

            return ( this.m_vMeshPoints.Select( this.pr__MeshPointB ) );

        }



        /// <summary>
        /// Takes each mid point's ET direction into the basic frame and applies EZP.SOIT with
        /// DAGT's negated NQCT level for XVV. MeshDirectionsA does the same with JT directions, the
        /// inverse frame change and GAGT's level.
        /// </summary>
        public IEnumerable<EZP> MeshDirectionsB()
        {

            var level = this.EUGT.DAGT.MFW.NQCT( this.EUGT.XVV );



            return ( this.m_vMeshPoints.Select( p => p.MidPoint.ET.EM ).

                Select( p => EZP.SOIT( -level, this.CoordinateTranform( in p ) ) ) );

        }



        public IEnumerable<EZP> MeshDirectionsA()
        {

            var level = this.EUGT.GAGT.MFW.NQCT( this.EUGT.XVV );



            return ( this.m_vMeshPoints.Select( p => p.MidPoint.JT.EM ).

                Select( p => EZP.SOIT( -level, this.CoordinateTranformCoversed( in p ) ) ) );

        }



        /// <summary>
        /// Both branches return the array length, so this is 0 exactly when pr___Initialize built
        /// no points.
        /// </summary>
        public override int RVV
        {
            get
            {
                if ( this.m_vMeshPoints.Length != 0 )
                {
                    return ( this.m_vMeshPoints.Length );
                }

                return ( 0 );
            }
        }



        /// <summary>
        /// Uses COQT for the ITGT side and OOQT otherwise, rotated by that mesh's FlankRotation;
        /// index must lie within the chosen array.
        /// </summary>
        public override EZP VWV( PHU mesh, int index )
        {

            var values = ( mesh == this.EUGT.ITGT ) ? this.COQT : this.OOQT;

            var value = values[index];



            return ( EZP.SOIT( this.FlankRotation( (RNU)mesh.MFW ), value ) );

        }



        /// <summary>
        /// Any mesh other than ITGT gets the B-side sequence, which is built from ET values.
        /// </summary>
        public override IEnumerable<EZP> OWV( PHU mesh )
        {

            if ( mesh != this.EUGT.ITGT )
            {
                return ( this.MeshDirectionsB() );
            }



            return ( this.MeshDirectionsA() );

        }



        /// <summary>
        /// Same split as OWV: ITGT gets JT-based points, any other mesh gets ET-based ones.
        /// </summary>
        public override IEnumerable<QZP> NWV( PHU mesh )
        {

            if ( mesh != this.EUGT.ITGT )
            {
                return ( this.MeshPointsB() );
            }



            return ( this.MeshPointsA() );

        }



        /// <summary>
        /// Combines ContactRotation with the FG rotation that the mesh's UUGT, cast to SQU, yields
        /// for XVV, using BBP.SOIT; VWV applies the result.
        /// </summary>
        public BBP FlankRotation( RNU mesh )

        {

            var engAangle = ( (SQU)mesh.UUGT ).YIRT( EUGT.XVV ).FG;

            var froceBearAngle = this.ContactRotation( mesh );

            var v = BBP.SOIT( froceBearAngle, engAangle );



            return ( v );

        }



        /// <summary>
        /// GAGT's MFW gets BBP.SOIT(RECTIFICATION2, RECTIFICATION); any other mesh gets UEUG() of
        /// that value.
        /// </summary>
        public BBP ContactRotation( RNU mesh )

        {

            var tarContact = this.PreCondition.KT;



            if ( mesh != this.EUGT.GAGT.MFW )

            {

                var v = BBP.SOIT( tarContact.RECTIFICATION2, tarContact.RECTIFICATION ).UEUG();

                return ( v );

            }



            var v1 = BBP.SOIT( tarContact.RECTIFICATION2, tarContact.RECTIFICATION );



            return ( v1 );

        }



        /// <summary>
        /// Picks CXQT for ITGT's MFW and FXQT otherwise, takes entry [0,0] of HFQT(0, XVV), and
        /// moves its LJIT with MoveInCoordinate, which uses DAGT's settings for either side.
        /// </summary>
        public QZP FirstFacePoint( RNU mesh )

        {

            var face = ( ( mesh == this.EUGT.ITGT.MFW )

                ? this.EUGT.CXQT : this.EUGT.FXQT );



            var faces = face.HFQT( 0, this.EUGT.XVV );



            var p1 = faces[0, 0].LJIT;



            var value = this.MoveInCoordinate( in p1 );



            return ( value );



        }



        /// <summary>
        /// GAGT's MFW reads the precondition's IT.ZG; any other mesh reads IT.HD. Both go through
        /// OZO.UM.
        /// </summary>
        public QZP MeshReferencePoint( RNU mesh )

        {

            if ( mesh == this.EUGT.GAGT.MFW )
            {
                var value = this.PreCondition.IT.ZG.OZO.UM;
                return ( value );
            }

            var value1 = this.PreCondition.IT.HD.OZO.UM;

            return ( value1 );

        }



        private QZP pr__MeshPointA( ConicalMeshLoadedContactLinePoint p )
        {

            var src = p.MidPoint.JT.UM;

            return ( this.CoordinateTranformCoversed( in src ) );

        }



        private QZP pr__MeshPointB( ConicalMeshLoadedContactLinePoint p )
        {

            var src = p.MidPoint.ET.UM;

            return ( this.CoordinateTranform( in src ) );

        }

    }

}
