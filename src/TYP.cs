using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A table of values over a grid: rows at the ZTUG values, columns at the STUG values.
    public class TYP
    {
        private readonly double[,] values;

        public TYP(double[] rows, double[] columns)
        {
            ZTUG = new VectorND(rows, true);
            STUG = new VectorND(columns, true);
            values = new double[rows.Length, columns.Length];
        }

        // Evenly spaced rows and columns over the ranges, ends included.
        public TYP(DoubleRange rows, int rowCount, DoubleRange columns, int columnCount)
            : this(Grid(rows, rowCount), Grid(columns, columnCount))
        {
        }

        private static double[] Grid(DoubleRange range, int count) =>
            count == 1 ? new[] { range.Min } : range.GriddedValues(count - 1).ToArray();

        public VectorND ZTUG { get; }
        public VectorND STUG { get; }

        public double this[int row, int column]
        {
            get => values[row, column];
            set => values[row, column] = value;
        }

        public double get_FCV(int row, int column) => values[row, column];
        public void set_FCV(int row, int column, double value) => values[row, column] = value;

        // The values of the column, one for each row.
        public IEnumerable<double> RGUG(int column) => Enumerable.Range(0, ZTUG.Length).Select(i => values[i, column]);

        // The values of the row, one for each column.
        public IEnumerable<double> QGUG(int row) => Enumerable.Range(0, STUG.Length).Select(j => values[row, j]);
    }
}
