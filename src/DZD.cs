/*
 * Models a gear made by a rack cutter. The cutter outline is sampled from the GSM curve of
 * MQL.MOV, stretched to transverse coordinates, mirrored and repeated to each side, then cached
 * per flag. POV rolls that outline through an angle to place the cutter, and AOV relates tip and
 * base diameters to the working depth less QDQT.
 */
namespace CALLEMEX
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    /// <summary>
    ///     Base class for Rack simulations.
    /// </summary>
    [Description( "Rack Simulation Calculator")]
    public abstract class DZD : RSD
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DZD" /> class.
        /// </summary>
        protected DZD()
        {
        }

        /// <summary>
        ///     value of the difference between the rack and the hob working depths
        /// </summary>
        [Category( "Manufacturing Parameters")]
        [SFL( "Hob Working Depth Delta", MeasurementType.Length)]
        public double QDQT => this.RackCutter.WT;

        /// <summary>
        /// The cast goes through object, so a WEQT that is not an LZD throws InvalidCastException
        /// when QDQT is read.
        /// </summary>
        private LZD RackCutter => (LZD) (object) this.WEQT;

        protected override double AOV
        {
            get
            {
                double workingDepth = this.NJQT - this.QDQT;
                double outerDiameter = this.ZEQT.JE * 2.0;
                double baseDiameter = this.BEQT.EE * 2.0;
                return 2.0 * Math.Sqrt( KWP.RT( outerDiameter) - KWP.RT( baseDiameter)) / workingDepth;
            }
        }

        public override bool IOV => true;

        private CEN GetCutterShape( bool variant)
        {
            string key = "CutterShapeForDrawing" + variant.ToString();
            // The key ends in "True" or "False", so each flag value has its own cached outline,
            // built only on first request.
            if( !this.Cache.FT<CEN>( key, out CEN shape))
            {
                CEN profilePoints = ( (GSM) this.MQL.MOV).SD( 80, 5, 1e-10, 1e-10);
                CEN toothFlank = new CEN( profilePoints.Select( this.ToTransverse));
                CEN oppositeFlank = VMN.IT( toothFlank);
                toothFlank.INUG();
                CEN nextFlank = new CEN( oppositeFlank);
                // Neighbouring teeth are copies shifted by twice RPUG(0) of the flank: with 1.5,
                // the opposite flank moves right by 3 and the tooth flank left by 3; all four are
                // then joined as next, tooth, opposite, previous.
                nextFlank.YVDG( new UZP( toothFlank.RPUG( 0) * 2.0, 0.0));
                CEN previousFlank = new CEN( toothFlank);
                previousFlank.YVDG( new UZP( -toothFlank.RPUG( 0) * 2.0, 0.0));
                CEN combined = new CEN( nextFlank);
                combined.ZXIT( toothFlank);
                combined.ZXIT( oppositeFlank);
                combined.ZXIT( previousFlank);

                this.Cache[ key] = shape = combined;
            }

            return shape;
        }

        public override CEN POV(double P, bool TT)
        {
            CEN cutterShape = this.GetCutterShape( TT);
            CEN result = new CEN();
            double pitchHeight = this.NJQT / 2.0;
            double rollRadius = this.NJQT / 2.0 - this.QDQT;
            double travel = rollRadius * P;
            // Each point is moved up by half NJQT and along by the roll travel, rotated by the
            // original P and stored with y negated; at P = 0 a point (1, 0) becomes (1, -NJQT/2).
            P = -P;
            foreach( UZP point in cutterShape)
            {
                double x = ( point.QOA + travel) * Math.Cos( P) + ( point.ROA + pitchHeight) * Math.Sin( P);
                double y = -( point.QOA + travel) * Math.Sin( P) + ( point.ROA + pitchHeight) * Math.Cos( P);
                result.FGO( x, -y);
            }

            return result;
        }

        /// <summary>
        /// Divides x by the cosine of RIV.MBO and keeps y: with MBO = 0.3 rad, x = 1 becomes about
        /// 1.047.
        /// </summary>
        private UZP ToTransverse( UZP point)
        {
            return new UZP( point.QOA / Math.Cos( this.RIV.MBO), point.ROA);
        }
    }
}
