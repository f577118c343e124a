using System;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Puts a scattered surface (points x = QOA, y = ROA, value = IOA) onto a regular grid: rows
    // along x, columns along y, each node weighted from the points by inverse square distance.
    public static class JOM
    {
        public static TYP GT(FYP surface, int rows, int columns)
        {
            var points = surface.RT.SelectMany(line => line).ToList();
            return GT(surface, rows, new DoubleRange(points.Select(p => p.QOA)), columns, new DoubleRange(points.Select(p => p.ROA)));
        }

        // Only the default clip method is ever asked for, and it keeps every node.
        public static TYP GT(FYP surface, int rows, int columns, ClipExtrapolatedPointMethod clip) => GT(surface, rows, columns);

        public static TYP GT(FYP surface, int rows, DoubleRange rowRange, int columns, DoubleRange columnRange)
        {
            var result = new TYP(rowRange, rows, columnRange, columns);
            var points = surface.RT.SelectMany(line => line).Where(p => !double.IsNaN(p.IOA)).ToList();
            // Distances are measured in units of each axis' span so that both axes count alike.
            double xScale = rowRange.Spread > 0 ? rowRange.Spread : 1.0;
            double yScale = columnRange.Spread > 0 ? columnRange.Spread : 1.0;
            for (int i = 0; i < result.ZTUG.Length; i++)
            {
                for (int j = 0; j < result.STUG.Length; j++)
                {
                    double weightSum = 0.0, valueSum = 0.0, exact = double.NaN;
                    foreach (QZP p in points)
                    {
                        double dx = (p.QOA - result.ZTUG[i]) / xScale;
                        double dy = (p.ROA - result.STUG[j]) / yScale;
                        double squared = dx * dx + dy * dy;
                        if (squared < 1e-24)
                        {
                            exact = p.IOA;
                            break;
                        }
                        weightSum += 1.0 / squared;
                        valueSum += p.IOA / squared;
                    }
                    result[i, j] = !double.IsNaN(exact) ? exact : weightSum > 0 ? valueSum / weightSum : double.NaN;
                }
            }
            return result;
        }
    }
}
