/*
 * Holds a position and a 3x3 rotation matrix whose columns are the object's axes in world
 * coordinates, starting from identity. Each turn builds an axis-angle matrix and premultiplies it,
 * so it is made about a world axis and applied after the turns before it. Setting ZVOT instead
 * replaces the whole matrix with a single turn away from world Z.
 */
using System;

namespace CALLEMEX
{
    // Placement of a 3D drawing object: its origin LJIT and the orientation of its axes.
    public class QLP
    {
        private double[,] rotation = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };

        public QLP()
        {
        }

        public QLP(EZP axis, double angle)
        {
            HBDG(ref axis, angle);
        }

        public QLP(ref EZP axis, double angle)
            : this(axis, angle)
        {
        }

        public QZP LJIT { get; set; }

        // Direction of the object's Z axis; setting it turns the object the shortest way there.
        public EZP ZVOT
        {
            // Column 2 is where the rotation sends the world Z axis.
            get => new EZP(rotation[0, 2], rotation[1, 2], rotation[2, 2]);
            set
            {
                double length = value.Length;
                var direction = new EZP(value.QOA / length, value.ROA / length, value.IOA / length);
                // The cross product of world Z with the direction is perpendicular to both, so
                // turning about it by the angle between them takes Z onto the direction; direction
                // (1, 0, 0) gives axis (0, 1, 0) and angle π/2.
                var axis = new EZP(-direction.ROA, direction.QOA, 0.0);
                // Clamping keeps a component that rounding has pushed just past ±1 from making
                // Acos return NaN.
                double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, direction.IOA)));
                // For a direction along ±Z the cross product vanishes; any axis then serves, and X
                // gives no turn for +Z and a half turn for -Z.
                if (axis.Length < 1e-12)
                    axis = new EZP(1.0, 0.0, 0.0);
                rotation = Rotation(axis, angle);
            }
        }

        // Turns the placement by angle about axis.
        public void HBDG(ref EZP axis, double angle)
        {
            double[,] turn = Rotation(axis, angle);
            var result = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++)
                        result[i, j] += turn[i, k] * rotation[k, j];
            rotation = result;
        }

        private static double[,] Rotation(EZP axis, double angle)
        {
            double length = axis.Length;
            double x = axis.QOA / length, y = axis.ROA / length, z = axis.IOA / length;
            // The axis-angle (Rodrigues) matrix with the axis normalized first; t is 1 −
            // cos(angle), so angle 0 gives the identity.
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1.0 - c;
            return new[,]
            {
                { t * x * x + c, t * x * y - s * z, t * x * z + s * y },
                { t * x * y + s * z, t * y * y + c, t * y * z - s * x },
                { t * x * z - s * y, t * y * z + s * x, t * z * z + c },
            };
        }
    }
}
