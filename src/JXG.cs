using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Materials.Efficiency;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// Class of efficiency rating for each individual gear mesh
    /// </summary>
    [Description("Gear Mesh Rating")]
    public abstract class JXG : AFG
    {
        /// <summary>
        /// Get efficiency model for this mesh rating
        /// </summary>
        /// <returns>Efficiency model to use for this gear mesh</returns>
        public abstract JFG UUV( YFG P );

        /// <summary>
        /// Try get the formula used to calculate efficiency
        /// </summary>
        /// <param name="P">Formula of gear mesh efficiency calculation delivered</param>
        /// <returns>False if mesh efficiency calculation is not using any known formulae</returns>
        public abstract bool RUV( out string P );

        /// <summary>
        /// Construct new empty instance for inherited objects
        /// </summary>
        /// <param name="P">Parent mast object</param>
        /// <param name="TT">Operating conditions applied to the parent mesh</param>
        protected JXG( CCU P, CXG TT ) : base( P, TT )
        {

        }

        /// <summary>
        /// Construct new empty instance for inherited objects
        /// </summary>
        /// <param name="P">Xml element to load from</param>
        /// <param name="TT">Parent mast object</param>
        /// <param name="GT">Operating conditions applied to the parent mesh</param>
        protected JXG( XmlElement P, CCU TT, CXG GT ) : base( P, TT, GT )
        {

        }


        /// <summary>
        /// Message for a gear mesh type without efficiency calculation
        /// </summary>
        [ParameterDescription( "Gear Mesh Type" )]
        protected static readonly TranslatableString1Parameter LIG = "Gear mesh efficiency calculation is not implemented for {0}. Requires user specified efficiency value.";

        /// <summary>
        /// Load conditions on mesh where gear rating is based on
        /// </summary>
        [ExpandableProperty( "Mesh Load Case" )]
        public WDU DDGT
        {
            // The load case is resolved again through PCW on every access.
            get { return (WDU)QTGT.DDGT.PCW(this); }
        }

        /// <summary>
        /// Total mesh energy
        /// </summary>
        [SFL( "Total Energy", MeasurementType.Energy )]
        public double BXGT
        {
            // Total energy is the load-case value scaled by the mesh's HTO, for example 50 * 2 =
            // 100.
            get { return DDGT.BTRT * QTGT.HTO; }
        }

        /// <summary>
        /// Loss energy
        /// </summary>
        [SFL( "Energy Loss", MeasurementType.Energy )]
        public double ZXGT
        {
            // Loss is the lost fraction of the total energy, for example (1 - 0.98) * 100 = 2.
            get { return (1 - this.NDV) * this.BXGT; }
        }

        /// <summary>
        /// Mesh of the gears
        /// </summary>
        public CXG QTGT
        {
            get { return (CXG)base.QTGT; }
        }

        /// <summary>
        /// Gear in mesh
        /// </summary>
        public YFG ITGT
        {
            get { return (YFG)base.ITGT; }
        }

        /// <summary>
        /// Run gear mesh rating
        /// </summary>
        public void TAGT( JCU P, double TT, double GT )
        {
            DDGT.TAGT( P, TT, GT );
        }

        /// <summary>
        /// Gear in mesh
        /// </summary>
        public YFG PTGT
        {
            get { return (YFG)base.PTGT; }
        }


        /// <summary>
        /// Gear uses the output torque in efficiency calculation
        /// </summary>
        public YFG GAGT
        {
            get
            {
                // The gear with the lower SYO is used as GAGT. On a tie ITGT is used, while DAGT
                // takes PTGT, so the two always resolve to different gears. This comparison must
                // stay the mirror of the one in DAGT.
                if( ITGT.MFW.SYO > PTGT.MFW.SYO )
                    return PTGT;
                else
                    return ITGT;
            }
        }

        /// <summary>
        /// Gear uses the input torque in efficiency calculation
        /// </summary>
        public YFG DAGT
        {
            get
            {
                // This is the mirror of GAGT. On a tie it returns PTGT, so it never returns the
                // same gear as GAGT.
                if( ITGT.MFW.SYO > PTGT.MFW.SYO )
                    return ITGT;
                else
                    return PTGT;
            }
        }

        /// <summary>
        /// Update the rating model load
        /// </summary>
        public void UAGT( double P, double TT, double GT )
        {
            // ATRT is used when the load case's ITGT acts through GAGT. Otherwise ITRT is used.
            if( this.NAGT( DDGT.ITGT.MFW ) )
                DDGT.ATRT( P, TT, GT );
            else
                DDGT.ITRT( P, TT, GT );
        }

        /// <summary>
        /// Indicate if this rating is performed on impact
        /// </summary>
        public virtual bool MUV { get { return true; } }

        /// <summary>
        /// Gear in mesh
        /// </summary>
        [SFL( "Pinion Name" )]
        public string MAGT
        {
            get
            {
                return this.GAGT.Name;
            }
        }

        /// <summary>
        /// Gear in mesh
        /// </summary>
        [SFL( "Wheel Name" )]
        public string EAGT
        {
            get
            {
                return this.DAGT.Name;
            }
        }

        /// <summary>
        /// The signed torque transmitted between this gear and the gear mesh
        /// </summary>
        [SFL( "Signed Pinion Torque", MeasurementType.Torque )]
        public double JAGT
        {
            get
            {
                // When GAGT's MFW is not the load case's ITGT MFW, the other side's torque, LTRT,
                // applies. When the gears' MFW differ, JAGT and QAGT take opposite torques.
                if( this.DDGT.ITGT.MFW != GAGT.MFW )
                    return this.DDGT.LTRT;
                else
                    return this.DDGT.VTRT;
            }
        }

        /// <summary>
        /// The signed torque transmitted between the gear mesh and the gear
        /// </summary>
        [SFL( "Signed Wheel Torque", MeasurementType.Torque )]
        public double QAGT
        {
            get
            {
                // This uses the same rule as JAGT but for DAGT, so it selects the torque that JAGT
                // does not.
                if( this.DDGT.ITGT.MFW != DAGT.MFW )
                    return this.DDGT.LTRT;
                else
                    return this.DDGT.VTRT;
            }
        }

        /// <summary>
        /// The torque transmitted between this gear and the gear mesh
        /// </summary>
        [SFL( "Pinion Torque", MeasurementType.Torque )]
        public double RAGT
        {
            // The sign is dropped, so only the magnitude is reported.
            get { return Math.Abs( this.JAGT ); }
        }

        /// <summary>
        /// The torque transmitted between the gear mesh and the gear
        /// </summary>
        [SFL( "Wheel Torque", MeasurementType.Torque )]
        public double KAGT
        {
            get { return Math.Abs( this.QAGT ); }
        }

        /// <summary>
        /// Rating number for input
        /// </summary>
        [Browsable( false )]
        public ROV VFGT
        {
            get
            {
                // When the load case has no input rating number, one is built from this rating's
                // Name.
                if( DDGT.NYY != null )
                    return DDGT.NYY;
                else
                    return ROV.JLQG( this.Name );
            }
        }

        /// <summary>
        /// Rating number for output
        /// </summary>
        [Browsable( false )]
        public ROV LFGT
        {
            get
            {
                // When the load case has no output rating number, one is built from this rating's
                // Name.
                if( DDGT.JTRT != null )
                    return DDGT.JTRT;
                else
                    return ROV.JLQG( this.Name );
            }
        }

        /// <summary>
        /// Gear with higher speed of rotation
        /// </summary>
        [SFL( "Driving Gear" )]
        public string CAGT
        {
            get
            {
                // When FAGT is false the name comes from DAGT rather than GAGT.
                if( !this.FAGT )
                    return DAGT.Name;
                else
                    return this.GAGT.Name;
            }
        }

        /// <summary>
        /// Is gear using output torque in efficiency calculation same as the gear with faster rotation - if load is reversed, this would be false
        /// </summary>
        public bool FAGT
        {
            get
            {
                // The comparison depends on YTRT. When it is false PTGT is checked against GAGT,
                // and when it is true ITGT is checked.
                if( !this.DDGT.YTRT )
                    return PTGT == GAGT;
                else
                    return ITGT == GAGT;
            }
        }

        /// <summary>
        /// Gets whether this rating is being run for a loaded condition
        /// </summary>
        [SFL( "Is Loaded?" )]
        public bool GQB
        {
            get
            {
                return this.DDGT.GQB;
            }
        }

        /// <summary>
        /// Get efficiency of transmission at the mesh by raising the efficiency to the power of stage factor
        /// </summary>
        /// <param name="P">Stages factor</param>
        public double YGL( double P )
        {
            // With no efficiency model the mesh counts as lossless. NDV is then 1 and losses are
            // 0, and EUV, which would be NaN, is not used.
            if( this.JUV() == null )
                return 1;
            else
                return MFW.YGL( KUV, P, this.DDGT.AYV );
        }

        /// <summary>
        /// Mesh Efficiency
        /// </summary>
        [SFL( "Mesh Efficiency", MeasurementType.Efficiency )]
        public override double NDV
        {
            get { return YGL( EUV ); }
        }

        /// <summary>
        /// Formula string for mesh efficiency calculation
        /// </summary>
        public string XAGT
        {
            get
            {
                if( this.JUV() == null )
                    return string.Empty;

                var P = MFW.BGL( KUV );

                // QUV is empty by default, so this line ends after "from " unless a derived class
                // supplies a source.
                P += Environment.NewLine + "Coefficient of Friction from " + QUV;

                return P;
            }
        }

        /// <summary>
        /// Mesh Efficiency
        /// </summary>
        public virtual double EUV
        {
            get
            {
                var P = JUV();

                // NaN marks the case with no model. YGL checks JUV first, so this value does not
                // reach NDV.
                if( P == null )
                    return double.NaN;

                // The first two arguments are always passed as zero.
                return P.TG(
                    0, 0, this.DDGT.SMUT( this.ITGT.MFW ),
                    this.QTGT.YUB.UFDG( this.DDGT.ITGT.EQV ),
                    this.QTGT.YUB.OCDG( this.DDGT.ITGT.EQV ),
                    this.AAGT
                 );
            }
        }

        /// <summary>
        /// Friction Coefficient
        /// </summary>
        public double AAGT
        {
            get { return this.MFW.SGL( this.DDGT.UGRT ); }
        }

        /// <summary>
        /// Efficiency Model to be used
        /// </summary>
        public virtual WPP JUV()
        {
            return null;
        }

        /// <summary>
        /// Source of the coefficient of friction
        /// </summary>
        protected virtual string QUV { get { return string.Empty; } }

        /// <summary>
        /// Mesh Energy Loss
        /// </summary>
        public double IAGT
        {
            // Unlike ZXGT, this uses the load-case BTRT without the HTO factor. For example, (1 -
            // 0.98) * 50 = 1, while ZXGT with HTO of 2 gives 2.
            get { return (1 - NDV) * this.DDGT.BTRT; }
        }

        /// <summary>
        /// Gears in the mesh
        /// </summary>
        public new List<YFG> NTGT
        {
            // This builds a new list on every access and throws if any gear is not a YFG.
            get { return base.NTGT.Cast<YFG>().ToList(); }
        }

        /// <summary>
        /// Load is different for each pair of teeth
        /// </summary>
        public bool NFGT
        {
            get
            {
                // Load counts as varying when the load case's DCUT is false or the mesh itself
                // reports NFGT.
                return !this.DDGT.DCUT || this.QTGT.NFGT;
            }
        }

        /// <summary>
        /// Update meshing gear rating
        /// </summary>
        public void PAGT( JCU P, double TT, double GT )
        {
            this.DDGT.PAGT( P, TT, GT );
        }

        /// <summary>
        /// Indicate if a media type is acting on this gear
        /// </summary>
        /// <param name="P">Media type</param>
        /// <returns></returns>
        public bool NAGT( JCU P )
        {
            return P == GAGT.MFW;
        }

        /// <summary>
        /// Indicate if a media type is being driven by this gear
        /// </summary>
        /// <param name="P">Media type</param>
        /// <returns></returns>
        public bool VRL( JCU P )
        {
            return P == DAGT.MFW;
        }

        /// <summary>
        /// Efficiency method used
        /// </summary>
        public virtual EfficiencyRatingMethod KUV
        {
            get { return EfficiencyRatingMethod.Average; }
        }

        public override double EDV( XFG P )
        {
            // This throws if P is not a YFG.
            var TC = (YFG)P;

            return this.DDGT.RGRT( TC.DDGT ) * TC.DUV;
        }

        protected override void updateStatus( HAL status )
        {
            base.updateStatus( status );

            // The base status is set first, then the load case status is merged into it.
            status.FZRG( DDGT.Status );
        }
    }
}
