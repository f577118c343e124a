using System;

namespace CALLEMEX
{
    public static class YPM
    {
        // The angle that carries the point along its helix (lead parameter given, z = lead
        // parameter x angle) into the normal plane of the helix angle: the root of
        // sin(helix) x(angle) - lead cos(helix) angle, where x(angle) is the x of the turned point.
        public static double NT(UZP point, double helixAngle, double lead)
        {
            double s = Math.Sin(helixAngle), c = Math.Cos(helixAngle);
            double angle = 0.0;
            for (int i = 0; i < 100; i++)
            {
                double cos = Math.Cos(angle), sin = Math.Sin(angle);
                double f = s * (point.QOA * cos - point.ROA * sin) - lead * c * angle;
                double df = -s * (point.QOA * sin + point.ROA * cos) - lead * c;
                if (df == 0.0) return double.NaN;
                double step = f / df;
                angle -= step;
                if (Math.Abs(step) < 1e-15 * Math.Max(1.0, Math.Abs(angle))) break;
            }
            return angle;
        }
    }
}
