/*
 * Turns a KJD surface point, with its normal, direction and curvatures, into a position and
 * curvature differences on the RNU of a TMD design. KU first finds a rotation angle through RRG.UT
 * and then moves the point, normal and direction through that angle, CZMT and a gear angle.
 * Through NU it drops the point when the angle is NaN or either of two 1E-06 checks fails. It then
 * takes principal curvatures and an induced curvature and runs a root search with PK as residual.
 * The curvature PK returns at the root is subtracted from the surface's own, and the point and
 * normal go to AM and the deltas to IM.
 */
using System;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند
    /// </summary>
    public sealed class WED : QED
    {
        #region Fields (2) 

        private readonly TMD design;
        private readonly KJD curvature;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// سازنده
        /// </summary>
        public WED(TMD P, KJD TT)
            : base(P.ZRGT)
        {
            design = P;
            curvature = TT;
        }


        #endregion Constructors 

        #region Properties (8) 

        public TMD LQ
        {
            get { return design; }
        }

        public KJD KK
        {
            get { return curvature; }
        }

        public OED XK
        {
            get
            {
                // Rebuilt from LQ.QZMT, JZP.BT of UM and UM.QOA on every read.
                return new OED(LQ.QZMT, JZP.BT(UM), UM.QOA);
            }
        }

        public override HNU FU
        {
            get { throw new InvalidOperationException("Not implemented yet, seems not required for current code"); }
        }

        /// <summary>
        /// چرخ دنده
        /// </summary>
        public RNU OJ
        {
            get { return LQ.GAGT; }
        }

        #endregion Properties 

        #region Methods (8) 

        // Protected Methods (3) 

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void CU()
        {
            KU();
        }

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void KU()
        {
            // The cast keeps the division in floating point; for example, SYO values 12 and 36
            // give 1/3, which scales the gear angle below.
            double ratio = LQ.DAGT.SYO / (double)OJ.SYO;
            var position = new EZP(KK.UM);
            var normal = KK.EM; var direction = KK.JM;
            // چپ و راست
            if (OJ.YSRT == Hand.Right)
            {
                // Right-hand gears pass the position through JZP.VT with Y and both vectors with X
                // and Z. Other hands go on unchanged.
                position = JZP.VT(position, Axis.Y);
                normal = JZP.VT(normal, Axis.X, Axis.Z);
                direction = JZP.VT(direction, Axis.X, Axis.Z);
            }
            double offsetA = LQ.EHET; double offsetB = LQ.JHET;
            // یافتن زاویه چرخش
            EZP cross = EZP.SOIT(position, normal);
            // p, q and r combine the SOIT of position and normal with EHET, JHET and KZMT, and
            // RRG.UT turns them into the rotation angle.
            double p = cross.IOA * offsetA + LQ.KZMT * normal.IOA * offsetB;
            double q = -cross.ROA * offsetA - LQ.KZMT * normal.ROA * offsetB;
            double r = -(1d / ratio + offsetB) * cross.QOA + LQ.KZMT * normal.QOA * offsetA;
            double angle = RRG.UT(p, q, r, false);
            if (double.IsNaN(angle))
            {
                // On a NaN angle, NU runs and the method stops before AM or IM.
                NU(); return;
            }
            // From here on, position, normal and direction are in the frame turned by angle, and
            // the contact checks and curvature work below use these rather than the CZMT-mapped
            // copies.
            position = position.WJUG(angle); normal = normal.WJUG(angle); direction = direction.WJUG(angle);
            var point = new QZP(JZP.JT(position, LQ.CZMT)).LQUG(LQ.KZMT);
            var rotatedNormal = JZP.JT(normal, LQ.CZMT);
            var rotatedDirection = JZP.JT(direction, LQ.CZMT);
            // For example, ratio 0.5, angle 0.3 and NEL 0.1 give 0.1, applied to the point with
            // JZP.CT and to both vectors with WJUG.
            double gearAngle = ratio * (angle - OJ.NEL);
            point = JZP.CT(point, gearAngle); rotatedNormal = rotatedNormal.WJUG(gearAngle); rotatedDirection = rotatedDirection.WJUG(gearAngle);
            var binormal = EZP.SOIT(normal, direction);
            int sign = OJ.YNJT;
            // The YNJT sign flips the IE and NE curvatures; PE keeps its sign here.
            double signedSecond = sign * KK.NE, signedFirst = sign * KK.IE;
            EZP firstDirection, secondDirection;
            double firstCurvature, secondCurvature;
            // With PE within 1E-10 of zero, direction and binormal already carry no mixed term, so
            // they are used as they stand.
            if (XBP.NG(KK.PE, 1E-10))
            {
                firstDirection = direction;
                secondDirection = binormal;
                firstCurvature = signedFirst;
                secondCurvature = signedSecond;
            }
            else
            {
                // Splits [[first, PE], [PE, second]] into principal values. For example, first 1,
                // second 3 and PE 1 give atan2(2, 2) = π/4, so the angle is π/8 and sin 2θ ≈
                // 0.707. The curvatures are then 2 ∓ 1.414, about 0.586 and 3.414.
                double principalAngle = 0.5 * Math.Atan2(2d * KK.PE, signedSecond - signedFirst);
                firstCurvature = 0.5 * (signedFirst + signedSecond) - KK.PE / Math.Sin(2d * principalAngle);
                secondCurvature = 0.5 * (signedFirst + signedSecond) + KK.PE / Math.Sin(2d * principalAngle);
                firstDirection = EZP.HVIT(EZP.SOIT(direction, Math.Cos(principalAngle)), EZP.SOIT(binormal, Math.Sin(principalAngle)));
                secondDirection = EZP.FUCT(EZP.SOIT(direction, Math.Sin(principalAngle)), EZP.SOIT(binormal, Math.Cos(principalAngle)));
            }
            // The frame of the path of contact, turned by DZMT: its length direction takes the reversed
            // direction, square to the height direction.
            EZP lengthDirection = EZP.FUCT(EZP.SOIT(direction.GEY(), LQ.UHET), EZP.SOIT(binormal, LQ.MHET));
            EZP heightDirection = EZP.FUCT(EZP.SOIT(direction, LQ.MHET), EZP.SOIT(binormal, LQ.UHET));
            var ratioVector = new EZP(1d / LQ.CMUT.LBZ, 0d, 0d);
            var unitX = new EZP(1d, 0d, 0d);
            var offsetVector = new EZP(-offsetB, offsetA, 0d);
            // relativeRotation combines (1/CMUT.LBZ, 0, 0) with offsetVector (-JHET, EHET, 0)
            // through HVIT.
            var relativeRotation = EZP.HVIT(ratioVector, offsetVector);
            var rotatedPosition = position;
            var shiftedPosition = EZP.FUCT(position, EZP.SOIT(EZP.ZVOT, LQ.KZMT));
            var surfaceNormal = normal;
            var velocityCross = EZP.SOIT(relativeRotation, rotatedPosition);
            // Takes KZMT times EHET and JHET from the first two components of the SOIT of
            // relativeRotation and position.
            var relativeVelocity = new EZP(velocityCross.QOA - LQ.KZMT * offsetA, velocityCross.ROA - LQ.KZMT * offsetB, velocityCross.IOA);
            // The NT product of normal and relative velocity must stay within 1E-06; otherwise NU
            // runs and nothing is filled.
            if (Math.Abs(JZP.NT(surfaceNormal, relativeVelocity)) > 1E-06)
            {
                NU(); return;
            }
            var firstTerm = EZP.SOIT(EZP.SOIT(firstDirection, firstCurvature), JZP.NT(firstDirection, relativeVelocity));
            var secondTerm = EZP.SOIT(EZP.SOIT(secondDirection, secondCurvature), JZP.NT(secondDirection, relativeVelocity));
            // Adds each principal direction, scaled by its curvature and by its NT with the
            // relative velocity, to the SOIT of relativeRotation and normal. Its NT with the
            // normal must also stay within 1E-06.
            var normalRate = EZP.FUCT(EZP.FUCT(EZP.SOIT(relativeRotation, surfaceNormal), firstTerm), secondTerm);
            if (Math.Abs(JZP.NT(surfaceNormal, normalRate)) > 1E-06)
            {
                NU(); return;
            }
            var acceleration = EZP.FUCT(EZP.SOIT(relativeVelocity, ratioVector), EZP.SOIT(EZP.SOIT(relativeRotation, ratioVector), rotatedPosition));
            acceleration = EZP.HVIT(acceleration, EZP.SOIT(EZP.BVOT, LQ.GZMT * rotatedPosition.IOA));
            acceleration = EZP.FUCT(acceleration, EZP.SOIT(EZP.ZVOT, LQ.GZMT * rotatedPosition.ROA));
            double denominator = JZP.NT(surfaceNormal, acceleration) + JZP.NT(relativeVelocity, normalRate);
            // inducedA, B and C are the length and height components of normalRate, squared or
            // paired, over the denominator.
            double inducedA = JZP.NT(normalRate, lengthDirection) * JZP.NT(normalRate, lengthDirection) / denominator;
            double inducedB = JZP.NT(normalRate, lengthDirection) * JZP.NT(normalRate, heightDirection) / denominator;
            double inducedC = JZP.NT(normalRate, heightDirection) * JZP.NT(normalRate, heightDirection) / denominator;
            // The induced curvature is of rank one, along the normal's rate: the root search centres on
            // that principal direction (tan = B / A); the half angle of 2B / (A - C) took the other one where A < C.
            double inducedAngle = Math.Atan(inducedB / inducedA);
            // For example, KM 1, NIMT 0.01 and WSMT 2 give 0.02.
            double contactScale = KM * 8d * LQ.NIMT / (LQ.WSMT * LQ.WSMT);
            double velocityFirst = JZP.NT(relativeVelocity, direction);
            double velocitySecond = JZP.NT(relativeVelocity, binormal);
            var rotationComponents = new QZP(JZP.NT(relativeRotation, direction), JZP.NT(relativeRotation, binormal), JZP.NT(relativeRotation, normal));
            // Both coefficients mix the signed curvatures and PE with the velocity components
            // along direction and binormal and a relativeRotation component; PK receives them as
            // ET and JT.
            double coefficientFirst = KK.PE * velocityFirst + signedSecond * velocitySecond - rotationComponents.QOA;
            double coefficientSecond = signedFirst * velocityFirst + KK.PE * velocitySecond + rotationComponents.ROA;
            double axisTerm = JZP.NT(EZP.SOIT(unitX, rotatedPosition), surfaceNormal);
            double inverseRatio = 1d / LQ.CMUT.LBZ;
            var normalCross = EZP.SOIT(ratioVector, surfaceNormal);
            var positionCross = EZP.SOIT(ratioVector, rotatedPosition);
            // Shifts the induced angle by the angle of heightDirection within the direction and
            // binormal plane, so the search is centred in that frame.
            double startAngle = inducedAngle - Math.Atan(JZP.NT(heightDirection, binormal) / JZP.NT(heightDirection, direction));
            // The array order is the contract with ContactResidual, which casts the 19 entries
            // back by index 0 to 18, so any change has to be made in both places.
            var solver = new IRN(new CRN(ContactResidual),
                new DoubleRange(startAngle - UnitConversions.ToRadians(15d), startAngle + UnitConversions.ToRadians(15d)), 1E-11, 1E-11,
                new object[]
                {
                    direction, sign * KK.IE, KK.PE, sign * KK.NE, contactScale, coefficientFirst, coefficientSecond, velocityFirst, velocitySecond,
                    binormal, offsetVector, unitX, rotatedPosition, shiftedPosition, surfaceNormal, normalCross, positionCross, inverseRatio, axisTerm
                });
            // At most 200 iterations, seeded at startAngle and kept within 15 degrees of it either
            // way.
            solver.FD = 200;
            solver.QD(startAngle);
            solver.CM = false;
            double contactAngle = solver.FU();
            // PK is rerun at the root to read the X, Y and Z values that ContactResidual discards.
            Vector4D result = PK(contactAngle, direction, sign * KK.IE, KK.PE, sign * KK.NE, contactScale, coefficientFirst, coefficientSecond, velocityFirst, velocitySecond,
                binormal, offsetVector, unitX, rotatedPosition, shiftedPosition, surfaceNormal, normalCross, positionCross, inverseRatio, axisTerm);
            double deltaFirst = signedFirst - result.X;
            double deltaSecond = signedSecond - result.Y;
            double deltaMixed = KK.PE - result.Z;
            // The sign flips Y of the point and X and Z of both vectors, and afterwards the first
            // and second deltas, but not deltaMixed.
            point = new QZP(point.QOA, point.ROA * sign, point.IOA);
            rotatedNormal = new EZP(rotatedNormal.QOA * sign, rotatedNormal.ROA, rotatedNormal.IOA * sign);
            rotatedDirection = new EZP(rotatedDirection.QOA * sign, rotatedDirection.ROA, rotatedDirection.IOA * sign);
            deltaFirst *= sign; deltaSecond *= sign;
            AM(point, rotatedNormal);
            // IM receives the deltas in the order first, mixed, second.
            IM(ref rotatedDirection, deltaFirst, deltaMixed, deltaSecond);
        }


        private double ContactResidual(double angle, params object[] args)
        {
            var direction = (EZP)args[0];
            var first = (double)args[1];
            var mixed = (double)args[2];
            var second = (double)args[3];
            var scale = (double)args[4];
            var coefficientFirst = (double)args[5];
            var coefficientSecond = (double)args[6];
            var velocityFirst = (double)args[7];
            var velocitySecond = (double)args[8];
            var binormal = (EZP)args[9];
            var offsetVector = (EZP)args[10];
            var unitX = (EZP)args[11];
            var rotatedPosition = (EZP)args[12];
            var shiftedPosition = (EZP)args[13];
            var surfaceNormal = (EZP)args[14];
            var normalCross = (EZP)args[15];
            var positionCross = (EZP)args[16];
            var inverseRatio = (double)args[17];
            var axisTerm = (double)args[18];
            Vector4D result = PK(angle, direction, first, mixed, second, scale, coefficientFirst, coefficientSecond, velocityFirst, velocitySecond,
                binormal, offsetVector, unitX, rotatedPosition, shiftedPosition, surfaceNormal, normalCross, positionCross, inverseRatio, axisTerm);
            return result.W;
        }

        /// <summary>
        /// For trial angle P, rotates diag(MT, factor) by P into first, second and mixed, solves
        /// that matrix for (u, v), and returns the three values with a residual in W that the root
        /// search drives to zero.
        /// </summary>
        public Vector4D PK(double P,
            in EZP TT, double GT, double DT, double UT, double MT, double ET, double JT, double QT, double RT,
            in EZP KT, in EZP CT, in EZP FT, in EZP XT, in EZP AT,
            in EZP IT, in EZP PT, in EZP NT, double OT, double VT)
        {
            double sin = Math.Sin(P);
            double cos = Math.Cos(P);
            // Offsets LQ.DZMT by half of Math.PI before taking the tangent.
            double coneAngle = LQ.DZMT + 0.5 * Math.PI;
            // tan(DZMT + π/2) equals -1/tan(DZMT); a DZMT of 0 gives a very large finite value,
            // since cos(π/2) is not exactly zero in doubles.
            double coneTangent = Math.Tan(coneAngle);
            double termA = ET * cos * cos + JT * sin * cos - (JT * sin + ET * cos) * sin * coneTangent;
            double termB = (JT * cos * cos - ET * sin * cos - QT * MT) * coneTangent;
            termB -= ET * sin * sin - JT * sin * cos - RT * MT;
            double factor = MT * termA / termB;
            // P = 0 gives first MT, second factor and mixed 0; P = π/2 swaps first and second.
            double first = MT * cos * cos + factor * sin * sin;
            double second = MT * sin * sin + factor * cos * cos;
            double mixed = (factor - MT) * sin * cos;
            // (u, v) is the inverse of [[first, mixed], [mixed, second]], whose determinant is MT
            // times factor, applied to (JT, ET), minus (QT, RT).
            double u = (second * JT - mixed * ET) / (factor * MT) - QT;
            double v = (first * ET - mixed * JT) / (factor * MT) - RT;
            // Minus the surface matrix (GT, DT, UT) applied to (u, v).
            termA = -(GT * u + DT * v);
            termB = -(DT * u + UT * v);
            var scaledFirst = EZP.SOIT(TT, termA);
            var scaledSecond = EZP.SOIT(KT, termB);
            var sum = EZP.FUCT(scaledFirst, scaledSecond);
            var velocity = EZP.FUCT(sum, PT);
            scaledFirst = EZP.SOIT(TT, u);
            scaledSecond = EZP.SOIT(KT, v);
            sum = EZP.FUCT(scaledFirst, scaledSecond);
            var displacement = EZP.FUCT(sum, NT);
            var crossProduct = EZP.SOIT(CT, AT);
            double velocityTerm = JZP.NT(crossProduct, velocity);
            var crossDisplacement = EZP.SOIT(CT, displacement);
            double value = velocityTerm + JZP.NT(crossDisplacement, IT);
            crossProduct = EZP.SOIT(FT, XT);
            double secondVelocityTerm = JZP.NT(crossProduct, velocity);
            crossDisplacement = EZP.SOIT(FT, displacement);
            value -= OT * (secondVelocityTerm + JZP.NT(crossDisplacement, IT));
            // Pairs each SOIT of CT and FT with velocity and displacement, weights the FT part by
            // OT, divides by VT and subtracts GZMT.
            double residual = value / VT - LQ.GZMT;
            return new Vector4D { X = first, Y = second, Z = mixed, W = residual };
        }
    }
    #endregion Methods 
}
