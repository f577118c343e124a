using System.Collections.Generic;

namespace CALLEMEX.MathUtility.MeasuredData
{
    /// <summary>
    /// Values measured on a rectangular grid: one value for each pair of an x and a y grid value,
    /// stored row by row (x index outer). Read by bilinear interpolation.
    /// </summary>
    public sealed class MeasuredGriddedData
    {
        [BJV("XValues")]
        private List<double> xValues = new List<double>();

        [BJV("YValues")]
        private List<double> yValues = new List<double>();

        [BJV("Values")]
        private List<double> values = new List<double>();

        private double Value(int i, int j) => values[i * yValues.Count + j];

        /// <summary>
        /// The value at (x, y); dx and dy are its derivatives along x and y (zero along an axis
        /// where the point was moved back onto the grid).
        /// </summary>
        public double InterpolatedData(double x, double y, ExtrapolationOptions xOption, ExtrapolationOptions yOption, out double dx, out double dy)
        {
            dx = 0;
            dy = 0;
            if (xValues.Count == 0 || yValues.Count == 0 || values.Count < xValues.Count * yValues.Count)
                return double.NaN;
            if (!Locate(xValues, x, xOption, out int i, out double tx, out double hx) || !Locate(yValues, y, yOption, out int j, out double ty, out double hy))
                return double.NaN;
            int i1 = xValues.Count > 1 ? i + 1 : i, j1 = yValues.Count > 1 ? j + 1 : j;
            double z00 = Value(i, j), z10 = Value(i1, j), z01 = Value(i, j1), z11 = Value(i1, j1);
            if (hx != 0)
                dx = ((z10 - z00) * (1 - ty) + (z11 - z01) * ty) / hx;
            if (hy != 0)
                dy = ((z01 - z00) * (1 - tx) + (z11 - z10) * tx) / hy;
            return z00 * (1 - tx) * (1 - ty) + z10 * tx * (1 - ty) + z01 * (1 - tx) * ty + z11 * tx * ty;
        }

        // Finds the grid cell for v: its first index, the position t in it (0 to 1 inside) and its
        // width (0 when v is held at the grid edge or the axis has one value).
        private static bool Locate(List<double> grid, double v, ExtrapolationOptions option, out int index, out double t, out double width)
        {
            index = 0;
            t = 0;
            width = 0;
            if (double.IsNaN(v))
                return false;
            if (grid.Count == 1)
                return true;
            while (index < grid.Count - 2 && v > grid[index + 1])
                index++;
            width = grid[index + 1] - grid[index];
            bool outside = v < grid[0] || v > grid[grid.Count - 1];
            if (outside && option != ExtrapolationOptions.Extrapolate)
            {
                if (option != ExtrapolationOptions.Flat && option != ExtrapolationOptions.Clip)
                    return false;
                t = v < grid[0] ? 0 : 1;
                width = 0;
                return true;
            }
            t = (v - grid[index]) / width;
            return true;
        }
    }
}
