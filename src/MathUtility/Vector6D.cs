/*
 * Six-component column vector, read either as a displacement with linear and angular parts or as a
 * symmetric stress tensor. The constructors and the EZP and QZP views map components 0–2 to the
 * linear part and 3–5 to the angular part. The stress methods lay the components out as a 3×3
 * matrix with ThetaX, ThetaY and ThetaZ as the xy, yz and zx off-diagonals. The arithmetic helpers
 * build new vectors through FUY, which accumulates in place.
 */
using System;
using System.Linq;

namespace CALLEMEX.MathUtility
{
    // Three linear and three angular components; read as a stress it holds
    // xx, yy, zz, xy, yz, zx.
    public class Vector6D : VectorND
    {
        public Vector6D() : base(6) { }

        public Vector6D(double[] values, bool copy = true) : base(values, copy) { }

        public Vector6D(double x, double y, double z, double thetaX, double thetaY, double thetaZ)
            : base(new[] { x, y, z, thetaX, thetaY, thetaZ }, false) { }

        /// <summary>
        /// The position's three components become the linear part, and the direction's become the
        /// angular part.
        /// </summary>
        public Vector6D(ref QZP position, ref EZP direction)
            : this(position.QOA, position.ROA, position.IOA, direction.QOA, direction.ROA, direction.IOA) { }

        /// <summary>
        /// Data returns a fresh array, so the new vector does not share storage with other.
        /// </summary>
        public Vector6D(Vector6D other) : base(other.Data, false) { }

        public double X { get => this[0]; set => this[0] = value; }
        public double Y { get => this[1]; set => this[1] = value; }
        public double Z { get => this[2]; set => this[2] = value; }
        public double ThetaX { get => this[3]; set => this[3] = value; }
        public double ThetaY { get => this[4]; set => this[4] = value; }
        public double ThetaZ { get => this[5]; set => this[5] = value; }

        public QZP LinearPosition => new QZP(X, Y, Z);

        public EZP LinearDirection
        {
            get => new EZP(X, Y, Z);
            set { X = value.QOA; Y = value.ROA; Z = value.IOA; }
        }

        public EZP Angular
        {
            get => new EZP(ThetaX, ThetaY, ThetaZ);
            set { ThetaX = value.QOA; ThetaY = value.ROA; ThetaZ = value.IOA; }
        }

        /// <summary>
        /// Von Mises equivalent stress from the normal differences and the three shears. Uniaxial X
        /// = 100 gives √(0.5·20000) = 100; pure shear ThetaX = 50 gives √(3·2500) ≈ 86.6.
        /// </summary>
        public double VonMisesStress => Math.Sqrt(0.5 * ((X - Y) * (X - Y) + (Y - Z) * (Y - Z) + (Z - X) * (Z - X))
            + 3.0 * (ThetaX * ThetaX + ThetaY * ThetaY + ThetaZ * ThetaZ));

        // Eigenvalues of the symmetric stress tensor, largest first.
        public double[] PrincipalStresses()
        {
            // Closed-form eigenvalues. With q the mean normal stress and p a scale, B = (S − qI)/p
            // has det(B)/2 = cos 3φ, and the roots are q + 2p·cos(φ + 2πk/3). The middle root
            // follows from the trace as 3q − e1 − e3. Example: only ThetaX = 1 gives q = 0, p =
            // √(1/3), det = 0 and φ = π/6, so the roots are 1, 0 and −1.
            double p1 = ThetaX * ThetaX + ThetaY * ThetaY + ThetaZ * ThetaZ;
            double q = (X + Y + Z) / 3.0;
            // With no shear the tensor is already diagonal and p could be zero, so the normal
            // components are simply sorted.
            if (p1 == 0.0)
                return new[] { X, Y, Z }.OrderByDescending(v => v).ToArray();
            double p2 = (X - q) * (X - q) + (Y - q) * (Y - q) + (Z - q) * (Z - q) + 2.0 * p1;
            double p = Math.Sqrt(p2 / 6.0);
            double bxx = (X - q) / p, byy = (Y - q) / p, bzz = (Z - q) / p;
            double bxy = ThetaX / p, byz = ThetaY / p, bzx = ThetaZ / p;
            double det = bxx * (byy * bzz - byz * byz) - bxy * (bxy * bzz - byz * bzx) + bzx * (bxy * byz - byy * bzx);
            // Clamping keeps Acos defined when rounding pushes det/2 just past ±1.
            double phi = Math.Acos(Math.Max(-1.0, Math.Min(1.0, det / 2.0))) / 3.0;
            double e1 = q + 2.0 * p * Math.Cos(phi);
            double e3 = q + 2.0 * p * Math.Cos(phi + 2.0 * Math.PI / 3.0);
            return new[] { e1, 3.0 * q - e1 - e3, e3 };
        }

        // The stress tensor turned by the rotation: R s R^T.
        public Vector6D IUY(BBP rotation)
        {
            // Same symmetric layout as the principal-stress method.
            var s = new double[3, 3] { { X, ThetaX, ThetaZ }, { ThetaX, Y, ThetaY }, { ThetaZ, ThetaY, Z } };
            var t = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < 3; k++)
                        for (int l = 0; l < 3; l++)
                            sum += rotation.R(i, k) * s[k, l] * rotation.R(j, l);
                    t[i, j] = sum;
                }
            // Packs the result back in the same order, with t[2,0] as the zx shear. The result is
            // symmetric, so it does not matter which off-diagonal is read.
            return new Vector6D(t[0, 0], t[1, 1], t[2, 2], t[0, 1], t[1, 2], t[2, 0]);
        }

        /// <summary>
        /// includeAngular adds the squared angular parts to the linear ones. For example, X = 3 and
        /// Y = 4 give 5 without them.
        /// </summary>
        public double DisplacementMagnitude(bool includeAngular) =>
            Math.Sqrt(X * X + Y * Y + Z * Z + (includeAngular ? ThetaX * ThetaX + ThetaY * ThetaY + ThetaZ * ThetaZ : 0.0));

        public double NRUG(ref EZP direction) => LinearDirection.NT(direction);
        public double IRUG(EZP axis) => Angular.NT(axis);

        /// <summary>
        /// Returns a new vector whose linear and angular parts are each passed through SYDG with
        /// the same axis and angle. This vector is unchanged.
        /// </summary>
        public Vector6D JRUG(EZP axis, double angle)
        {
            var result = new Vector6D();
            result.LinearDirection = LinearDirection.SYDG(axis, angle);
            result.Angular = Angular.SYDG(axis, angle);
            return result;
        }

        /// <summary>
        /// Forwards the referenced axis by value to the overload above.
        /// </summary>
        public Vector6D JRUG(ref EZP axis, double angle) => JRUG(axis, angle);

        /// <summary>
        /// Adds factor times other into this vector, component by component.
        /// </summary>
        public void FUY(Vector6D other, double factor)
        {
            for (int i = 0; i < 6; i++)
                this[i] += factor * other[i];
        }

        public static Vector6D FUCT(Vector6D a, Vector6D b)
        {
            var result = new Vector6D(a);
            result.FUY(b, 1.0);
            return result;
        }

        /// <summary>
        /// Starts from the all-zero vector, so the result is factor·v: factor 2 on (1, 0, 0, 0, 0,
        /// 3) gives (2, 0, 0, 0, 0, 6).
        /// </summary>
        public static Vector6D SOIT(double factor, Vector6D v)
        {
            var result = new Vector6D();
            result.FUY(v, factor);
            return result;
        }
    }
}
