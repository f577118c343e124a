/*
 * Keeps a set of relative backlash values (minimum, maximum, range, average) in which each
 * measurement is tied to a BacklashTypes choice held in ZKL. YGXT records a choice and value, runs
 * them through the HCL and GCL hooks, and has the KQG relationship check the full set. An
 * inconsistent set is rejected; a consistent one is stored and Changed is raised. The instance
 * registers itself with that relationship while attached. KSU wraps a design and forwards most of
 * its members to either a basic rack or a pinion-type cutter, depending on the design's geometry
 * type.
 */
namespace CALLEMEX
{
    #region Usings

    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MathUtility.Exceptions;
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Cylindrical;
    using CALLEMEX.Utility;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;

    #endregion

    [Description( "Relative Values Specification" )]
    [YEL]
    public abstract class RSU<P> : DQG, TTV, RUL, QUL, HNV, IEquatable<RSU<P>>
        where P : RSU<P>
    {
        /// <summary>
        /// Values start empty, and assigning through WGXT registers this instance with the
        /// relationship by calling DT(this).
        /// </summary>
        protected RSU( KQG backlashRelationship )
        {
            specifiedValues = new BHM();
            WGXT = backlashRelationship;
        }

        #region Events

        /// <summary>
        /// Raised by MSW through QEV.LT, which ZCL calls after YGXT stores accepted values.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Abstract methods

        /// <summary>
        /// Maps each measurement to its BacklashTypes; batched edits are wrapped in YLTT and RLTT.
        /// </summary>
        internal abstract GJG ZKL
        {
            get;
        }

        /// <summary>
        /// LSO uses the specification returned here to compute the value for each measurement whose
        /// type is not Unspecified.
        /// </summary>
        public abstract QSU<P> YKL( BacklashTypes p0 );
        internal abstract void SKL();

        protected abstract string BKL
        {
            get;
        }

        #endregion

        #region Load

        /// <summary>
        /// Populates this object from the element, then reads the InputSpecifiedBy list from the
        /// child named by BKL into ZKL; AddExtraXmlTo writes the same child.
        /// </summary>
        protected void JXGT( XmlElement element )
        {
            HRV.UG<RSU<P>>( element, this );
            var node = element[ BKL ];
            HRV.XG( node, "InputSpecifiedBy", this, out List<BacklashTypes> inputSpecifiedBy );
            ZKL.HFL( inputSpecifiedBy );
        }

        /// <summary>
        /// Both accessors wrap the values in a new BHM rather than exposing the field, so YGXT
        /// edits a separate object until it assigns it back.
        /// </summary>
        public BHM OGXT
        {
            get => new BHM( specifiedValues );
            set => specifiedValues = new BHM( value );
        }

        void RUL.AddExtraXmlTo( XmlElement element, TaskProgress TT, bool GT, bool DT )
        {
            var node = HRV.WT( element, BKL );
            AUL.RT( node, ZKL.SCL(), "InputSpecifiedBy", false );
        }

        #endregion

        #region Methods shared between parts of the code

        /// <summary>
        /// Walks every measurement in BHM.ADE and skips Unspecified ones. For example, if only
        /// Minimum and Maximum have types, Range and Average are never assigned in the result.
        /// </summary>
        MQG DQG.LSO()
        {
            var result = new BHM();
            foreach ( RelativeMeasurements measurement in BHM.ADE )
            {
                BacklashTypes backlashType = ZKL.AZO( measurement );
                if ( backlashType == BacklashTypes.Unspecified )
                    continue;

                var specification = YKL( backlashType );
                result[ measurement ] = specification.ROZ( measurement );
            }

            return result;
        }

        /// <summary>
        /// Stored values pass through HCL and then GCL; in this class both hooks only wrap the
        /// values in a new BHM, and derived classes may override them.
        /// </summary>
        public MQG WSO() => GCL( VGXT() );
        public virtual BHM GCL( BHM values ) => new BHM( values );
        public virtual BHM HCL( BHM values ) => new BHM( values );

        public BHM VGXT() => HCL( OGXT );

        /// <summary>
        /// Hook run after each ZKL change in YGXT, both before the consistency check and after a
        /// rollback.
        /// </summary>
        protected virtual void BCL()
        { }

        #endregion

        #region Parts

        [UEV]
        private KQG relationship;

        /// <summary>
        /// Setting WGXT to null unregisters from the current relationship via MT(this).
        /// </summary>
        public void LGXT()
        {
            WGXT = null;
        }

        /// <summary>
        /// The setter calls MT on the old relationship and DT on the new one, so changes through
        /// this property keep registration in step.
        /// </summary>
        public KQG WGXT
        {
            get => relationship;
            private set
            {
                if ( relationship != null )
                {
                    relationship.MT( this );
                }

                relationship = value;
                if ( relationship != null )
                {
                    relationship.DT( this );
                }
            }
        }

        #endregion

        #region Backlash

        [BJV( "SpecifiedBacklashValues" )]
        private BHM specifiedValues;

        /// <summary>
        /// ZKL is updated first so that ValueIfSpecified sees the new choice; clearing isSpecified
        /// stores null for that measurement.
        /// </summary>
        public void YGXT( BacklashTypes backlashType, RelativeMeasurements measurement, bool isSpecified, double value )
        {
            ZKL[ measurement ] = isSpecified ? backlashType : BacklashTypes.Unspecified;
            BCL();

            var values = OGXT;
            values[ measurement ] = ValueIfSpecified( measurement, value );
            values = HCL( values );

            var fullVersion = GCL( values );
            // The relationship checks the full GCL version, while the narrower HCL version is what
            // gets stored.
            var isConsistent = WGXT.CT( fullVersion, this );

            // On rejection the measurement is set back to Unspecified and specifiedValues is left
            // as it was before the call.
            if ( !isConsistent )
            {
                ZKL[ measurement ] = BacklashTypes.Unspecified;
                BCL();
                throw new ArgumentOverConstrainsSystemException();
            }

            OGXT = values;
            ZCL();
        }

        /// <summary>
        /// Runs SKL before raising Changed, so handlers see the state that SKL leaves.
        /// </summary>
        internal virtual void ZCL()
        {
            SKL();
            MSW();
        }

        private double? ValueIfSpecified( RelativeMeasurements measurement, double value )
        {
            if ( ZKL[ measurement ] == BacklashTypes.Unspecified )
            {
                return default;
            }

            return value;
        }

        public virtual string TCL( RelativeMeasurements measurement ) => default;

        protected void MSW() => QEV.LT( Changed, this );

        /// <summary>
        /// Unregisters from the relationship and passes LGL on to ZKL.
        /// </summary>
        public void LGL()
        {
            WGXT.MT( this );
            ZKL.LGL();
        }

        /// <summary>
        /// Snapshot of values and ZKL state; HFL restores from it, and Equals compares two of them.
        /// </summary>
        public QUL SCL() => new GBU()
        {
            CPFT = new BHM( specifiedValues ),
            FPFT = ZKL.SCL(),
        };

        /// <summary>
        /// The cast requires data produced by SCL. The ZKL restore is wrapped in YLTT and RLTT as a
        /// single batch.
        /// </summary>
        public void HFL( QUL data )
        {
            var stored = (GBU)data;
            specifiedValues = stored.CPFT;
            ZKL.YLTT();
            ZKL.HFL( stored.FPFT );
            ZKL.RLTT();
        }

        #endregion

        #region Functions related to stored data

        /// <summary>
        /// Clears all choices and values through UCL, then runs MCL, which calls SKL in this class.
        /// </summary>
        public void BGXT()
        {
            UCL();
            MCL();
        }

        /// <summary>
        /// All four measurements are reset to Unspecified and the values are cleared; RLTT then
        /// closes the batch, and BGXT then runs MCL.
        /// </summary>
        public virtual void UCL()
        {
            ZKL.YLTT();
            ZKL[ RelativeMeasurements.Minimum ] = BacklashTypes.Unspecified;
            ZKL[ RelativeMeasurements.Maximum ] = BacklashTypes.Unspecified;
            ZKL[ RelativeMeasurements.Range ] = BacklashTypes.Unspecified;
            ZKL[ RelativeMeasurements.Average ] = BacklashTypes.Unspecified;
            OGXT = new BHM();
            ZKL.RLTT();
        }

        public virtual void MCL()
        {
            SKL();
        }

        public bool PKL => ZKL.KZO <= 0;

        public virtual string DCL( RelativeMeasurements measurement ) => default;

        /// <summary>
        /// Null gives false; otherwise the SCL snapshots are compared by AGV.ET with tolerances
        /// 1e-08 and 1e-07.
        /// </summary>
        public virtual bool Equals( RSU<P> other )
        {
            if ( other == null )
            {
                return false;
            }

            return AGV.ET( SCL(), other.SCL(), null, 1e-08, 1e-07 );
        }

        #endregion
    }

    /// <summary>
    /// Holds a design and exposes either its basic rack or its pinion-type cutter; both children
    /// report changes back to the design.
    /// </summary>
    public sealed class KSU : BZU, IUL, CUL, QUL, RUL, ZSO
    {
        private readonly DZU design;
        public KSU( DZU design )
        {
            this.design = design;
            BasicRack = new PDM( design );
        }

        /// <summary>
        /// The design is assigned before KUL.JT runs; this constructor creates no basic rack
        /// itself.
        /// </summary>
        public KSU( XmlElement element, DZU design )
        {
            this.design = design;
            KUL.JT( this, element, null );
        }

        public bool ECL => PPFT.GMXT;

        public double JCL => PPFT.JCL;

        /// <summary>
        /// The cutter is active when design.PYFT is PinionTypeCutter, otherwise the rack is; most
        /// members below forward to this choice.
        /// </summary>
        public WSU PPFT => design.PYFT == GeometrySpecificationType.PinionTypeCutter ? PinionTypeCutter : BasicRack;

        /// <summary>
        /// In the rack case this returns the rack's own ZGXT rather than the rack itself.
        /// </summary>
        public AUM ZGXT => design.PYFT == GeometrySpecificationType.PinionTypeCutter ? PinionTypeCutter : basicRack.ZGXT;

        [UEV]
        private PDM basicRack;

        [UEV]
        private AUM pinionTypeCutter;

        /// <summary>
        /// Created from basicRack on first read. Assignments go through SSO.P with this as the
        /// owner.
        /// </summary>
        private AUM PinionTypeCutter
        {
            get
            {
                if ( pinionTypeCutter == null )
                {
                    PinionTypeCutter = new AUM( basicRack );
                }

                return pinionTypeCutter;
            }
            set => SSO.P( value, ref pinionTypeCutter, this );
        }

        private PDM BasicRack
        {
            get => basicRack;
            set => SSO.P( value, ref basicRack, this );
        }

        /// <summary>
        /// Child changes reach here through ZSO.CallBack and are forwarded to the design's
        /// QTGT.AWRT.
        /// </summary>
        void OnChildChanged()
        {
            design.QTGT.AWRT();
        }

        public double QCL => PPFT.RFL;

        /// <summary>
        /// A pinion-type cutter always gives false; a rack gives true when its tip alteration
        /// coefficient comes from a proportional method rather than from the user.
        /// </summary>
        public bool RCL => design.PYFT == GeometrySpecificationType.PinionTypeCutter ? false : BasicRack.MLXT != TipAlterationCoefficientMethod.UserSpecified;

        /// <summary>
        /// The metal measurement is converted by QQG.GT before being forwarded.
        /// </summary>
        public double CCL( TolerancedMetalMeasurements measurement ) => PPFT.CCL( QQG.GT( measurement ) );

        public double FCL => PPFT.NUQT;

        public double XCL => PPFT.OUQT;

        public double ACL( ToleranceExtents extent ) => PPFT.ACL( extent );

        #region Data overhead

        public double ICL => PPFT.LOV;

        public double PCL => PPFT.MMXT;

        public bool NCL => PPFT.OUXT;

        /// <summary>
        /// The cast fails if the active tool is not a CALLEMEXObjectBase.
        /// </summary>
        public HAL OCL => ( (CALLEMEXObjectBase)PPFT ).Status;

        public Proflare KCL => PPFT.LMXT;
        #endregion

        public void IOO()
        {
            ( (DynamicReportablePropertyCached)PPFT ).IOO();
        }

        #region Xml parts

        /// <summary>
        /// The BasicRack child is always read, while the cutter is read only when its element
        /// exists. A DiameterChamfer attribute builds a DBU that is applied to the rack and, if
        /// loaded, to the cutter.
        /// </summary>
        public void ReadAdditionalXml( XmlElement element, TaskProgress progress )
        {
            BasicRack = new PDM( element[ "BasicRack" ], design );
            if ( HRV.LT( element, "PinionTypeCutter", out XmlElement cutterElement ) )
                PinionTypeCutter = new AUM( cutterElement, design );

            if ( element.HasAttribute( "DiameterChamfer" ) )
            {
                var chamfer = new DBU();
                KUL.JT( chamfer, element, null );
                basicRack.VUXT( chamfer );
                pinionTypeCutter?.VUXT( chamfer );
            }
        }

        /// <summary>
        /// Writes this object's own properties, then the rack, then the cutter only if it has been
        /// created.
        /// </summary>
        public void AddExtraXmlTo( XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false )
        {
            AUL.ET( newElement, this, false, null );
            basicRack.ZHV( newElement, "BasicRack" );
            pinionTypeCutter?.ZHV( newElement, "PinionTypeCutter" );
        }

        void ZSO.CallBack( object sender )
        {
            OnChildChanged();
        }

        public ToleranceExtents VCL => PPFT.VCL;

        #endregion
    }

    public sealed class CSU<P>
    {
    }
}
