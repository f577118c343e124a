/*
 * Models a shaver meshing with a gear on crossed axes. It solves one operating angle for each
 * member and derives centre distance, shaft angle, pressure angles and active-profile diameters
 * from those angles. The angles are cached in DME (gear) and UME (shaver) as NaN until EIXT or
 * JIXT calls DAXT. DAXT either evaluates a closed form when the shaft angle is overridden, or runs
 * a damped Newton solve on a helix residual paired with a centre-distance residual (centre
 * distance overridden) or a backlash residual (otherwise). Changing the shaft angle, centre
 * distance or shaver goes through InvalidateAngles to force a fresh solve. HIXT and TIXT carry
 * radii between the members by subtracting a LineOfActionLength from the span DIXT, and RME
 * decides which member's diameter is the input.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using static CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions;


namespace CALLEMEX
{
    [Description( "Crossed Axis Cylindrical Gear Pair" )]
    abstract public class ITM : CallemexNotifiableObject
    {
        /// <summary>
        /// Shaver member; replaced only through QIXT, which also clears the cached ratio and the
        /// solved angles.
        /// </summary>
        private KGM shaver;
        /// <summary>
        /// Gear member; assigned only in constructors and used as the gear side of every residual
        /// and radius conversion.
        /// </summary>
        protected KGM EME;
        /// <summary>
        /// Backing cache for LBZ, where 0 means not yet computed.
        /// </summary>
        private double gearRatio;
        /// <summary>
        /// Assigned only by the constructor taking calculateFromShaver; otherwise it stays 0, and
        /// invalidReportableProperties then lists VAXT.
        /// </summary>
        private readonly double initialGearDiameter;

        /// <summary>
        /// Gear operating angle, taken from solution[1] of DAXT; NaN means unsolved, so the next
        /// EIXT read starts a solve.
        /// </summary>
        protected double DME = double.NaN;
        /// <summary>
        /// Shaver operating angle, taken from solution[0] of DAXT; NaN means unsolved, so the next
        /// JIXT read starts a solve.
        /// </summary>
        protected double UME = double.NaN;

        /// <summary>
        /// Shaft-angle backing for DWET; when it is overridden, DAXT uses the closed form instead
        /// of the solver.
        /// </summary>
        protected Utility.Property.Overridable<double> HSD = new Utility.Property.Overridable<double>();
        /// <summary>
        /// Centre-distance backing for HDUT; when it is overridden, DAXT solves with the
        /// centre-distance residual instead of the backlash residual.
        /// </summary>
        private Utility.Property.Overridable<double> centreDistance = new Utility.Property.Overridable<double>();
        /// <summary>
        /// Start-diameter backing for OQJT; its calculated value is refreshed on every read.
        /// </summary>
        protected Utility.Property.Overridable<double> JME = new Utility.Property.Overridable<double>();
        /// <summary>
        /// Tip-diameter backing for NAXT; its calculated value is refreshed from the gear on every
        /// read.
        /// </summary>
        protected Utility.Property.Overridable<double> QME = new Utility.Property.Overridable<double>();

        /// <summary>
        /// True: the shaver tip radius (shaver.HWO / 2) is the input and the gear start of active
        /// profile follows from it. False: the gear start diameter is the input and the shaver tip
        /// radius follows. True also marks PAXT read-only.
        /// </summary>
        protected bool RME = true;


        protected ITM( KGM gear, KGM shaverGear )
        {
            shaver = shaverGear;
            EME = gear;

        }

        /// <summary>
        /// Diameters arrive as diameters; PAXT, NAXT and the HIXT-based properties halve them
        /// before any radius conversion.
        /// </summary>
        protected ITM( KGM gear, KGM shaverGear, double startDiameter, double tipDiameter ) : this( gear, shaverGear )
        {

            JME = new Utility.Property.Overridable<double>( startDiameter, true, null, null );
            QME = new Utility.Property.Overridable<double>( tipDiameter, true, null, null );

        }

        /// <summary>
        /// startDiameter is also kept in initialGearDiameter, so VAXT can still convert the first
        /// value after OQJT is overridden.
        /// </summary>
        protected ITM( KGM gear, KGM shaverGear, double startDiameter, double tipDiameter, bool calculateFromShaver ) : this( gear, shaverGear, startDiameter, tipDiameter )
        {

            RME = calculateFromShaver;
            initialGearDiameter = startDiameter;
        }

        /// <summary>
        /// Chains to the value constructor first, so the shaft angle or centre distance is set
        /// before the diameters.
        /// </summary>
        protected ITM( KGM gear, KGM shaverGear, double value, bool isShaftAngle, double startDiameter, double tipDiameter ) : this( gear, shaverGear, value, isShaftAngle )
        {

            JME = new Utility.Property.Overridable<double>( startDiameter, true, null, null );
            QME = new Utility.Property.Overridable<double>( tipDiameter, true, null, null );
        }
        /// <summary>
        /// Does not chain to the two-member constructor, so it assigns both members itself.
        /// </summary>
        protected ITM( KGM gear, KGM shaverGear, double value, bool isShaftAngle )
        {
            shaver = shaverGear;
            EME = gear;

            // Assignment goes through the DWET or HDUT setter, which calls InvalidateAngles when
            // the value differs.
            if ( isShaftAngle ) DWET = new Utility.Property.Overridable<double>( value, true, null, null );
            else HDUT = new Utility.Property.Overridable<double>( value, true, null, null );

        }



        /// <summary>
        /// Messages raised by updateStatus through PXL.ET.
        /// </summary>
        private static readonly TranslatableString0Parameters ZeroShaftAngleError =
            "The shaft angle cannot be 0.";

        private static readonly TranslatableString0Parameters ShaverTipTooLargeError =
            "The shaver tip radius is too large.";

        private static readonly TranslatableString0Parameters GearTipTooLargeError =
            "The gear tip radius is too large.";

        /// <summary>
        /// Runs the base checks first, then adds checks on the solved geometry; each property read
        /// here may trigger a DAXT solve.
        /// </summary>
        protected override void updateStatus( HAL status )
        {
            base.updateStatus( status );
            // UIXT and MIXT are compared with tolerance 1e-10; when the helix residual is zero,
            // both Math.Asin arguments match, so the two agree.
            PXL.P<ITM, double>( status, this, ( ITM x ) => x.UIXT ).LT<double>( ( ITM x ) => x.MIXT, 1e-10 );

            // A zero shaft angle makes sin(shaftAngle) zero in the closed form of DAXT and zeroes
            // the helix angles in DWET.
            if ( XBP.ZG( DWET, 0, 1e-8 ) )
                PXL.ET( status, ZeroShaftAngleError );

            // DIXT is the span available between the members; a member radius whose
            // LineOfActionLength exceeds it has no mating point, so the tip is reported as too
            // large.
            if ( DIXT < LineOfActionLength( this.BAXT, this.shaver ) )
                PXL.ET( status, ShaverTipTooLargeError );

            if ( DIXT < LineOfActionLength( this.PAXT / 2, this.EME ) )
                PXL.ET( status, GearTipTooLargeError );

            // The gear is checked at both the start diameter PAXT and the tip diameter NAXT, and
            // both report the same error.
            if ( DIXT < LineOfActionLength( this.NAXT / 2, this.EME ) )
                PXL.ET( status, GearTipTooLargeError );
        }

        /// <summary>
        /// Fills DME and UME and returns a residual measure: 0 for the closed form, otherwise the
        /// residual vector at the solution reduced by XEY.
        /// </summary>
        public double DAXT()
        {
            double tolerance = 1e-12;


            // With a fixed shaft angle, each angle follows directly from the shaft angle and the
            // two CGM.WG values. DWET is read here without recursion because its getter skips
            // recalculation while HSD is overridden.
            if ( this.HSD.Overridden )
            {

                double
                    gearAngle = CGM.WG( this.EME ),
                    shaverAngle = CGM.WG( this.shaver ),
                    shaftAngle = DWET;

                // Math.Acos returns NaN when its argument falls outside [-1, 1], and a zero shaft
                // angle makes the divisor zero; either way DME and UME become non-finite.
                DME = Math.Acos( ( Math.Cos( shaftAngle ) * Math.Sin( gearAngle ) + Math.Sin( shaverAngle ) ) / Math.Cos( gearAngle ) / Math.Sin( shaftAngle ) );
                UME = Math.Acos( ( Math.Cos( shaftAngle ) * Math.Sin( shaverAngle ) + Math.Sin( gearAngle ) ) / Math.Cos( shaverAngle ) / Math.Sin( shaftAngle ) );
                return 0;

            }

            KRN solver;

            // HDUT can only be a residual input when it is overridden, because its calculated
            // value itself depends on the angles being solved.
            if ( centreDistance.Overridden )

                solver = new KRN( CentreDistanceFunction, CentreDistanceJacobianFunction );

            else
                solver = new KRN( BacklashFunction, BacklashJacobianFunction );

            // Both unknowns are bounded to the range from minus Math.PI/2 to plus Math.PI/2.
            solver.NG = new DoubleRange[] { new DoubleRange( -Math.PI / 2, Math.PI / 2 ), new DoubleRange( -Math.PI / 2, Math.PI / 2 ) };
            // Damped: from the start below, a full Newton step on the involutes overshoots to the
            // bounds and stays there.
            solver.OG = true;

            // Unknown 0 is the shaver angle (0°) and unknown 1 is the gear angle (1°), matching
            // the (shaverAngle, gearAngle) argument order of every residual.
            var initialGuess = new VectorND( new double[] { ToRadians( 0 ), ToRadians( 1 ) } );

            var solution = solver.ST( initialGuess, tolerance, tolerance, 0, 1000, null, false, false );
            double residual;
            // The residual is recomputed at the returned point with the same system the solver
            // used, so callers can judge convergence.
            if ( centreDistance.Overridden )
                residual = CentreDistanceResiduals( solution ).XEY();
            else
                residual = BacklashResiduals( solution ).XEY();



            // Index 1 holds the gear angle and index 0 the shaver angle, so the order here must
            // follow the argument order of the residual functions.
            DME = solution[ 1 ];
            UME = solution[ 0 ];
            return residual;
        }





        /// <summary>
        /// Row 0 is the centre-distance condition and row 1 the helix condition, in the same row
        /// order as CentreDistanceJacobian.
        /// </summary>
        private VectorND CentreDistanceResiduals( VectorND angles )
        {
            VectorND residuals = new VectorND( new double[] {
            CentreDistanceResidual( angles[0] , angles[1] ),
            HelixResidual( angles[0] , angles[1] )
            } );

            return residuals;
        }

        /// <summary>
        /// Row 0 is the backlash condition and row 1 the helix condition, in the same row order as
        /// BacklashJacobian.
        /// </summary>
        private VectorND BacklashResiduals( VectorND angles )
        {
            VectorND residuals = new VectorND( new double[] {
            BacklashResidual( angles[ 0 ], angles[ 1 ] ),
            HelixResidual( angles[0] , angles[1] )
            } );

            return residuals;
        }

        /// <summary>
        /// Columns are ∂/∂shaverAngle and ∂/∂gearAngle; each derivative pair is recomputed for each
        /// entry.
        /// </summary>
        private MatrixMxN BacklashJacobian( double[] angles )
        {
            MatrixMxN jacobian = new MatrixMxN( 2, 2 );
            jacobian[ 0, 0 ] = BacklashDerivatives( angles[ 0 ], angles[ 1 ] )[ 0 ];
            jacobian[ 0, 1 ] = BacklashDerivatives( angles[ 0 ], angles[ 1 ] )[ 1 ];
            jacobian[ 1, 0 ] = HelixDerivatives( angles[ 0 ], angles[ 1 ] )[ 0 ];
            jacobian[ 1, 1 ] = HelixDerivatives( angles[ 0 ], angles[ 1 ] )[ 1 ];

            return jacobian;
        }

        private MatrixMxN CentreDistanceJacobian( double[] angles )
        {
            MatrixMxN jacobian = new MatrixMxN( 2, 2 );
            jacobian[ 0, 0 ] = CentreDistanceDerivatives( angles[ 0 ], angles[ 1 ] )[ 0 ];
            jacobian[ 0, 1 ] = CentreDistanceDerivatives( angles[ 0 ], angles[ 1 ] )[ 1 ];
            jacobian[ 1, 0 ] = HelixDerivatives( angles[ 0 ], angles[ 1 ] )[ 0 ];
            jacobian[ 1, 1 ] = HelixDerivatives( angles[ 0 ], angles[ 1 ] )[ 1 ];

            return jacobian;
        }

        /// <summary>
        /// Derivative of −r / cos α with respect to α is −r·sin α / cos² α, which equals −r·tan α /
        /// cos α, applied to each member's CGM.GT radius.
        /// </summary>
        private UZP CentreDistanceDerivatives( double shaverAngle, double gearAngle )
        {
            double
                shaverRadius = CGM.GT( this.shaver ),
                gearRadius = CGM.GT( this.EME );

            UZP derivatives = new UZP( -shaverRadius * Math.Tan( shaverAngle ) / Math.Cos( shaverAngle ), -gearRadius * Math.Tan( gearAngle ) / Math.Cos( gearAngle ) );

            return derivatives;

        }

        /// <summary>
        /// Only the two operating-angle terms of BacklashResidual vary, so each partial is the
        /// tooth-count factor times XBP.OU at that angle; all the other terms are constant.
        /// </summary>
        private UZP BacklashDerivatives( double shaverAngle, double gearAngle )
        {
            double
                shaverTeeth = shaver.RBO,
                gearTeeth = EME.RBO;

            UZP derivatives = new UZP( shaverTeeth * XBP.OU( shaverAngle ), gearTeeth * XBP.OU( gearAngle ) );
            return derivatives;
        }

        /// <summary>
        /// Partials of HelixResidual: cos of the shaver angle, and −cos of the gear angle scaled by
        /// the ratio of the two helix sines.
        /// </summary>
        private UZP HelixDerivatives( double shaverAngle, double gearAngle )
        {
            double
                shaverHelix = CGM.VG( this.shaver ),
                gearHelix = CGM.VG( EME );


            UZP derivatives = new UZP( Math.Cos( shaverAngle ), -Math.Cos( gearAngle ) * Math.Sin( gearHelix ) / Math.Sin( shaverHelix ) );
            return derivatives;

        }

        /// <summary>
        /// Zero when the overridden centre distance equals each member's CGM.GT radius divided by
        /// the cosine of its operating angle, summed over both members.
        /// </summary>
        private double CentreDistanceResidual( double shaverAngle, double gearAngle )
        {
            double
                shaverRadius = CGM.GT( this.shaver ),
                gearRadius = CGM.GT( this.EME );

            double residual = HDUT - shaverRadius / Math.Cos( shaverAngle ) - gearRadius / Math.Cos( gearAngle );

            return residual;
        }

        /// <summary>
        /// Only the first two terms depend on the unknowns. The rest combine each member's tooth
        /// count, profile shift, pressure angle and transverse angle into a constant for the solve.
        /// </summary>
        private double BacklashResidual( double shaverAngle, double gearAngle )
        {
            double
                shaverTeeth = this.shaver.RBO,
                gearTeeth = this.EME.RBO,
                gearPressureAngle = this.EME.JBO,
                shaverPressureAngle = this.shaver.JBO,
                gearProfileShift = CGM.VT( this.EME, this.EME.XNV ),
                shaverProfileShift = CGM.VT( this.shaver, this.shaver.XNV ),
                gearTransverseAngle = CGM.UT( this.EME ),
                shaverTransverseAngle = CGM.UT( this.shaver );


            var residual =
                shaverTeeth * XBP.NU( shaverAngle ) + gearTeeth * XBP.NU( gearAngle )
                - 2 * gearProfileShift * Math.Tan( gearPressureAngle ) - 2 * shaverProfileShift * Math.Tan( shaverPressureAngle ) - shaverTeeth * XBP.NU( shaverTransverseAngle )
                - gearTeeth * XBP.NU( gearTransverseAngle );

            return residual;
        }

        /// <summary>
        /// Zero when sin(shaverAngle)·sin(shaverHelix) equals sin(gearAngle)·sin(gearHelix); a zero
        /// shaverHelix sine makes the quotient non-finite.
        /// </summary>
        private double HelixResidual( double shaverAngle, double gearAngle )

        {
            double
                shaverHelix = CGM.VG( this.shaver ),
                gearHelix = CGM.VG( this.EME );

            var residual = Math.Sin( shaverAngle ) - Math.Sin( gearAngle ) * Math.Sin( gearHelix ) / Math.Sin( shaverHelix );

            return residual;
        }

        /// <summary>
        /// Centre distance; while it is not overridden, it is recomputed on each read as IAXT +
        /// AAXT from the current angles.
        /// </summary>
        [SFL( "Centre Distance", "a", MeasurementType.LengthShort )]
        public Utility.Property.Overridable<double> HDUT
        {
            get
            {
                if ( !centreDistance.Overridden )
                    centreDistance.SetCalculatedValue( this.IAXT + this.AAXT );

                // An override value of 0 is treated as unset and seeded with the calculated value,
                // so an override of exactly 0 cannot be kept.
                if ( centreDistance.OverrideValue == 0 )
                    centreDistance.OverrideValue = centreDistance.CalculatedValue;

                return centreDistance;
            }

            set
            {
                // Replacing the overridable clears the cached angles, so the next read re-solves
                // with the new mode or value.
                if ( centreDistance != value )
                {
                    centreDistance = value;
                    InvalidateAngles();
                }
            }
        }

        /// <summary>
        /// Gear share of the centre distance. With neither centre distance nor shaft angle
        /// overridden, it is the gear CGM.GT radius over cos(EIXT). Otherwise the expression
        /// divides by sin(DUJT), so a zero operating normal pressure angle makes it non-finite.
        /// </summary>
        public double AAXT
        {
            get
            {
                double
                    operatingAngle = this.EIXT,
                    distance;

                if ( !centreDistance.Overridden && !HSD.Overridden )
                    distance = CGM.GT( this.EME ) / Math.Cos( operatingAngle );
                else
                    distance = this.shaver.UBO * Math.Cos( this.shaver.JBO ) / 2 / Math.Sin( this.DUJT ) * ( 2 * Math.Tan( this.EME.JBO ) * CGM.VT( this.EME, this.EME.XNV ) + EME.RBO * ( operatingAngle + XBP.NU( CGM.UT( EME ) ) ) );


                return distance;
            }
        }

        /// <summary>
        /// Shaver share of the centre distance, built like AAXT but from JIXT and the shaver's
        /// values.
        /// </summary>
        public double IAXT
        {
            get
            {
                double
                    operatingAngle = JIXT,
                    distance;

                if ( !centreDistance.Overridden && !HSD.Overridden )
                    distance = CGM.GT( shaver ) / Math.Cos( operatingAngle );
                else
                    distance = shaver.UBO * Math.Cos( shaver.JBO ) / 2 / Math.Sin( this.DUJT ) * ( 2 * Math.Tan( this.shaver.JBO ) * CGM.VT( shaver, this.shaver.XNV ) + shaver.RBO * ( operatingAngle + XBP.NU( CGM.UT( this.shaver ) ) ) );

                return distance;
            }
        }


        /// <summary>
        /// Shaft angle; unless overridden, it is the sum of two helix angles, one per member.
        /// </summary>
        [SFL( "Shaft Angle", "Σ", MeasurementType.Angle )]
        public Utility.Property.Overridable<double> DWET
        {
            get
            {
                if ( !HSD.Overridden )
                {

                    // Each operating radius is CGM.GT over the cosine of that member's operating
                    // angle; its helix is atan(operating radius / (radius·tan of the CGM.OG
                    // angle)).
                    double
                        gearRadius = CGM.GT( this.EME ),
                        shaverRadius = CGM.GT( this.shaver ),
                        gearOperatingRadius = gearRadius / Math.Cos( EIXT ),
                        shaverOperatingRadius = shaverRadius / Math.Cos( JIXT ),
                        shaverBaseAngle = CGM.OG( this.shaver ),
                        gearBaseAngle = CGM.OG( this.EME ),
                        shaverHelix = Math.Atan( shaverOperatingRadius / ( shaverRadius * Math.Tan( shaverBaseAngle ) ) ),
                        gearHelix = Math.Atan( gearOperatingRadius / ( gearRadius * Math.Tan( gearBaseAngle ) ) );

                    HSD.SetCalculatedValue( gearHelix + shaverHelix );
                }

                // Same zero-as-unset seeding as HDUT.
                if ( HSD.OverrideValue == 0 )
                    HSD.OverrideValue = HSD.CalculatedValue;

                return HSD;
            }

            set
            {
                if ( HSD != value )
                {
                    HSD = value;
                    InvalidateAngles();
                }
            }
        }

        /// <summary>
        /// Both angles are reset together because DAXT always produces them as a pair; listeners
        /// are then notified.
        /// </summary>
        private void InvalidateAngles()
        {
            DME = double.NaN;
            UME = double.NaN;

            onPropertyChanged();
        }

        /// <summary>
        /// Gear start diameter: without RME it comes from EME.QWO; with RME it comes from YAXT,
        /// which depends only on the shaver tip, so the two never call each other.
        /// </summary>
        public Utility.Property.Overridable<double> OQJT
        {
            get
            {
                if ( !RME )
                {
                    JME.SetCalculatedValue( this.EME.QWO );
                }
                else
                {
                    JME.SetCalculatedValue( this.YAXT );
                }
                if ( JME.OverrideValue == 0 )
                    JME.OverrideValue = JME.CalculatedValue;

                return JME;
            }
        }
        /// <summary>
        /// An overridden start diameter can only raise the value: an override of 50 against a
        /// calculated 52 gives 52.
        /// </summary>
        public double PAXT
        {
            get
            {
                if ( OQJT.Overridden )
                    return Math.Max( OQJT.OverrideValue, OQJT.CalculatedValue );

                return OQJT;
            }
        }


        /// <summary>
        /// Gear tip diameter, calculated from EME.LOV; an override replaces it in LAXT, SAXT and
        /// the status check.
        /// </summary>
        public Utility.Property.Overridable<double> NAXT
        {
            get
            {
                QME.SetCalculatedValue( this.EME.LOV );

                if ( QME.OverrideValue == 0 )
                    QME.OverrideValue = QME.CalculatedValue;

                return QME;
            }
        }

        /// <summary>
        /// Shaver diameter mating the effective gear start radius PAXT / 2.
        /// </summary>
        public double OAXT
        {
            get
            {
                return 2 * this.HIXT( this.PAXT / 2 );
            }
        }

        /// <summary>
        /// Shaver diameter mating the constructor's start diameter; with initialGearDiameter at 0,
        /// this property is reported as invalid.
        /// </summary>
        public double VAXT
        {
            get
            {
                return 2 * this.HIXT( this.initialGearDiameter / 2 );
            }
        }

        /// <summary>
        /// Shaver diameter mating the gear tip, which may be overridden.
        /// </summary>
        public double LAXT
        {
            get
            {
                return 2 * this.HIXT( this.NAXT / 2 );
            }
        }
        /// <summary>
        /// Returns a radius, not a diameter; BAXT uses it as the shaver tip radius when RME is
        /// false.
        /// </summary>
        public double WAXT
        {
            get
            {
                double
                    radius = this.HIXT( this.OQJT / 2 );

                return radius;
            }
        }


        /// <summary>
        /// The shaver tip radius is mapped onto the gear by TIXT and then doubled.
        /// </summary>
        [SFL( "Gear Start of Active Profile (Diameter)", MeasurementType.LengthShort )]
        public double YAXT
        {
            get
            {
                double
                    diameter = 2 * this.TIXT( this.BAXT );

                return diameter;
            }
        }

        /// <summary>
        /// The shaver tip radius is the input (RME) or derived from the gear start diameter (not
        /// RME).
        /// </summary>
        public double BAXT
        {
            get
            {
                if ( this.RME )
                    return this.shaver.HWO / 2;
                else
                    return this.WAXT;
            }
        }

        /// <summary>
        /// Diameter form of BAXT.
        /// </summary>
        [SFL( "Shaver Tip Diameter", MeasurementType.LengthShort )]
        public double NEJT
        {
            get
            {
                return 2 * this.BAXT;
            }
        }

        /// <summary>
        /// A new CSD wrapping the current shaver is built on every read.
        /// </summary>
        [Utility.Property.ExpandableProperty( "Shaver" )]
        public CSD QUJT
        {
            get
            {
                return new CSD( ( shaver ) );
            }
        }

        public KGM ZAXT
        {
            get
            {
                return EME;
            }
        }



        /// <summary>
        /// Equals LineOfActionLength at the tip radius minus LineOfActionLength at the start
        /// radius, both on the gear, divided by π·UBO·cos(JBO) of the gear.
        /// </summary>
        public double SAXT
        {
            get
            {
                double
                    radiusSquared = KWP.RT( CGM.GT( this.EME ) ),
                    length = ( Math.Sqrt( KWP.RT( this.NAXT / 2 ) - radiusSquared ) - Math.Sqrt( KWP.RT( this.PAXT / 2 ) - radiusSquared ) ) / Math.Cos( CGM.MT( this.EME ) );

                double pitch = Math.PI * this.EME.UBO * Math.Cos( this.EME.JBO );
                var ratio = length / pitch;
                return ratio;
            }
        }



        /// <summary>
        /// Maps a gear radius to the mating shaver radius. The gear's LineOfActionLength is removed
        /// from DIXT, and the rest is combined with the shaver radius by XBP.YT. When nothing
        /// remains, the result is clamped to the shaver's CGM.GT radius.
        /// </summary>
        public double HIXT( double radius )
        {
            var remaining = DIXT - LineOfActionLength( radius, EME );

            if ( remaining > 0 )
                return XBP.YT( remaining * Math.Cos( CGM.MT( shaver ) ), CGM.GT( shaver ) ); else
                return CGM.GT( shaver );
        }

        /// <summary>
        /// Mirror of HIXT: maps a shaver radius to the mating gear radius, clamped to the gear's
        /// CGM.GT radius.
        /// </summary>
        public double TIXT( double radius )
        {
            var remaining = DIXT - LineOfActionLength( radius, shaver );


            if ( remaining > 0 )
                return XBP.YT( remaining * Math.Cos( CGM.MT( EME ) ), CGM.GT( EME ) ); else
                return CGM.GT( EME );


        }

        /// <summary>
        /// Distance from the CGM.GT radius out to the given radius, divided by cos of the member's
        /// CGM.MT angle; every radius conversion and tip check uses it.
        /// </summary>
        private double LineOfActionLength( double radius, EYM gear )
        {
            double
                gearRadius = CGM.GT( gear ),
                angle = CGM.MT( gear );

            var length = Math.Sqrt( KWP.RT( radius ) - KWP.RT( gearRadius ) ) / Math.Cos( angle );

            return length;
        }

        /// <summary>
        /// Available span: centre distance minus each member's CGM.GT radius times cos of its
        /// operating angle, divided by sin(DUJT).
        /// </summary>
        public double DIXT
        {
            get
            {
                double
                    distance = HDUT,
                    shaverAngle = JIXT,
                    gearAngle = EIXT,
                    shaverRadius = CGM.GT( this.shaver ),
                    gearRadius = CGM.GT( this.EME ),
                    pressureAngle = this.DUJT,
                    length = ( distance - Math.Cos( shaverAngle ) * shaverRadius - Math.Cos( gearAngle ) * gearRadius ) / Math.Sin( pressureAngle );

                return length;
            }
        }



        /// <summary>
        /// Exposes the gear-side value UIXT; at a converged solve it also equals the shaver-side
        /// MIXT.
        /// </summary>
        [SFL( "Operating Normal Pressure Angle", MeasurementType.Angle )]
        public double DUJT
        {
            get
            {
                double
                    pressureAngle = this.UIXT;

                return pressureAngle;
            }
        }

        public double UIXT
        {
            get
            {
                return Math.Asin( Math.Sin( EIXT ) * Math.Sin( CGM.VG( this.EME ) ) );
            }
        }

        public double MIXT
        {
            get
            {
                return Math.Asin( Math.Sin( JIXT ) * Math.Sin( CGM.VG( this.shaver ) ) );
            }
        }


        /// <summary>
        /// Reading this can start a full solve; the solve's residual is discarded here.
        /// </summary>
        public double EIXT
        {
            get
            {
                if ( double.IsNaN( DME ) )
                    DAXT();

                return DME;
            }
        }

        public double JIXT
        {
            get
            {
                if ( double.IsNaN( UME ) )
                    DAXT();

                return UME;
            }
        }





        /// <summary>
        /// Ratio of shaver RBO to gear RBO, for example 60 and 40 give 1.5.
        /// </summary>
        public double LBZ
        {
            get
            {
                // A zero value is used as the "not yet computed" marker. The ratio is cached once
                // and is refreshed when the shaver changes through QIXT.
                if ( gearRatio == 0 )
                    gearRatio = this.shaver.RBO / this.EME.RBO;

                return gearRatio;
            }
        }

        public override string Name
        {
            get
            {
                return "Crossed Axis Gear Pair";
            }
        }
        /// <summary>
        /// VAXT is listed as invalid whenever no start diameter was given through the constructor
        /// taking calculateFromShaver.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach ( Expression<GXL> property in base.invalidReportableProperties )
                    yield return property;

                if ( initialGearDiameter == 0 )
                    yield return Expression.Lambda<GXL>( Expression.Convert( Expression.Property( Expression.Constant( this, typeof( ITM ) ), typeof( ITM ).GetMethod( "get_VAXT" ) ), typeof( object ) ) );

            }
        }

        /// <summary>
        /// With RME the start diameter is derived from the shaver, so PAXT is listed as read-only.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach ( Expression<GXL> property in base.readOnlyProperties )
                    yield return property;

                if ( RME )
                    yield return Expression.Lambda<GXL>( Expression.Convert( Expression.Property( Expression.Constant( this, typeof( ITM ) ), typeof( ITM ).GetMethod( "get_PAXT" ) ), typeof( object ) ) );

            }
        }

        /// <summary>
        /// Changing the shaver clears the ratio cache and the angles, because both depend on it.
        /// </summary>
        public KGM QIXT
        {
            get
            {
                return shaver;
            }

            set
            {
                shaver = value;
                gearRatio = 0;
                InvalidateAngles();
            }
        }

        /// <summary>
        /// Uses the gear's raw LOV rather than NAXT, so an overridden tip diameter does not affect
        /// it.
        /// </summary>
        public double RIXT
        {
            get
            {
                return 2 * HIXT( ZAXT.LOV / 2 );
            }
        }

        /// <summary>
        /// Adapters matching the vector-in, vector- or matrix-out signatures that KRN takes; the
        /// Jacobian adapters pass the raw array.
        /// </summary>
        private VectorND CentreDistanceFunction( VectorND angles )
        {
            return CentreDistanceResiduals( angles );
        }

        private MatrixMxN CentreDistanceJacobianFunction( VectorND angles )
        {
            return CentreDistanceJacobian( angles.Data );
        }

        private VectorND BacklashFunction( VectorND angles )
        {
            return BacklashResiduals( angles );
        }

        private MatrixMxN BacklashJacobianFunction( VectorND angles )
        {
            return BacklashJacobian( angles.Data );
        }

    }

}
