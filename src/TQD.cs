/*
 * Builds the kinematic chain of a generating machine as BBP transforms, caching the two fixed ones
 * under string keys, and uses them to map cutter-surface points onto the gear. HG solves each QED
 * point's roll angle into point.BM and writes its gear-side position and normal; CT, JG and QG
 * read point.BM, so HG must run on a point first. JG and QG both write point.ZM, JM, IE, NE and
 * PE, so whichever runs later decides them. RG draws the blade and the machine-setting chain with
 * OpenGL for one roll angle. Machine values are read live from the HQD through pass-through
 * properties.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace CALLEMEX {
    public sealed class TQD  {
        #region Fields 

        private readonly RNU design;
        private readonly HQD machineSettings;
        private readonly HNU cutter;
        /// <summary>
        /// Holds the matrices built by RT and KT under their string keys; values from
        /// machineSettings and design enter a matrix only at the moment it is built.
        /// </summary>
        private readonly HGV cache = new HGV();

        #endregion

        #region Constructors 

        public TQD( RNU design , HQD machineSettings , HNU cutter ) {
            this.design = design;
            this.machineSettings = machineSettings;
            this.cutter = cutter; 
        }

        #endregion 

        #region Public methods

        public void MT() {
            cache.AT();
        }

        /// <summary>
        /// Composes JT with a rotation of rollAngle times the ratio FT; with FT = 0.25 a roll angle
        /// of 0.4 gives a 0.1 rotation.
        /// </summary>
        public BBP ET( double rollAngle ) {
            var fromF1 = JT;
            var rotation = BBP.SMUG( rollAngle*FT );
            return BBP.SOIT( fromF1, rotation );
        }

        /// <summary>
        /// Derived from the cached KT matrix on every read; only KT itself is cached.
        /// </summary>
        public BBP JT {
            get {
                return KT.TYDG();
            }
        }

        /// <summary>
        /// Combines a rotation by rollAngle with the cached RT matrix; RG uses the result to place
        /// the blade.
        /// </summary>
        public BBP QT( double rollAngle ) {
            var toMachine = RT;
            var rotation = BBP.TEUG( rollAngle );
            return BBP.SOIT( rotation, toMachine );
        }

        public BBP RT {
            get {
                const string key = "TransformMatrixFromGeneratingSurfaceCSToMachineCS";
                BBP matrix;
                // Builds the matrix only when cache.FT reports no entry for the key, then stores
                // it so later reads skip this work.
                if( !cache.FT<BBP>( key, out matrix ) ) {
                    var cradleAngle = handSign*XT;
                    var cutterCentre = new EZP( AT*Math.Cos( cradleAngle ), AT*Math.Sin( cradleAngle ), 0 );
                    var cutterCentreDirection = cutterCentre;

                    // Calls ET, which reads KT, so building this matrix also builds and caches KT
                    // if it is missing.
                    var cutterPoint = QZP.SOIT( ET( handSign*cradleAngle ), new QZP( design.MJL, 0, 0 ) );
                    var cutterVector = new EZP( cutterPoint );
                    // Shifts the cutter point along x by half of design.CQL times the sine of root
                    // angle WT before comparing it with the cutter centre.
                    var correctedCutterVector = EZP.FUCT( cutterVector, new EZP( design.CQL/2.0*Math.Sin( WT ), 0, 0 ) );
                    var offsetVector = EZP.HVIT( correctedCutterVector, cutterCentre );
                    var offsetAngle = JZP.AG( offsetVector, cutterCentreDirection );
                    var swivelAngle = -LT + offsetAngle;
                    // tiltSign is -1 when design.VRL equals whether the hand is left, otherwise 1:
                    // VRL true with left hand gives -1, VRL true with right hand gives 1.
                    var tiltSign = design.VRL == ( design.YSRT == CALLEMEX.Gears.Hand.Left ) ? -1 : 1;

                    var swivelRotation = BBP.TEUG( -handSign*swivelAngle );
                    var tiltRotation = BBP.SMUG( -tiltSign*VT );
                    var swivelCorrection = BBP.TEUG( -handSign*LT );
                    var eccentricOffset = new QZP( AT, 0, 0 );
                    var eccentricTranslation = BBP.DEUG( eccentricOffset );
                    var cradleRotation = BBP.TEUG( cradleAngle );

                    // Nesting fixes the order cradle rotation, eccentric translation, swivel
                    // correction, tilt, swivel; reordering changes the transform.
                    matrix = BBP.SOIT( BBP.SOIT( BBP.SOIT( BBP.SOIT( cradleRotation, eccentricTranslation ), swivelCorrection ), tiltRotation ), swivelRotation );

                    cache[key] = matrix;
                }
                return matrix;
            }
        }

        public BBP KT {
            get {
                const string key = "TransformMatrixFromFcCSToF1CS";
                BBP matrix;
                if( !cache.FT<BBP>( key, out matrix ) ) {

                    // Offsets by the blank offset IT signed by hand and by minus the sliding base
                    // PT; the later translation moves minus YT along x.
                    var offset = new QZP( 0, -handSign*IT, -PT );
                    BBP offsetTranslation = BBP.DEUG( offset );
                    var rootAngleRotation = BBP.HEUG( WT );
                    offset = new QZP( -YT, 0, 0 );
                    BBP centreToBackTranslation = BBP.DEUG( offset );
                    // Quarter turn about the axis: Math.PI/2, signed by hand.
                    var halfTurn = BBP.SMUG( -handSign*Math.PI/2.0 );
                    // Combined in the order quarter turn, centre-to-back translation, root angle
                    // rotation, then blank offset and sliding base translation.
                    var result = BBP.SOIT( BBP.SOIT( BBP.SOIT( halfTurn, centreToBackTranslation ), rootAngleRotation ), offsetTranslation );

                    matrix = result;
                    cache[key] = matrix;
                }
                return matrix;
            }
        }

        /// <summary>
        /// Reads point.BM, so it is only meaningful after HG has solved that point; the cradle
        /// rotation uses minus BM times FT, the constant-ratio gear angle HG uses.
        /// </summary>
        public BBP CT( QED point ) {
            var rotation = BBP.TEUG( point.BM );
            var cradleRotation =  BBP.SMUG( -point.BM*FT );
            return BBP.SOIT( BBP.SOIT(cradleRotation, KT), rotation );
        }

        public void RG( TOM drawContext, double rollAngle, double step, bool useDefaultBlade, CALLEMEX.Gears.GearDesigns.Conical.ActiveConicalFlank flank, bool showGuides, bool showPlane, int quality ) {
            COM blade;
            // useDefaultBlade ignores flank; otherwise ELQT receives true only for the coast
            // flank.
            if( useDefaultBlade ) {
                blade = cutter.VFV;
            }
            else {
                blade = cutter.ELQT( flank == CALLEMEX.Gears.GearDesigns.Conical.ActiveConicalFlank.Coast );
            }
            using( new QVM.GVM() ) {
                QVM.HG( QT( rollAngle ) );
                blade.JAL( drawContext );
            }

            // Both flags must be set for the cutter axis markers, and the plane below also needs
            // both.
            if( showGuides & showPlane ) {
                var cutterAxisOrigin = QZP.SOIT( ET( rollAngle ), QZP.KOA );
                QVM.KG( cutterAxisOrigin, 0.004 );
                var cutterPoint = QZP.SOIT( ET( rollAngle ), new QZP( design.PRL, 0, 0 ) );
                QVM.OG( System.Drawing.Color.Red, true );
                QVM.KG( cutterPoint, 0.004 );
            }

            QVM.KG( QZP.KOA, 0.002 );
            var origin = QZP.KOA;
            // Each point adds one machine setting to the previous: blank offset along y, sliding
            // base along z, then centre-to-back along the root-angle direction (cos ZT, 0, sin
            // ZT).
            var blankOffsetPoint = QZP.FUCT( origin, new EZP( 0, handSign*IT, 0 ) );
            var slidingBasePoint = QZP.FUCT( blankOffsetPoint, new EZP( 0, 0, PT ) );
            var centreToBackPoint = QZP.FUCT( slidingBasePoint, new EZP( YT*cosRootAngle, 0, YT*sinRootAngle ) );
            // The axis line extends the centre-to-back point by design.EJL plus design.DJL along
            // the same direction.
            var axisLength = design.EJL + design.DJL;
            var axisEndPoint = QZP.FUCT( centreToBackPoint, new EZP( axisLength*cosRootAngle, 0, axisLength*sinRootAngle ) );
            // Unlike RT, which uses only the setting, the drawn cutter centre also moves with
            // rollAngle.
            var cradleAngle = handSign*XT + rollAngle;
            var cutterCentre = QZP.FUCT( origin, new EZP( AT*Math.Cos( cradleAngle ), AT*Math.Sin( cradleAngle ), 0 ) );

            GL.LineWidth( 0.01f );
            GL.Disable( EnableCap.CullFace );
            // Lighting is off for the flat-coloured lines and is enabled again right after them.
            GL.Disable( EnableCap.Lighting );
            QVM.OG( System.Drawing.Color.SandyBrown, true );
            // Lines primitives take vertex pairs, so each shared point is emitted twice to join
            // the segments into one chain.
            using( new QVM.HVM( PrimitiveType.Lines ) ) {
                QVM.DG( origin );
                QVM.DG( blankOffsetPoint );
                QVM.DG( blankOffsetPoint );
                QVM.DG( slidingBasePoint );
                QVM.DG( slidingBasePoint );
                QVM.DG( centreToBackPoint );
                QVM.DG( centreToBackPoint );
                QVM.DG( axisEndPoint );
            }
            QVM.OG( System.Drawing.Color.Black, true );
            using( new QVM.HVM( PrimitiveType.Lines ) ) {
                QVM.DG( origin );
                QVM.DG( cutterCentre );
            }
            GL.Enable( EnableCap.Lighting );

            var planeSize = cutter.OECT( 0, true ) + AT;
            var planeHeight = -0.05;
            if( showGuides ) {
                if( showPlane ) {
                    var planeColour = System.Drawing.Color.FromArgb( 75, System.Drawing.Color.Gray );
                    QVM.OG( planeColour, true );
                    // The quad lies in the plane y = -planeSize and spans z from -0.05 to -0.05
                    // plus planeSize; for planeSize 0.1 that is -0.05 to 0.05.
                    using( new QVM.HVM( PrimitiveType.Quads ) ) {
                        GL.Vertex3( planeSize, -planeSize, planeHeight );
                        GL.Vertex3( planeSize, -planeSize, planeHeight + planeSize );
                        GL.Vertex3( -planeSize, -planeSize, planeHeight + planeSize );
                        GL.Vertex3( -planeSize, -planeSize, planeHeight );
                    }
                }
            }
            QVM.NG();
        }

        #endregion

        #region Private properties
        /// <summary>
        /// Negation of design.YNJT; most hand-dependent signs here use it, while tiltSign reads
        /// design.YSRT instead.
        /// </summary>
        private int handSign {
            get {
                return -design.YNJT;
            }
        }

        /// <summary>
        /// These pass-through properties read machineSettings on each call, so results follow
        /// setting changes except inside cached matrices.
        /// </summary>
        public double FT {
            get {
                return machineSettings.UG;
            }
        }

        public double XT {
            get {
                return machineSettings.EG;
            }
        }

        public double AT {
            get {
                return machineSettings.PT;
            }
        }

        public double IT {
            get {
                return machineSettings.JG;
            }
        }

        public double PT {
            get {
                return machineSettings.HG;
            }
        }

        public double NT {
            get {
                return machineSettings.QG;
            }
        }

        public double OT {
            get {
                return machineSettings.RG;
            }
        }

        public double VT {
            get {
                return machineSettings.YT;
            }
        }

        public double LT {
            get {
                return machineSettings.BT;
            }
        }

        public double WT {
            get {
                return machineSettings.ZT;
            }
        }

        public double YT {
            get {
                return machineSettings.ST;
            }
        }

        private double cosRootAngle {
            get {
                return System.Math.Cos( machineSettings.ZT );
            }
        }

        private double sinRootAngle {
            get {
                return System.Math.Sin( machineSettings.ZT );
            }
        }

        public bool ST {
            get {
                return machineSettings.LT;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Treats point.JE as a position and point.EE as a normal, maps both through RT into
        /// machine coordinates, solves the roll angle into point.BM and hands the gear position and
        /// normal to point.AM.
        /// </summary>
        public void HG ( QED point ) {
            var position = point.JE;
            var normal = point.EE;
            var positionInMachine = QZP.SOIT( RT, position );
            var normalInMachine = EZP.SOIT( RT, normal );
            var positionVector = QZP.HVIT( positionInMachine, QZP.KOA );
            var moment = EZP.SOIT( positionVector, normalInMachine );
            double gearAngleOffset;
            // With no modified roll (NT and OT both zero) the ratio is constant, so the equation
            // a*sin+b*cos=c is solved directly; otherwise a numeric solve over [-Math.PI, Math.PI]
            // is used.
            if( !TG ) {
                var slidingBase = PT;
                var sineCoefficient = moment.ROA*cosRootAngle + handSign*IT*normalInMachine.ROA*sinRootAngle - slidingBase*normalInMachine.QOA*cosRootAngle;
                var cosineCoefficient = -moment.QOA*cosRootAngle - handSign*IT*normalInMachine.QOA*sinRootAngle - slidingBase*normalInMachine.ROA*cosRootAngle;
                // Uses 1/FT, which is what EG returns for any roll angle when NT and OT are zero,
                // so this branch and DG agree.
                var constantTerm = -handSign*IT*normalInMachine.IOA*cosRootAngle - ( 1/FT - sinRootAngle )*moment.IOA;
                point.BM = RRG.UT( sineCoefficient, cosineCoefficient, constantTerm, false );
                gearAngleOffset = -point.BM*FT;
            }
            else {
                // The argument array order, normal then moment, must match the casts in DG.
                var solver = new IRN( new CRN( DG ), new CALLEMEX.MathUtility.DoubleRange( -Math.PI, Math.PI ), 1e-6, 1e-6, new object[] { normalInMachine, moment } );
                point.BM = solver.FU();
                // UG reduces to FT times the roll angle when NT and OT are zero, matching the
                // closed-form branch.
                gearAngleOffset = -UG( point.BM );
            }
            // A NaN roll angle triggers point.VE(), but the transform steps below still run.
            if( Double.IsNaN( point.BM ) ) {
                point.VE();
            }
            // Rotates by BM in machine coordinates, maps through KT, then applies the gear angle
            // offset; the normal follows the same chain.
            var rotatedPosition = JZP.JT( positionInMachine, point.BM );
            var positionInF1 = QZP.SOIT( KT, rotatedPosition );
            var gearPosition = JZP.CT( positionInF1, gearAngleOffset );
            var rotatedNormal = JZP.JT( normalInMachine, point.BM );
            var normalInF1 = EZP.SOIT( KT, rotatedNormal );
            var gearNormal = normalInF1.WJUG( gearAngleOffset );

            point.AM( gearPosition, gearNormal );
        }

        /// <summary>
        /// True whenever either modified roll coefficient is non-zero; it selects the numeric solve
        /// in HG.
        /// </summary>
        public bool TG {
            get {
                return NT != 0  || OT != 0;
            }
        }

        /// <summary>
        /// Residual for the numeric solver: the same sine, cosine and constant terms as HG's closed
        /// form, but with EG(rollAngle) in place of 1/FT, so its root is the roll angle.
        /// </summary>
        public double DG( double rollAngle, object[] arguments ) {
            var normal = (EZP)arguments[0];
            var moment = (EZP)arguments[1];
            var rollRate = EG( rollAngle );
            var slidingBase = PT;
            var sineCoefficient = moment.ROA*cosRootAngle + handSign*IT*normal.ROA*sinRootAngle - slidingBase*normal.QOA*cosRootAngle;
            var cosineCoefficient = -moment.QOA*cosRootAngle - handSign*IT*normal.QOA*sinRootAngle - slidingBase*normal.ROA*cosRootAngle;
            var constantTerm = -handSign*IT*normal.IOA*cosRootAngle - ( rollRate - sinRootAngle )*moment.IOA;
            var result = cosineCoefficient*System.Math.Cos( rollAngle ) + sineCoefficient*System.Math.Sin( rollAngle ) - constantTerm;
            return result;
        }

        /// <summary>
        /// Gear rotation for a roll angle; with NT = OT = 0 and FT = 0.5, a roll of 0.2 gives 0.1.
        /// </summary>
        public double UG( double rollAngle ) {
            return FT*( rollAngle + handSign*NT*KWP.RT(rollAngle) - OT*KWP.KT(rollAngle) );
        }

        /// <summary>
        /// Roll rate at a roll angle; at 0 it is 1/FT whatever NT and OT are, e.g. 2 for FT = 0.5.
        /// FT = 0 or a zero bracket gives an infinite double rather than an exception.
        /// </summary>
        public double EG( double rollAngle ) {
            return 1/FT*( 1/( 1 + handSign*2*NT*rollAngle - 3*OT*rollAngle*rollAngle ) );
        }

        /// <summary>
        /// Requires point.BM from HG; moves point.KE, JE and EE through RT and a rotation by BM,
        /// then writes the curvature results back onto the point.
        /// </summary>
        public void JG( QED point ) {
            var gearRotation = BBP.TEUG( point.BM );
            var drawerCoordinatesInMachCS = EZP.SOIT( BBP.SOIT( CT( point ), RT ), point.KE );
            var drawerCoordinatesRelativeToGearCoordinateSystem = EZP.SOIT( BBP.SOIT( gearRotation, RT ), point.KE );
            var drawerVelocityRelativeToGearCoordinateSystem = QZP.SOIT( BBP.SOIT( gearRotation, RT ), point.JE );
            var reverseSurfaceNormalRelativeToGearCoordinateSystem = EZP.SOIT( BBP.SOIT( gearRotation, RT ), point.EE );
            var zAxis = EZP.YVOT;
            var step1 = JZP.RT( zAxis, -WT );
            var step2 = new EZP( 0, 0, 1/FT );
            var step1Times2= EZP.HVIT( step2, step1 );
            var step3 = new EZP( 0, -handSign*IT, -PT );
            var relativeVelocity = EZP.HVIT( EZP.SOIT( step1Times2, QZP.HVIT( drawerVelocityRelativeToGearCoordinateSystem, QZP.KOA ) ),
                EZP.SOIT( step1, step3 ) );
            var rollingCoefficient = point.XE;
            // rollingTerm scales by point.XE, the same coefficient that offsets IE below.
            var rollingTerm = rollingCoefficient*JZP.NT( relativeVelocity, drawerCoordinatesRelativeToGearCoordinateSystem );
            var curvatureVector = EZP.FUCT( EZP.SOIT( EZP.SOIT( handSign, step1Times2 ), reverseSurfaceNormalRelativeToGearCoordinateSystem ), EZP.SOIT( rollingTerm, drawerCoordinatesRelativeToGearCoordinateSystem ) );
            var gearVelocity = EZP.SOIT( step2, QZP.HVIT( drawerVelocityRelativeToGearCoordinateSystem, QZP.KOA ) );
            var normalDerivative = EZP.HVIT( EZP.SOIT( step1Times2, gearVelocity ), EZP.SOIT( step2, relativeVelocity ) );
            var denominator = handSign*JZP.NT( reverseSurfaceNormalRelativeToGearCoordinateSystem, normalDerivative ) + JZP.NT( relativeVelocity, curvatureVector );
            // Stored before use; when it is zero the curvature becomes an infinite or NaN double
            // instead of throwing.
            point.ZM = denominator;
            var curvature = JZP.ST( curvatureVector )/denominator;
            var numerator = JZP.NT( curvatureVector, drawerCoordinatesRelativeToGearCoordinateSystem );
            // Math.Atan keeps theta within (-π/2, π/2).
            var theta = System.Math.Atan( numerator/JZP.NT( EZP.SOIT( curvatureVector, reverseSurfaceNormalRelativeToGearCoordinateSystem ), drawerCoordinatesRelativeToGearCoordinateSystem ) );
            point.JM = drawerCoordinatesInMachCS;
            // With theta = 0 this gives IE = handSign times XE, NE = minus handSign times
            // curvature, and PE = 0.
            point.IE = handSign*( rollingCoefficient - curvature*System.Math.Sin( theta )*System.Math.Sin( theta ) );
            point.NE = handSign*( -curvature*System.Math.Cos( theta )*System.Math.Cos( theta ) );
            point.PE = -curvature*System.Math.Cos( theta )*System.Math.Sin( theta );
        }

        /// <summary>
        /// Like JG it needs point.BM from HG and overwrites the same point members; point.JE is
        /// mapped as a QZP point and point.EE, QE and KE as EZP vectors.
        /// </summary>
        public void QG( QED point ) {
            var gearToMachineCoordinates = BBP.TEUG( point.BM );
            var toMachine = BBP.SOIT( gearToMachineCoordinates, RT );
            var drawerVelocityInMachineCS = QZP.SOIT( toMachine, point.JE );
            var drawerPositionInMachineCS = EZP.SOIT( toMachine, point.EE );
            var directionInMachineCS = EZP.SOIT( toMachine, point.QE );
            var drawerCoordinatesInMachCS = EZP.SOIT( toMachine, point.KE);
            var drawerSlidingCoefficient = point.AE;
            // Only the rolling coefficient takes handSign; the sliding coefficient point.AE is
            // used as is.
            var drawerRollingCoefficient = handSign*point.XE;
            var zAxis = EZP.YVOT;
            var vectorUnit = JZP.RT( zAxis, -WT );
            var step2 = new EZP( 0, 0, 1/FT );
            var angularVelocity = EZP.HVIT( step2, vectorUnit );
            var offset = new EZP( 0, -handSign*IT, -PT );

            var positionCross = EZP.SOIT( angularVelocity, QZP.HVIT( drawerVelocityInMachineCS, QZP.KOA ) );
            var relativeVelocity = EZP.HVIT( positionCross, EZP.SOIT( vectorUnit, offset ) );
            var gearVelocity = EZP.SOIT( step2, QZP.HVIT( drawerVelocityInMachineCS, QZP.KOA ) );
            var normalDerivative = EZP.HVIT( EZP.SOIT( angularVelocity, gearVelocity ), EZP.SOIT( step2, relativeVelocity ) );

            var firstComponent = -JZP.NT( angularVelocity, drawerCoordinatesInMachCS ) -
                     drawerSlidingCoefficient * JZP.NT( relativeVelocity, directionInMachineCS );
            var secondComponent = JZP.NT( angularVelocity, directionInMachineCS ) - drawerRollingCoefficient*JZP.NT( relativeVelocity, drawerCoordinatesInMachCS );

            var normalTerm = -JZP.NT( drawerPositionInMachineCS, normalDerivative ) + JZP.NT( EZP.SOIT( drawerPositionInMachineCS, angularVelocity ), relativeVelocity );
            var curvatureDenominator = normalTerm - drawerSlidingCoefficient*JZP.ST( EZP.SOIT( JZP.NT( relativeVelocity, directionInMachineCS ), directionInMachineCS ) ) - drawerRollingCoefficient*JZP.ST( EZP.SOIT( JZP.NT( relativeVelocity, drawerCoordinatesInMachCS ), drawerCoordinatesInMachCS ) );
            
            var checkTan = -2*firstComponent*secondComponent/( KWP.RT(secondComponent) - KWP.RT(firstComponent)  - ( drawerSlidingCoefficient - drawerRollingCoefficient )* curvatureDenominator );
            // After halving, Math.Atan bounds theta to (-π/4, π/4).
            var theta = -.5*System.Math.Atan( checkTan );

            // The numerator repeats the denominator expression inside checkTan.
            var numerator = KWP.RT( secondComponent ) - KWP.RT( firstComponent ) - ( drawerSlidingCoefficient - drawerRollingCoefficient )*curvatureDenominator;
            var denominator = curvatureDenominator*System.Math.Cos( 2*theta );
            var curvatureDifference = numerator/denominator;

            var denominatorFinalCoefficient = drawerSlidingCoefficient + drawerRollingCoefficient + ( KWP.RT( firstComponent ) + KWP.RT( secondComponent ) )/curvatureDenominator;

            // rt1 and rt2 sum to denominatorFinalCoefficient and differ by curvatureDifference: a
            // sum of 3 and a difference of 1 give 1 and 2.
            var rt1 = ( denominatorFinalCoefficient - curvatureDifference )/2.0;
            var rt2 = ( denominatorFinalCoefficient + curvatureDifference )/2.0;

            point.ZM = curvatureDenominator;

            var drawerVector = EZP.SOIT( BBP.SOIT( CT( point ), gearToMachineCoordinates.UEUG() ), drawerCoordinatesInMachCS.SYDG( ref drawerPositionInMachineCS, theta ) );
            
            point.JM = drawerVector;
            // rt2 goes to IE and rt1 to NE; PE is set to zero here, unlike JG.
            point.IE = rt2;
            point.NE = rt1;
            point.PE = 0.0;
        }
        #endregion
    }
}
