/*
 * Sets up and runs a worm grinding calculation for a cylindrical gear. HIV reads the worm and its
 * data from YAET when the finishing method is worm grinding. GIV then builds the worm's sections
 * and pulls four parallel curve lists from them. QIV walks every rotation step, section and k
 * value, solves for the contact between worm and gear, and projects it through LLET. TTU picks one
 * of two solvers: a one-unknown root search on the profile, or a two-unknown Newton solve on the
 * worm surface. QIV and the curve lists read the sections GIV stores, so GIV has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using System.Linq.Expressions;
using CALLEMEX.MathUtility.FunctionInterpolation;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// Abstract worm grinding calculation that holds the worm, its sections and its curve lists,
    /// and fills the YFD hooks HIV, GIV and QIV with them.
    /// </summary>
    [System.ComponentModel.DescriptionAttribute( "Worm Grinding Process Calculation" )]
    public abstract class KAD : YFD
    {
        /// <summary>
        /// Built in GIV and null until then; each curve list below has one entry per section, in
        /// the same order.
        /// </summary>
        private List<PCD> sections;
        /// <summary>
        /// Kept so GIV can hand the input to the YCD section builder.
        /// </summary>
        private readonly JID calculationInput;
        private JBD worm;
        /// <summary>
        /// These start empty and are replaced in GIV.
        /// </summary>
        private List<GSM> primaryCurves = new List<GSM>();
        private List<GSM> secondaryCurves = new List<GSM>();
        private List<GSM> primaryEdgeCurves = new List<GSM>();
        private List<GSM> secondaryEdgeCurves = new List<GSM>();
        /// <summary>
        /// Set in HIV: YDU is half of an LOV value, and BDU is the worm data's HMQT; both stay 0
        /// when the method is not worm grinding.
        /// </summary>
        protected double YDU;
        protected double BDU;

        protected KAD( JID input ) : base( input )
        {
            this.calculationInput = input;
        }

        /// <summary>
        /// Shown by updateStatus when the finishing method is anything other than worm grinding.
        /// </summary>
        private static readonly TranslatableString0Parameters NotWormGrindingMessage = "Finishing method is not Worm Grinding.";

        protected override void HIV()
        {
            // Returning here leaves the worm null and YDU and BDU at 0.
            if ( YAET.LYHT != CylindricalMftFinishingMethods.WormGrinding )
            {
                return;
            }

            TZET( YAET.ZJET );
            this.worm = YAET.XJET;
            RSD wormData = YAET.ZJET.DKQT;
            this.BDU = wormData.HMQT;
            // With LOV = 80, YDU = 40. The cast needs RIV to be a JYM, or it throws
            // InvalidCastException.
            this.YDU = YAET.DJET.UOO ? ( (JYM) RIV ).LOV / 2.0 : wormData.LOV / 2.0;
        }

        public override KGM RIV
        {
            get
            {
                // With no worm data there is no tool to report.
                if ( YAET.ZJET == null )
                {
                    return null;
                }


                return YAET.BNL;
            }
        }

        public JBD XZET
        {
            get
            {
                return this.worm;
            }
        }

        protected override void GIV()
        {
            // Sections must be stored first, since CollectCurves and IZET read them through MIV.
            YCD builder = new YCD( this.XZET, this.calculationInput );
            this.sections = builder.JT( GSD );
            this.primaryCurves = this.CollectCurves( true );
            this.secondaryCurves = this.CollectCurves( false );
            this.primaryEdgeCurves = this.IZET( true );
            this.secondaryEdgeCurves = this.IZET( false );
        }

        /// <summary>
        /// Returns each section's FT when primary is true and its XT otherwise, in section order.
        /// </summary>
        private List<GSM> CollectCurves( bool primary )
        {
            List<GSM> result = new List<GSM>();

            foreach ( PCD section in MIV )
            {
                GSM curve = primary ? section.FT : section.XT;

                result.Add( curve );
            }

            return result;
        }

        /// <summary>
        /// Returns each section's KT when primary is true and its CT otherwise, in section order.
        /// </summary>
        protected List<GSM> IZET( bool primary )
        {
            List<GSM> result = new List<GSM>();

            foreach ( PCD section in MIV )
            {
                GSM curve = primary ? section.KT : section.CT;

                result.Add( curve );
            }

            return result;
        }

        /// <summary>
        /// TTU picks the two-unknown surface solve; otherwise the profile root search runs.
        /// </summary>
        protected override List<UZP> QIV( int index, double offset, int lastStep, int firstStep, List<GSM> curves, double start, out List<QZP> contacts, bool useParameter = false )
        {
            if ( this.TTU )
            {
                return this.CalculateWithSurfaceSolve( index, offset, lastStep, firstStep, curves, start, out contacts, useParameter );
            }

            return this.PZET( index, offset, lastStep, firstStep, curves, start, out contacts, useParameter );
        }

        /// <summary>
        /// Steps run from firstStep to lastStep inclusive. curves is indexed in parallel with MIV,
        /// so it needs at least MIV.Count entries. Every contact whose angle lies strictly inside
        /// KSD goes into contacts, and the returned list holds the projected points.
        /// </summary>
        protected List<UZP> PZET( int index, double offset, int lastStep, int firstStep, List<GSM> curves, double start, out List<QZP> contacts, bool useParameter = false )
        {
            double tolerance = 1e-08;
            double stepTolerance = 1e-08;
            List<UZP> result = new List<UZP>();
            contacts = new List<QZP>();
            DoubleRange searchRange = new DoubleRange( 0, Math.PI * 2 );

            for ( int step = firstStep; step <= lastStep; step++ )
            {
                // With USD = 30 and step = 3, rotation is 2π·3/30 ≈ 0.628 rad; the angle window is
                // ±π/4 around −RSD·step.
                double rotation = Math.PI * 2 * step / USD;
                double shift = -this.RSD * step;

                DoubleRange angleRange = new DoubleRange( -Math.PI / 4 + shift, Math.PI / 4 + shift );

                for ( int j = 0; j < MIV.Count; j++ )
                {
                    GSM curve = curves[ j ];
                    KGE section = MIV[ j ].IT;

                    // k takes 2·ESD values centred on FSD·index; with ESD = 2, FSD = 3 and index =
                    // 1, k runs 1 to 4.
                    for ( int k = -ESD + this.FSD * index; k < ESD + this.FSD * index; k++ )
                    {
                        UNM unm = new UNM( curve, section );

                        // The closures capture both values, and every PLET call overwrites them,
                        // so they always hold the result of the latest findProfileRoot call.
                        QZP contact = default( QZP );
                        double parameter = 0;

                        Func<GSM, double, double> findProfileRoot = delegate ( GSM profilePoint, double profilePosition )
                        {
                            Func<double, object[], double> profileFunction = delegate ( double x, object[] values )
                            {
                                return this.PLET( start, angleRange, offset, profilePoint, out parameter, profilePosition, x, out contact );
                            };

                            // Newton search over the curve's whole TRange for the zero of PLET at
                            // this profile point and position.
                            IRN interpolation = new IRN( new CRN( profileFunction.Invoke ), curve.TRange, 1e-09, 1e-09, Array.Empty<object>() );
                            interpolation.FM = InterpolationMethods.Newton;

                            // The worm's edge, as the hob's (MPD), has no contact at this radius where it lies on one
                            // side of it at both ends.
                            return BracketsRoot( profileFunction, curve.TRange, 1e-09 ) ? ( (FRN) interpolation ).FU() : double.NaN;
                        };

                        Func<double, object[], double> objective = delegate ( double s, object[] args )
                        {
                            GSM point = unm.MT( new double[] { s } ).ElementAt( 0 );
                            // The position falls by FSD per unit of s, and k adds CLET/USD on top
                            // of the step's rotation.
                            double position = -s * this.FSD + k * this.CLET / this.USD + rotation;

                            double root = findProfileRoot( point, position );

                            if ( !double.IsNaN( root ) )
                            {
                                // This equals QSD·(2·parameter − ZSD − offset); with QSD = 0.1,
                                // parameter = 3, ZSD = 1 and offset = 2 it gives 0.2 + 0.1 = 0.3.
                                double correction = QSD * ( parameter - ZSD ) + QSD * ( parameter - offset );
                                QZP shifted = JZP.JT( ref contact, -CLET * index + correction );
                                double angle = JZP.UG( ref shifted );

                                if ( KSD.ContainsStrictly( angle ) )
                                {
                                    if ( JZP.YT( ref contact ) < HTU )
                                    {
                                        // Folds the angle to its distance from π/2: 2.0 becomes
                                        // 0.429 and 1.0 becomes 0.571.
                                        if ( angle > Math.PI / 2 )
                                        {
                                            angle -= Math.PI / 2;
                                        }

                                        else
                                        {
                                            angle = Math.PI / 2 - angle;
                                        }

                                        return angle;
                                    }

                                    UZP projected;
                                    return LLET( ref shifted, RIV, out projected );
                                }
                            }

                            // With no root, or an angle outside KSD, start is returned.
                            return start;
                        };

                        // The least stock over the worm turn, searched as one range (YRN.UE, its number of parts,
                        // 1). This runs once per step, section and k.
                        YRN rootSolver = new YRN( new CRN( objective.Invoke ), searchRange, tolerance, stepTolerance, Array.Empty<object>() ) { UE = 1, CM = false };
                        double solution = ( (FRN) rootSolver ).FU();

                        if ( !double.IsNaN( solution ) )
                        {
                            // Reset, and then set again by the PLET calls below, so the result
                            // uses the parameter found at the solution.
                            parameter = 0;
                            GSM solvedPoint = unm.MT( new double[] { solution } ).ElementAt( 0 );
                            double solvedPosition = -solution * this.FSD + k * this.CLET / this.USD + rotation;

                            // Solves again at the solution, because the last objective call may
                            // have been at another s and left contact and parameter from there.
                            double profileRoot = findProfileRoot( solvedPoint, solvedPosition );

                            if ( !double.IsNaN( profileRoot ) )
                            {
                                double finalCorrection = QSD * ( parameter - ZSD ) + QSD * ( parameter - offset );
                                QZP shiftedContact = JZP.JT( ref contact, -CLET * index + finalCorrection );
                                double contactAngle = JZP.UG( ref shiftedContact );

                                if ( KSD.ContainsStrictly( contactAngle ) )
                                {
                                    // The contact is kept even when its projection below turns out
                                    // NaN, so contacts can hold more entries than result.
                                    contacts.Add( shiftedContact );

                                    if ( JZP.YT( ref shiftedContact ) < HTU )
                                    {
                                        // Below HTU the contact's own two coordinates are kept and
                                        // LLET is not used.
                                        result.Add( new UZP( shiftedContact.QOA, shiftedContact.ROA ) );
                                    }

                                    else
                                    {
                                        UZP projectedContact;
                                        LLET( ref shiftedContact, RIV, out projectedContact );

                                        if ( !double.IsNaN( projectedContact.QOA ) )
                                        {
                                            // useParameter swaps the first coordinate for the
                                            // profile parameter and keeps ROA from the projection.
                                            if ( useParameter )
                                            {
                                                result.Add( new UZP( parameter, projectedContact.ROA ) );
                                            }

                                            else
                                            {
                                                result.Add( projectedContact );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same step, section and k loops as PZET, but each profile point is found by a
        /// bounded two-unknown Newton solve. Each k gets up to 8 root-search parts instead of 1,
        /// and every contact is projected through LLET.
        /// </summary>
        private List<UZP> CalculateWithSurfaceSolve( int index, double offset, int lastStep, int firstStep, List<GSM> curves, double start, out List<QZP> contacts, bool useParameter = false )
        {
            double tolerance = 1e-07;
            double stepTolerance = 1e-08;
            double surfaceTolerance = 1e-08;
            double solverPrecision = 1e-07;
            List<UZP> result = new List<UZP>();
            contacts = new List<QZP>();

            DoubleRange searchRange = new DoubleRange( 0, Math.PI * 2 );
            int maxIterations = 8;

            for ( int step = firstStep; step <= lastStep; step++ )
            {
                double rotation = Math.PI * 2 * step / USD;
                double shift = -this.RSD * step;

                DoubleRange angleRange = new DoubleRange( -Math.PI / 4 + shift, Math.PI / 4 + shift );

                for ( int j = 0; j < MIV.Count; j++ )
                {
                    GSM curve = curves[ j ];
                    KGE section = MIV[ j ].IT;

                    for ( int k = -ESD + this.FSD * index; k < ESD + this.FSD * index; k++ )
                    {
                        UNM unm = new UNM( curve, section );
                        // Pulls 1e-06 in from each end of the curve range, so the solver's bounds
                        // stay inside it.
                        DoubleRange curveRange = new DoubleRange( curve.TRange.Min + 1e-06, curve.TRange.Max - 1e-06 );
                        // Derived once from start and used to seed each surface solve.
                        double rangeValue = MWET.HIXT( start );

                        QZP contact = default( QZP );
                        double parameter = 0;

                        Func<GSM, double, KRN> solveSurface = delegate ( GSM profilePoint, double profilePosition )
                        {
                            // The seed is the curve parameter at rangeValue; NaN falls back to the
                            // middle of the trimmed range.
                            double guess = profilePoint.BD( rangeValue );

                            if ( double.IsNaN( guess ) )
                            {
                                guess = curveRange.Middle;
                            }

                            // A single vector is filled and returned on every evaluation of the
                            // equations.
                            VectorND residual = new VectorND( 2 );

                            DRN equations = delegate ( VectorND v )
                            {
                                QZP surfacePoint = profilePoint.FD( v[ 0 ] );
                                // v[0] is the curve parameter, and v[1] is an angle added to the
                                // profile position; OLET also writes parameter and contact.
                                UZP deviation = this.OLET( start, offset, ref surfacePoint, ref parameter, profilePosition + v[ 1 ], out contact );

                                residual[ 0 ] = deviation.QOA;
                                residual[ 1 ] = deviation.ROA;

                                return residual;
                            };

                            KRN surfaceSolver = new KRN( equations, solverPrecision, false );

                            // Bounds the curve parameter to the trimmed range and the angle to the
                            // step's ±π/4 window.
                            surfaceSolver.NG = new DoubleRange[] { curveRange, angleRange };
                            surfaceSolver.OG = true;

                            // Starts from the seeded curve parameter and the middle of the angle
                            // window.
                            surfaceSolver.ST( new VectorND( new double[] { guess, angleRange.Middle } ), surfaceTolerance, surfaceTolerance, 0, 100, null, false, false );

                            return surfaceSolver;
                        };

                        Func<double, object[], double> objective = delegate ( double s, object[] args )
                        {
                            GSM point = unm.MT( new double[] { s } ).ElementAt( 0 );
                            double position = -s * this.FSD + k * this.CLET / this.USD + rotation;

                            KRN pointSolver = solveSurface( point, position );

                            // Only a successful solve counts; any other status makes the objective
                            // return start.
                            if ( pointSolver.YG == NewtonRaphsonStatus.Success )
                            {
                                double correction = QSD * ( parameter - ZSD ) + QSD * ( parameter - offset );
                                QZP shifted = JZP.JT( ref contact, -CLET * index + correction );

                                UZP projected;
                                return LLET( ref shifted, RIV, out projected );
                            }

                            return start;
                        };

                        // UE is 8 here, against 1 in PZET.
                        YRN rootSolver = new YRN( new CRN( objective.Invoke ), searchRange, tolerance, stepTolerance, Array.Empty<object>() ) { UE = maxIterations, CM = false };

                        double solution = ( (FRN) rootSolver ).FU();

                        if ( !double.IsNaN( solution ) )
                        {
                            GSM solvedPoint = unm.MT( new double[] { solution } ).ElementAt( 0 );
                            double solvedPosition = -solution * this.FSD + k * this.CLET / this.USD + rotation;

                            // Solves again at the solution, so contact and parameter belong to it
                            // rather than to the last objective call.
                            KRN finalSolver = solveSurface( solvedPoint, solvedPosition );

                            if ( finalSolver.YG == NewtonRaphsonStatus.Success )
                            {
                                double finalCorrection = QSD * ( parameter - ZSD ) + QSD * ( parameter - offset );
                                QZP shiftedContact = JZP.JT( ref contact, -CLET * index + finalCorrection );

                                // The angle goes through XBP.FU before the strict KSD check, a
                                // step PZET does not take.
                                double contactAngle = JZP.UG( ref shiftedContact ); contactAngle = XBP.FU( contactAngle );

                                if ( KSD.ContainsStrictly( contactAngle ) )
                                {
                                    contacts.Add( shiftedContact );

                                    UZP projectedContact;
                                    // Every kept contact is projected, with no HTU branch; a NaN
                                    // QOA drops the point from result but not from contacts.
                                    LLET( ref shiftedContact, RIV, out projectedContact );

                                    if ( !double.IsNaN( projectedContact.QOA ) )
                                    {
                                        if ( useParameter )
                                        {
                                            result.Add( new UZP( parameter, projectedContact.ROA ) );
                                        }

                                        else
                                        {
                                            result.Add( projectedContact );
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Null until GIV runs.
        /// </summary>
        protected override List<PCD> MIV
        {
            get
            {
                return this.sections;
            }
        }

        protected override List<GSM> DIV
        {
            get
            {
                return this.primaryCurves;
            }
        }

        protected override List<GSM> UIV
        {
            get
            {
                return this.secondaryCurves;
            }
        }

        public override List<GSM> JIV
        {
            get
            {
                return this.primaryEdgeCurves;
            }
        }

        public override List<GSM> EIV
        {
            get
            {
                return this.secondaryEdgeCurves;
            }
        }

        /// <summary>
        /// Exposes the worm stored in HIV, or null before HIV sets it.
        /// </summary>
        protected override NWD TIV
        {
            get
            {
                return this.XZET;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Passes on the base properties unchanged.
                foreach ( Expression<GXL> p in base.invalidReportableProperties )
                {
                    yield return p;
                }


            }
        }

        protected override void updateStatus( HAL status )
        {
            base.updateStatus( status );

            // Adds the message on top of the base status whenever the method is not worm grinding.
            if ( this.YAET.LYHT != CylindricalMftFinishingMethods.WormGrinding )
            {
                status.ET( NotWormGrindingMessage );
            }
        }

        public override string Name
        {
            get
            {
                // Same text as the class's DescriptionAttribute.
                return "Worm Grinding Process Calculation";
            }
        }
    }
}
