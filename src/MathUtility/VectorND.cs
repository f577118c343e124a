/*
 * n×1 matrix with single-index access to column 0, plus norm, slicing, products and value
 * equality. Every reading helper, and enumeration, goes through the inherited Data, which copies
 * the storage, so no result shares storage with the vector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX.MathUtility
{
    public class VectorND : MatrixMxN, IEnumerable<double>
    {
        public VectorND(int length) : base(length, 1) { }

        /// <summary>
        /// Copies the elements one by one into the matrix storage, so the caller's array stays
        /// separate.
        /// </summary>
        public VectorND(double[] data, bool copy = true) : base(data.Length, 1)
        {
            for (int i = 0; i < data.Length; i++)
                this[i] = data[i];
        }

        public VectorND(params double[] data) : this(data, true) { }

        /// <summary>
        /// The sequence is materialized once with ToArray.
        /// </summary>
        public VectorND(IEnumerable<double> data) : this(data.ToArray(), false) { }

        public int Length => Rows;
        public int CYL => Rows;

        public double this[int index]
        {
            get => this[index, 0];
            set => this[index, 0] = value;
        }

        // The point of the first three components.
        public QZP WOIT() => new QZP(this[0], this[1], this[2]);

        // The Euclidean norm.
        public double XEY() => Math.Sqrt(Data.Sum(v => v * v));

        /// <summary>
        /// Enumerable.Max throws InvalidOperationException for a zero-length vector.
        /// </summary>
        public double MaximumAbsValue => Data.Max(v => Math.Abs(v));

        /// <summary>
        /// Skip and Take do not throw when the range runs past the end: a length-6 vector with
        /// offset 4 and size 3 gives a length-2 vector.
        /// </summary>
        public VectorND IYDG(int offset, int size) => new VectorND(Data.Skip(offset).Take(size).ToArray(), false);

        /// <summary>
        /// Uses m's row and column counts, so v needs at least m.Columns entries.
        /// </summary>
        public static VectorND SOIT(MatrixMxN m, VectorND v)
        {
            var result = new VectorND(m.Rows);
            for (int i = 0; i < m.Rows; i++)
            {
                double s = 0.0;
                for (int j = 0; j < m.Columns; j++)
                    s += m[i, j] * v[j];
                result[i] = s;
            }
            return result;
        }

        public static VectorND SOIT(VectorND v, double factor) => new VectorND(v.Data.Select(x => x * factor).ToArray(), false);

        /// <summary>
        /// Equal when both are the same reference (including both null), or when both exist and
        /// have the same length and element-by-element equal values.
        /// </summary>
        public static bool TRGT(VectorND a, VectorND b) =>
            ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Data.SequenceEqual(b.Data));

        /// <summary>
        /// Enumerates a copy, so writing to the vector during enumeration does not affect the
        /// sequence.
        /// </summary>
        public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)Data).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
