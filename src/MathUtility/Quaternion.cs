using System;

namespace CALLEMEX.MathUtility
{
    // A unit quaternion W + XI + YJ + ZK: a rotation in 3D.
    public struct Quaternion
    {
        private readonly double w, x, y, z;

        // The rotation part of the transform P.
        public Quaternion(BBP P)
        {
            double trace = P.R(0, 0) + P.R(1, 1) + P.R(2, 2);
            if (trace > 0)
            {
                double s = 2.0 * Math.Sqrt(trace + 1.0);
                w = s / 4; x = (P.R(2, 1) - P.R(1, 2)) / s; y = (P.R(0, 2) - P.R(2, 0)) / s; z = (P.R(1, 0) - P.R(0, 1)) / s;
            }
            else if (P.R(0, 0) > P.R(1, 1) && P.R(0, 0) > P.R(2, 2))
            {
                double s = 2.0 * Math.Sqrt(1.0 + P.R(0, 0) - P.R(1, 1) - P.R(2, 2));
                w = (P.R(2, 1) - P.R(1, 2)) / s; x = s / 4; y = (P.R(0, 1) + P.R(1, 0)) / s; z = (P.R(0, 2) + P.R(2, 0)) / s;
            }
            else if (P.R(1, 1) > P.R(2, 2))
            {
                double s = 2.0 * Math.Sqrt(1.0 + P.R(1, 1) - P.R(0, 0) - P.R(2, 2));
                w = (P.R(0, 2) - P.R(2, 0)) / s; x = (P.R(0, 1) + P.R(1, 0)) / s; y = s / 4; z = (P.R(1, 2) + P.R(2, 1)) / s;
            }
            else
            {
                double s = 2.0 * Math.Sqrt(1.0 + P.R(2, 2) - P.R(0, 0) - P.R(1, 1));
                w = (P.R(1, 0) - P.R(0, 1)) / s; x = (P.R(0, 2) + P.R(2, 0)) / s; y = (P.R(1, 2) + P.R(2, 1)) / s; z = s / 4;
            }
        }

        // The axis of the rotation and, in P, its angle; the axis is turned so that its Z is not
        // negative, so for a turn in the XY plane P is the signed angle about +Z.
        public EZP WUUG(out double P)
        {
            double length = Math.Sqrt(x * x + y * y + z * z);
            P = 2.0 * Math.Atan2(length, w);
            if (length < 1e-15)
                return new EZP(0.0, 0.0, 1.0);
            double sign = z < 0 ? -1.0 : 1.0;
            P *= sign;
            return new EZP(sign * x / length, sign * y / length, sign * z / length);
        }
    }
}
