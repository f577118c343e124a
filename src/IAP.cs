/*
 * Converts hardness between scales by picking one of two tables for each step: the Rockwell B
 * table covers the lower range and the Rockwell C table the higher. Brinell switches tables at the
 * top row of the B table. A range is converted end by end.
 */
using System;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Hardness conversion for steels after the ASTM E140 tables, through Vickers hardness;
    // linear between table rows and beyond the ends.
    public static class IAP
    {
        // Vickers HV, Brinell HB, Rockwell C (NaN where the scale does not apply).
        private static readonly double[,] RockwellCTable =
        {
            { 238, 226, 20 }, { 248, 237, 22 }, { 260, 247, 24 }, { 266, 253, 25 }, { 272, 258, 26 }, { 286, 271, 28 },
            { 302, 286, 30 }, { 318, 301, 32 }, { 336, 319, 34 }, { 345, 327, 35 }, { 354, 336, 36 }, { 372, 353, 38 },
            { 392, 371, 40 }, { 412, 390, 42 }, { 434, 409, 44 }, { 446, 421, 45 }, { 458, 432, 46 }, { 484, 455, 48 },
            { 513, 481, 50 }, { 544, 512, 52 }, { 577, 543, 54 }, { 595, 560, 55 }, { 613, 577, 56 }, { 653, 615, 58 },
            { 697, 654, 60 }, { 746, 688, 62 }, { 800, 722, 64 }, { 832, 739, 65 }, { 865, double.NaN, 66 }, { 940, double.NaN, 68 }
        };

        // Vickers HV, Brinell HB, Rockwell B.
        private static readonly double[,] RockwellBTable =
        {
            { 100, 100, 55 }, { 107, 107, 60 }, { 116, 116, 65 }, { 125, 125, 70 }, { 130, 130, 72 }, { 135, 135, 74 },
            { 139, 139, 76 }, { 144, 144, 78 }, { 150, 150, 80 }, { 156, 156, 82 }, { 162, 162, 84 }, { 169, 169, 86 },
            { 176, 176, 88 }, { 185, 185, 90 }, { 195, 195, 92 }, { 205, 205, 94 }, { 216, 216, 96 }, { 228, 228, 98 },
            { 240, 240, 100 }
        };

        // Any hardness.
        public static DoubleRange UT { get; } = new DoubleRange(0.0, double.PositiveInfinity);

        // The Brinell hardness that the tables cover.
        public static DoubleRange MT { get; } = new DoubleRange(RockwellBTable[0, 1], RockwellCTable[RockwellCTable.GetLength(0) - 3, 1]);

        /// <summary>
        /// Equal scales return the value untouched, so Rockwell C to Rockwell C stays exact even
        /// outside the tables.
        /// </summary>
        public static double KT(HardnessType from, HardnessType to, double value) => from == to ? value : FromVickers(to, ToVickers(from, value));

        /// <summary>
        /// Every table column rises, so a converted Min stays at or below the converted Max.
        /// </summary>
        public static DoubleRange KT(HardnessType from, HardnessType to, DoubleRange range) => new DoubleRange(KT(from, to, range.Min), KT(from, to, range.Max));

        private static double ToVickers(HardnessType type, double value)
        {
            switch (type)
            {
                case HardnessType.VickersHardnessHV: return value;
                case HardnessType.RockwellB: return Interpolate(RockwellBTable, 2, 0, value);
                case HardnessType.RockwellC: return Interpolate(RockwellCTable, 2, 0, value);
                // Brinell up to 240 uses the B table; HB 300 falls between the C table's 286 and
                // 301 rows, t = 14/15, giving about HV 316.9.
                default: return value <= RockwellBTable[RockwellBTable.GetLength(0) - 1, 1] ? Interpolate(RockwellBTable, 1, 0, value) : Interpolate(RockwellCTable, 1, 0, value);
            }
        }

        private static double FromVickers(HardnessType type, double vickers)
        {
            switch (type)
            {
                case HardnessType.VickersHardnessHV: return vickers;
                case HardnessType.RockwellB: return Interpolate(RockwellBTable, 0, 2, vickers);
                case HardnessType.RockwellC: return Interpolate(RockwellCTable, 0, 2, vickers);
                // The same switch by Vickers: up to HV 240 the B table gives Brinell, and above
                // that the C table does.
                default: return vickers <= RockwellBTable[RockwellBTable.GetLength(0) - 1, 0] ? Interpolate(RockwellBTable, 0, 1, vickers) : Interpolate(RockwellCTable, 0, 1, vickers);
            }
        }

        private static double Interpolate(double[,] table, int fromColumn, int toColumn, double value)
        {
            // NaN and infinities pass through unchanged instead of picking a row.
            if (double.IsNaN(value) || double.IsInfinity(value)) return value;
            // Rows with NaN in either column are dropped, so Brinell in the C table ends at the
            // 832 and 739 row.
            int[] rows = Enumerable.Range(0, table.GetLength(0)).Where(i => !double.IsNaN(table[i, fromColumn]) && !double.IsNaN(table[i, toColumn])).ToArray();
            // The scan stops at the first row whose source value reaches the input, never before
            // row 1 nor past the last, so inputs outside the table use the two end rows and
            // extrapolate.
            int upper = 1;
            while (upper < rows.Length - 1 && table[rows[upper], fromColumn] < value) upper++;
            int a = rows[upper - 1], b = rows[upper];
            // HRC 41 gives t = 0.5 between 392 and 412, so HV 402; HRC 70 gives t = 2 on the last
            // two rows, so HV 865 + 2 x 75 = 1015.
            double t = (value - table[a, fromColumn]) / (table[b, fromColumn] - table[a, fromColumn]);
            return table[a, toColumn] + t * (table[b, toColumn] - table[a, toColumn]);
        }
    }
}
