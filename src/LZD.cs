/*
 * Computes cutter-transformation geometry on top of the HSD base. It derives an offset WT from
 * shift and tooth data, builds two diameters and a sign test XT from it, and reads a limiting
 * range through the ET cache. Reading QT builds the CRD result and, as a side effect, searches the
 * profile segments for a root that sets limitingParameter and limitingSegment. KT and SpecialShift
 * read those fields, so their limiting behaviour applies only after QT has run.
 */
using System;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;

namespace CALLEMEX {
    internal sealed class LZD:HSD {
        /// <summary>
        /// QT sets these to the first segment whose root search succeeds and to the chosen end of
        /// the range around that root; null and NaN mean no limit.
        /// </summary>
        private GSM limitingSegment;
        private double limitingParameter = double.NaN;
        public LZD( RBD design, ZZU data, SBD context ) : base( design, data, context ) { }
        public RBD LT{ get{ return (RBD) GU; } }
        internal double WT { get {
            // The shift is LT.XNV when TU.MTQT is set, otherwise the overridable value behind
            // LT.BNL.XNV.
            double shift = TU.MTQT? LT.XNV:CALLEMEX.Utility.Property.OverridableBase<double>.TGUG( (CALLEMEX.Utility.Property.OverridableBase<double>) LT.BNL.XNV );
            // Example: HU.XNV 3.5, LT.UBO 1, shift 0 and LT.JBO 0.349 rad give (3.5 −
            // 3.1416)/(2·0.364) ≈ 0.49; the offset is zero when HU.XNV equals π·UBO − shift.
            double offset = ( HU.XNV - (Math.PI*LT.UBO-shift ))/( 2d * System.Math.Tan( LT.JBO ) );
            return offset;
        } }
        /// <summary>
        /// AT adds the offset on both sides of CGM.RT, while RT adds it once to half of CGM.RT plus
        /// LT.HUL; CGM.RT 20, WT 0.5 and HUL 1 give AT 21 and RT 11.5.
        /// </summary>
        public override double AT { get { return CGM.RT( (EYM) HU ) + 2d * WT; } }
        public override double RT { get { return CGM.RT( (EYM) HU )/2d + (LT.HUL + WT); } }
        public override bool XT { get {
            double value = CGM.RT( (EYM) HU )/2d - PT.EE - LT.KPV * (1-System.Math.Sin(HU.JBO) );
            value /= System.Math.Sin( CGM.UT( (EYM) HU) );
            value = CGM.GT( (EYM) HU )*System.Math.Tan( CGM.UT( (EYM) HU) ) - value;
            // The CGM.IG factor sets the sign tested below, and a zero factor yields false.
            value *= CGM.IG( HU );
            if ( value<0 ) return true;
            return false;
        } }
        /// <summary>
        /// Read through ET under a fixed key, with LimitingRange as the factory.
        /// </summary>
        public override DoubleRange CT { get { return ((MGV<string, object>) ET).LT<DoubleRange>( "CutterTransformationLimitingRange", () => LimitingRange() ); } }

        protected override double KT( double parameter, int order, ETE segment ) {
            // Inside the limiting segment, the segment range maps linearly onto CT: with TRange
            // [0,2] and CT [1,5], parameter 0.5 gives 2, order 1 gives 4/2 = 2, and higher orders
            // give 0.
            if( ((GSM) segment).TRange.ContainsStrictly( limitingParameter ) ) {
                if( order > 1 ) return 0;
                DoubleRange range = new DoubleRange( CT.Min, CT.Max );
                if( order == 1 ) return range.Spread / ((GSM) segment).TRange.Spread;
                return range.Denormalised( ((GSM) segment).TRange.Normalised( parameter ) );
            }
            // Elsewhere, the result negates the segment's JK term, which is combined with offset
            // WT and scaled by cos(HU.MBO) and the segment's DU(1), then subtracts the UK term
            // scaled by cos(HU.MBO).
            DGE scale = DGE.DG( System.Math.Cos( HU.MBO), DGE.TG( ((GSM)segment).DU(1) ));
            double value = -DGE.DG( DGE.ST( ((GSM)segment).JK, WT ), scale ).LT( parameter ,order) - DGE.UG( ((GSM)segment).UK, System.Math.Cos(HU.MBO) ).LT( parameter, order );
            return value;
        }
        private double RollAngle( double parameter, int order ) {
            double baseRadius = CGM.RT( (EYM) HU )/2d;
            double arcLength = MU( parameter, order );
            // For example, arc length 5 with CGM.RT 20 gives radius 10 and an angle of 0.5 rad.
            double angle = arcLength/baseRadius;
            return angle;
        }

        protected override CRD QT { get {
            OOP transform =OOP.AT();
            // Scales the first axis by 1/cos(HU.MBO); at MBO 0 the factor is 1.
            transform[0,0] = 1/System.Math.Cos(HU.MBO);
       
            CRD result = new CRD();
             // The slots are MU, then SpecialShift under the name specialShift, then two null
             // entries.
             KGE functions=new KGE(new DGE[] {new TGE( new HGE( MU ) ),new TGE( new HGE( SpecialShift ),"specialShift" ), null, null });
            WTE scaling= new WTE(transform);
 result.CT = KGE.XT( functions, scaling );
            result.RT=new HGE( RollAngle ); Proflare profile=new Proflare( GU.MOV );
            // Clears the previous limit first so a rebuilt result keeps no stale values. The loop
            // stops at the first segment with a root; if the XBP.NG check fails there, no limit is
            // set, otherwise the end of the AOM.MT range that differs from the segment start is
            // kept.
            result.MT =  profile; limitingParameter =  double.NaN ;limitingSegment= null ;foreach( GSM segment in profile.HX ) {     RootFunction root=new RootFunction();     root.Function=
                new CRN( DGE.ST( segment.JK, WT ).OG ); IRN solver=new IRN(root.Function,segment.TRange,1e-10,
                1e-10); double rootParameter=solver.FU(); if(! double.IsNaN( rootParameter ) ) {     if(!XBP.NG(
                segment.LQ( rootParameter ).QOA,1e-9) ) break;     DoubleRange range= AOM.MT( rootParameter, segment.TRange, root.Evaluate ); limitingParameter = range.Min== segment.TRange.Min? range.Max: range.Min; limitingSegment=
                    segment; break; } } 
            // Translates the result by half of AT along the second axis.
            QZP offset=new QZP(0,AT/2,0);
                result.FT= new WTE(new OOP(ref offset));
                return result; } }
        protected double SpecialShift( double parameter, int order ) {
            // Returns nonzero only for parameters strictly inside both the limiting segment and
            // the piece that MU selects at limitingParameter; when no limit was found it returns
            // 0.
            if( limitingSegment !=  null && limitingSegment.TRange.ContainsStrictly( parameter ) ) {
                if( double.IsNaN( parameter ) ) return double.NaN;
                ETE limitingPiece = limitingSegment.MU( limitingParameter );
                if( ((GSM)limitingPiece).TRange.ContainsStrictly( parameter ) ) return -((GSM)limitingPiece).JK.LT( parameter, order );
            }
            return 0;
        }
        protected override double FT( double parameter, ETE segment ) {
            // The negated order-1 evaluation of the segment's UK.
            return -((GSM)segment).UK.LT( parameter, 1 );
        }

        private DoubleRange LimitingRange() {
            // For example, DU [−0.2, 0.4] with CGM.RT 20 gives [−2, 4].
            return DoubleRange.CreateRangeExplicit( DU.Min* (CGM.RT( (EYM) HU )/2d), DU.Max * (CGM.RT( (EYM) HU )/2d) );
        }

        /// <summary>
        /// Holds the root function so that its Evaluate method can be passed to AOM.MT as a
        /// delegate.
        /// </summary>
        private sealed class RootFunction {
            public CRN Function;
            internal double Evaluate( double parameter ) {
                return Function( parameter );
            }
        }
    }
}
