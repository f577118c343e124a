/*
 * Euclidean distance between two plane points; NumberHelper compares points with it.
 */
using System;

namespace CALLEMEX
{
    public static class PlaneGeometry
    {
        public static double Distance(PlanePoint a, PlanePoint b)
        {
            double dx = a.X - b.X;
            double dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
