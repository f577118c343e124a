/*
 * Holds the backlash specification of one cylindrical gear set: four Backlash objects, reached
 * through BacklashTypes by index, plus one angular backlash per gear, each built on first request
 * and cached. The gear set passed to the factory methods supplies every value. The input options,
 * built from the pinion's and wheel's JSFT, decide which backlash type is taken for each relative
 * measurement. When those options change, every cached backlash is invalidated, and
 * UpdateCalculatedBacklash copies the chosen type's value into the calculated values for each
 * measurement. Create and CreateXmlInput are the only ways to build an instance, since the
 * constructor is private.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// Closes the generic base over itself. Each instance belongs to one gear set, held in
    /// m_gearSet, which this class assigns only in its constructor.
    /// </summary>
    [Description( "Backlash Specification" )]
    public sealed class BacklashSpecification : BacklashSpecification<BacklashSpecification>
    {
        /// <summary>
        /// Initialise runs after construction, once the options object set by the constructor
        /// exists.
        /// </summary>
        public static BacklashSpecification Create( QYU gearSet )
        {
            BacklashSpecification result = new BacklashSpecification( gearSet );
            result.BacklashInputOptions.Initialise();
            return result;
        }

        /// <summary>
        /// Same as Create, except the stored state is restored from the XML element first, so
        /// Initialise then runs on the options as loading left them.
        /// </summary>
        public static BacklashSpecification CreateXmlInput( System.Xml.XmlElement element, QYU gearSet )
        {
            BacklashSpecification result = new BacklashSpecification( gearSet );
            result.ReinitialiseFromXmlInput( element );
            result.BacklashInputOptions.Initialise();
            return result;
        }

        #region Private character

        /// <summary>
        /// The two angular backlashes and the Backlashes list are transient and built lazily from
        /// m_gearSet on first access, so they are recreated rather than stored. ResetToAutomatic
        /// clears the two angular ones.
        /// </summary>
        [Serialisation.Transient]
        private QGM m_pinionAngularBacklash;
        [Serialisation.Transient]
        private QGM m_wheelAngularBacklash;
        [Serialisation.Transient]
        private List<Backlash> m_allMeasurementsBacklashes;
        /// <summary>
        /// Unlike the caches, the options are not transient. Write them only through the
        /// BacklashInputOptions setter, so the change handler is passed along with the value.
        /// </summary>
        private CylindricalBacklashInputOptions m_backlashInputOptions;
        private QYU m_gearSet;

        /// <summary>
        /// m_gearSet is assigned before the options, because the options' change handler reaches
        /// Backlashes and AngularBacklashes, which read m_gearSet. Both casts to DTM throw if a
        /// gear's JSFT is of another type.
        /// </summary>
        private BacklashSpecification( QYU gearSet )
            : base( gearSet.QTGT.ZQFT )
        {
            m_gearSet = gearSet;
            BacklashInputOptions = new CylindricalBacklashInputOptions(
                ( (DTM) gearSet.ITGT.JSFT ).JQXT,
                ( (DTM) gearSet.PTGT.JSFT ).JQXT );
        }

        private CylindricalBacklashInputOptions BacklashInputOptions
        {
            get { return m_backlashInputOptions; }
            set { SSO.P( value, ref m_backlashInputOptions, OnBacklashInputOptionsChanged ); }
        }

        private QGM PinionAngularBacklash
        {
            get
            {
                // Built for the pinion (ITGT) with false as ZMM's last argument, where the wheel's
                // entry below passes true with PTGT.
                if( m_pinionAngularBacklash == null )
                    m_pinionAngularBacklash = new QGM( new ZMM( this, m_gearSet.ITGT, false ) );
                return m_pinionAngularBacklash;
            }
        }

        private QGM WheelAngularBacklash
        {
            get
            {
                if( m_wheelAngularBacklash == null )
                    m_wheelAngularBacklash = new QGM( new ZMM( this, m_gearSet.PTGT, true ) );
                return m_wheelAngularBacklash;
            }
        }

        #endregion

        #region Public character

        /// <summary>
        /// Must equal the name of the private BacklashInputOptions property; rename both together.
        /// </summary>
        protected sealed override string InputOptionsPropertyName
        {
            get { return "BacklashInputOptions"; }
        }

        /// <summary>
        /// The four list-backed types are looked up through FromArrayIndex. AngularBacklash gives
        /// the entry of the first gear in NTGT order. Unspecified yields null, so callers must
        /// check for it, as UpdateCalculatedBacklash does. Any other value throws.
        /// </summary>
        public override IBacklash<BacklashSpecification> BacklashFor( BacklashTypes value )
        {
            switch( value )
            {
                case BacklashTypes.NormalBacklash:
                case BacklashTypes.CircumferentialBacklash:
                case BacklashTypes.CircumferentialBacklashReference:
                case BacklashTypes.RadialBacklash:
                    return Backlashes[FromArrayIndex( value )];
                case BacklashTypes.AngularBacklash:
                    return SequenceExtensions.FirstItem( AngularBacklashes );
                case BacklashTypes.Unspecified:
                    return null;
                default:
                    throw Errors.ArgumentOutOfRange( value );
            }
        }

        public override BHM WithRecommendedValues( BHM values )
        {
            BHM result = base.WithRecommendedValues( values );

            // Only the minimum slot is overridden, and only when no backlash type is chosen for it
            // and recommendation is active; otherwise the base values stand.
            if( BacklashInputOptions[RelativeMeasurements.Minimum] == BacklashTypes.Unspecified &&
                BacklashInputOptions.IsRecommendationActive )
                result[RelativeMeasurements.Minimum] = MinimumAllowableCircumferentialBacklash;

            return result;
        }

        /// <summary>
        /// Computes the minimum allowable circumferential backlash. This is required as a check for defect-free working of
        /// the gear set, in design and as an observable at subsequent stages.
        /// </summary>
        private double MinimumAllowableCircumferentialBacklash
        {
            get
            {
                const double allowances = 0.00006d;

                // Example: with |HDUT| = 0.1 and UBO = 0.003 the sum is 0.00006 + 0.00005 +
                // 0.00009 = 0.0002, and the two-thirds factor below turns it into about 0.000133.
                double result = allowances + 0.0005 * Math.Abs( m_gearSet.HDUT ) +
                                0.03 * m_gearSet.UBO;

                return 2.0 / 3.0 * result;
            }
        }

        // After loading, the stored values are rebuilt from the backlash the thicknesses give, as
        // the gears' thickness specifications do (CHM.MJXT).
        internal void MJXT() => UpdateCalculatedBacklash();

        /// <summary>
        /// Reads the current calculated values, rewrites every measurement listed in BHM.ADE, then
        /// assigns the whole set back through the CalculatedValues property.
        /// </summary>
        internal void UpdateCalculatedBacklash()
        {
            BHM values = CalculatedValues;

            foreach( RelativeMeasurements measurement in BHM.ADE )
            {
                BacklashTypes backlashType = BacklashInputOptions[measurement];

                // Unspecified has to be caught here because BacklashFor returns null for it; those
                // measurements are cleared to null.
                if( backlashType != BacklashTypes.Unspecified )
                    values[measurement] = BacklashFor( backlashType ).ValueFor( measurement );
                else
                    values[measurement] = null;
            }

            CalculatedValues = values;
        }

        /// <summary>
        /// Normal backlash of gear Sets.
        /// This is the shortest distance between adjacent surfaces of teeth when cylindrical gears are
        /// in mesh.
        /// </summary>
        [Browsable( false )]
        public Backlash WorkingNormalBacklash
        {
            get { return Backlashes[FromArrayIndex( BacklashTypes.NormalBacklash )]; }
        }

        /// <summary>
        /// Internal alias returning the same object as WorkingNormalBacklash.
        /// </summary>
        internal Backlash WTXT => WorkingNormalBacklash;

        /// <summary>
        /// Circumferential Backlash of gear pair is the width of the tooth space minus the thickness of
        /// the mating gear tooth on the pitch circles.
        /// </summary>
        [Browsable( false )]
        public Backlash CircumferentialBacklash
        {
            get { return Backlashes[FromArrayIndex( BacklashTypes.CircumferentialBacklash )]; }
        }

        /// <summary>
        /// Circumferential Backlash on reference cylinder of gear pair is the width of the tooth space
        /// minus the thickness of the mating gear tooth on the reference circles.
        /// </summary>
        [Browsable( false )]
        public Backlash CircumferentialBacklashReference
        {
            get { return Backlashes[FromArrayIndex( BacklashTypes.CircumferentialBacklashReference )]; }
        }

        /// <summary>
        /// The radial backlash is the distance to be moved by one of the gears towards the other,
        /// on the centre line between them so that both flanks are in contract (zero backlash condition).
        /// </summary>
        [Description( "The radial backlash is the distance to be moved by one of the gears towards the other, " +
                      "on the centre line between them so that both flanks are in contract (zero backlash condition)." )]
        [Browsable( false )]
        public Backlash RadialBacklash
        {
            get { return Backlashes[FromArrayIndex( BacklashTypes.RadialBacklash )]; }
        }

        [Browsable( false )]
        public IReadOnlyList<Backlash> Backlashes
        {
            get
            {
                // The order FT, XT, AT, IT is what FromArrayIndex indexes into, so the named
                // properties above rely on it. The list is built once and kept, even across
                // ResetToAutomatic.
                if( m_allMeasurementsBacklashes == null )
                    m_allMeasurementsBacklashes = new List<Backlash>( 4 )
                    {
                        new Backlash( GEM.FT( this, m_gearSet ) ),
                        new Backlash( GEM.XT( this, m_gearSet ) ),
                        new Backlash( GEM.AT( this, m_gearSet ) ),
                        new Backlash( GEM.IT( this, m_gearSet ) ),
                    };
                return m_allMeasurementsBacklashes;
            }
        }

        [Browsable( false )]
        public IReadOnlyList<QGM> AngularBacklashes
        {
            // Builds a new list on every call, one entry per gear in NTGT order. Each gear is cast
            // to DZU and mapped to the cached pinion or wheel entry.
            get { return m_gearSet.NTGT.Select( gear => AngularBacklashFor( (DZU) gear ) ).ToList(); }
        }

        private QGM AngularBacklashFor( DZU gear )
        {
            // Matches by reference against the gear each cached entry was built for. Reading
            // either property here creates that entry if it is missing. A gear that matches
            // neither throws.
            if( ReferenceEquals( PinionAngularBacklash.IOXT, gear ) )
                return PinionAngularBacklash;

            if( ReferenceEquals( WheelAngularBacklash.IOXT, gear ) )
                return WheelAngularBacklash;

            throw new InvalidOperationException( "Unknown gear in BacklashSpecification.BacklashFor" );
        }

        private void OnBacklashInputOptionsChanged( object sender, EventArgs e )
        {
            // Reading Backlashes and AngularBacklashes here first creates any entry not yet built,
            // so every entry ends up invalidated, not only those that already existed.
            foreach( Backlash backlash in Backlashes )
                backlash.Invalidate();

            foreach( QGM angularBacklash in AngularBacklashes )
                angularBacklash.Invalidate();
        }

        internal override IInputOptions InputOptions
        {
            get { return BacklashInputOptions; }
        }

        protected override void NotifyDriveChanged()
        {
            // Only the pinion's JSFT is notified; the wheel's is not called here.
            m_gearSet.ITGT.JSFT.BCL();
        }

        internal override void InvalidateCalculated()
        {
            // As with NotifyDriveChanged, this forwards to the pinion's JSFT alone.
            m_gearSet.ITGT.JSFT.SKL();
        }

        public override string RecommendationFor( RelativeMeasurements measurement )
        {
            // Uses the same IsRecommendationActive test that WithRecommendedValues uses to decide
            // whether to override this slot, so the label matches the value shown.
            if( measurement == RelativeMeasurements.Minimum )
                return BacklashInputOptions.IsRecommendationActive ? "Recommended" : "Calculated";

            return base.RecommendationFor( measurement );
        }

        /// <summary>
        /// Computes the calculated values and re-solves the charts of all gears in the design.
        /// </summary>
        internal override void ComputeCalculated()
        {
            DZU pinion = m_gearSet.ITGT;

            // The charts of every gear in the pinion's QTGT.NTGT are re-solved only after the base
            // computation has run.
            base.ComputeCalculated();

            foreach( DZU g in pinion.QTGT.NTGT )
            {
                g.HRET.ReSolve();
            }
        }

        private static int FromArrayIndex( BacklashTypes value )
        {
            // Shifts the enum's underlying value down by one: a member with value 3 maps to index
            // 2. Results from 0 to 4 pass through; anything below 0 or above 4 becomes -1.
            int index = (int) value - 1;

            return index >= 0 && index <= 4 ? index : -1;
        }

        public override void ResetToAutomatic()
        {
            base.ResetToAutomatic();

            BacklashInputOptions.ResetToAutomatic();
            // Dropping the angular caches makes the next access rebuild them from m_gearSet. The
            // Backlashes list is left as it is.
            m_pinionAngularBacklash = null;
            m_wheelAngularBacklash = null;
        }

        #endregion
    }
}
