/*
 * Estimates the virtual accuracy of a face hobbed hypoid gear from three reference cutters. Each
 * cutter is built from two coefficient tables plus one diameter value. DT uses the cutter whose
 * diameter matches the request exactly. Otherwise it evaluates the neighbouring pair of cutters
 * through UT and blends the two results linearly by diameter. The three cutters are static
 * readonly fields, created once when the class is first used and shared by every call; Table
 * builds all six of their row tables.
 */
namespace CALLEMEX
{
    /// <summary>
    /// Hypoid Virtual Accuracy Utility Static Class.
    /// </summary>
    public static class VAU
    {
        /// <summary>
        /// The final 0.1 is the diameter DT tests for an exact match with this cutter. Each table
        /// lists its rows in ascending order of the 30 to 60 value, and the rows of the first table
        /// carry 11 where those of the second carry 10.
        /// </summary>
        private static readonly XAU SmallCutter = new XAU(Table(
            new CAU(new KAU(-8.333e-05, 0.0036, -0.05681666, 0.4505), new KAU(-8.333e-05, 0.00274999, -0.03266666, 0.28349999), 30, 11),
            new CAU(new KAU(1.749e-05, -0.00068999, 0.00362249, 0.18635), new KAU(-3.333e-05, 0.00136249, -0.01986666, 0.26123749), 35, 11),
            new CAU(new KAU(-1.5e-05, 0.00089, -0.020795, 0.3155), new KAU(-9.374e-05, 0.00315624, -0.03715624, 0.32109374), 40, 11),
            new CAU(new KAU(-1.916e-05, 0.00111666, -0.02549416, 0.36705), new KAU(-6.874e-05, 0.00248124, -0.03168124, 0.32976874), 45, 11),
            new CAU(new KAU(-1.416e-05, 0.00085666, -0.02111916, 0.36104999), new KAU(-3.124e-05, 0.00134374, -0.01971874, 0.30340624), 50, 11),
            new CAU(new KAU(-2.49e-06, 0.00027666, -0.01133083, 0.31744999), new KAU(-0.00010833, 0.00345, -0.03709166, 0.35225), 55, 11),
            new CAU(new KAU(-6.66e-06, 0.00043, -0.01228333, 0.3165), new KAU(-0.00019583, 0.005975, -0.06055416, 0.422775), 60, 11)
        ), Table(
            new CAU(new KAU(0d, 0.00019999, -0.00979999, 0.22279999), new KAU(-3.333e-05, 0.00139999, -0.01956666, 0.22999999), 30, 10),
            new CAU(new KAU(-1.358e-05, 0.00078703, -0.01834629, 0.27935308), new KAU(-4.583e-05, 0.00152499, -0.01855416, 0.23487499), 35, 10),
            new CAU(new KAU(-6.79e-06, 0.00041296, -0.01105925, 0.23952098), new KAU(-6.916e-05, 0.00246499, -0.02949083, 0.27697499), 40, 10),
            new CAU(new KAU(-9.012e-05, 0.00449629, -0.07682592, 0.59698765), new KAU(-0.00010416, 0.003175, -0.03449583, 0.308625), 45, 10),
            new CAU(new KAU(-1.851e-05, 0.00102777, -0.02247222, 0.34048148), new KAU(-1.249e-05, 0.00082499, -0.01378749, 0.26137499), 50, 10),
            new CAU(new KAU(0d, 0.00013333, -0.008, 0.27386666), new KAU(-0.00011666, 0.00344999, -0.03393333, 0.31299999), 55, 10),
            new CAU(new KAU(-3.08e-06, 0.00023518, -0.00815925, 0.26940246), new KAU(-0.00013333, 0.00399999, -0.03926666, 0.32839999), 60, 10)
        ), 0.1);
        /// <summary>
        /// Same layout as the small cutter, keyed on 0.15. It is the middle cutter, so it takes
        /// part in every interpolation DT performs.
        /// </summary>
        private static readonly XAU MediumCutter = new XAU(Table(
            new CAU(new KAU(-0.0001, 0.00435, -0.07005, 0.556), new KAU(-8.541e-05, 0.00270624, -0.03356458, 0.32864374), 30, 11),
            new CAU(new KAU(-6.66e-06, 0.00053, -0.01798333, 0.3405), new KAU(0.00035833, -0.00733749, 0.04149166, 0.1536875), 35, 11),
            new CAU(new KAU(-2.916e-05, 0.00166666, -0.03615416, 0.44625), new KAU(-1.041e-05, 0.00153124, -0.02968958, 0.36376875), 40, 11),
            new CAU(new KAU(-0.00019083, 0.00923, -0.15210916, 1.05495), new KAU(-5.416e-05, 0.00218749, -0.03129583, 0.38346249), 45, 11),
            new CAU(new KAU(-0.00022666, 0.01128, -0.18945333, 1.2893), new KAU(-1.041e-05, 0.00093124, -0.01778958, 0.34746874), 50, 11),
            new CAU(new KAU(3.583e-05, -0.00139333, 0.01168083, 0.25554999), new KAU(-0.00016666, 0.00533333, -0.05683333, 0.45966666), 55, 11),
            new CAU(new KAU(-1.833e-05, 0.00109333, -0.02538833, 0.4379), new KAU(-8.333e-05, 0.003, -0.03541666, 0.3975), 60, 11)
        ), Table(
            new CAU(new KAU(-9.999e-05, 0.00409999, -0.06179999, 0.48199999), new KAU(-5.833e-05, 0.00194999, -0.02494166, 0.28104999), 30, 10),
            new CAU(new KAU(-1.666e-05, 0.00096666, -0.02278333, 0.33783333), new KAU(-4.583e-05, 0.00127499, -0.01430416, 0.24537499), 35, 10),
            new CAU(new KAU(-3.148e-05, 0.00172222, -0.03476111, 0.40508518), new KAU(-4.25e-05, 0.001955, -0.0286275, 0.324775), 40, 10),
            new CAU(new KAU(-2.098e-05, 0.00119259, -0.02702962, 0.39445679), new KAU(-2.249e-05, 0.00128499, -0.02121749, 0.32177499), 45, 10),
            new CAU(new KAU(-1.296e-05, 0.00078888, -0.02018333, 0.37461481), new KAU(5.666e-05, -0.00069, -0.00304666, 0.27519999), 50, 10),
            new CAU(new KAU(-1.234e-05, 0.00071296, -0.01750925, 0.36076543), new KAU(-0.00013333, 0.00394999, -0.03871666, 0.36269999), 55, 10),
            new CAU(new KAU(-9.25e-06, 0.00058333, -0.01505555, 0.34585185), new KAU(-0.00013333, 0.00409999, -0.04126666, 0.37399999), 60, 10)
        ), 0.15);
        /// <summary>
        /// Same layout again, keyed on 0.2. It is the upper end of the pair used for every diameter
        /// above 0.15.
        /// </summary>
        private static readonly XAU LargeCutter = new XAU(Table(
            new CAU(new KAU(3.333e-05, -0.0013, 0.00686666, 0.24719999), new KAU(-1.666e-05, 0.00119999, -0.02598333, 0.37079999), 30, 11),
            new CAU(new KAU(6.66e-06, -0.00024333, -0.00468999, 0.29779999), new KAU(-3.541e-05, 0.00213125, -0.03651458, 0.41331875), 35, 11),
            new CAU(new KAU(-3.916e-05, 0.00223666, -0.04895416, 0.58125), new KAU(-0.00010416, 0.0036875, -0.04889583, 0.4843125), 40, 11),
            new CAU(new KAU(-2.75e-05, 0.00161333, -0.03862916, 0.55975), new KAU(-0.00082291, 0.02303124, -0.21792708, 0.99171874), 45, 11),
            new CAU(new KAU(-0.00027583, 0.01371666, -0.2305175, 1.56785), new KAU(-9.374e-05, 0.00315624, -0.03765624, 0.46009374), 50, 11),
            new CAU(new KAU(-2.5e-05, 0.00138333, -0.03129166, 0.525), new KAU(-7.5e-05, 0.00285, -0.036525, 0.46375), 55, 11),
            new CAU(new KAU(-1e-05, 0.00069, -0.02064, 0.4756), new KAU(-0.00016249, 0.00499999, -0.05223749, 0.49689999), 60, 11)
        ), Table(
            new CAU(new KAU(-7.083e-05, 0.00299999, -0.05017916, 0.47974999), new KAU(5.83e-06, 0.000465, -0.01571583, 0.306025), 30, 10),
            new CAU(new KAU(-7.4e-06, 0.00044999, -0.01442777, 0.32361481), new KAU(-3.916e-05, 0.00218499, -0.03340083, 0.36467499), 35, 10),
            new CAU(new KAU(-3.888e-05, 0.00215555, -0.04497222, 0.51783333), new KAU(1.083e-05, 0.00068499, -0.02105083, 0.367575), 40, 10),
            new CAU(new KAU(-2.839e-05, 0.00158148, -0.03539629, 0.49699382), new KAU(-3.333e-05, 0.00145, -0.02251666, 0.3775), 45, 10),
            new CAU(new KAU(-1.728e-05, 0.00098148, -0.02422962, 0.4477716), new KAU(-1.833e-05, 0.00106, -0.01657166, 0.35585), 50, 10),
            new CAU(new KAU(-1.728e-05, 0.00096481, -0.02241296, 0.43260493), new KAU(1.666e-05, 0.00029999, -0.01091666, 0.34199999), 55, 10),
            new CAU(new KAU(-1.728e-05, 0.00099259, -0.02294074, 0.43704938), new KAU(-6.666e-05, 0.00209999, -0.02173333, 0.35509999), 60, 10)
        ), 0.2);

        /// <summary>
        /// Hypoid face hobbed gear virtual accuracy wrt hand face cutter diameter and blade angle, pressure angle and accuracy grade.
        /// </summary>
        /// <param name="cutterDiameter">Face Hobbed Hand Face Cutter Diameter.</param>
        /// <param name="bladeAngle">Face Hobbed Hand Face Cutter Blade Angle.</param>
        /// <param name="pressureAngle">Face Hobbed Tooth Pressure Angle.</param>
        /// <param name="accuracyGrade">Face Hobbed Tooth Accuracy Grade.</param>
        /// <returns>Face Hobbed Virtual Accuracy</returns>
        public static double DT(double cutterDiameter, double bladeAngle, int pressureAngle, int accuracyGrade)
        {
            // An exact match with a reference diameter returns that cutter's result directly, with
            // no interpolation. So 0.15 is handled here and never reaches the strict comparison
            // below.
            if (cutterDiameter == 0.1) return SmallCutter.UT(bladeAngle, pressureAngle, accuracyGrade);
            if (cutterDiameter == 0.15) return MediumCutter.UT(bladeAngle, pressureAngle, accuracyGrade);
            if (cutterDiameter == 0.2) return LargeCutter.UT(bladeAngle, pressureAngle, accuracyGrade);
            // After the branch, a holds the smaller-diameter cutter of the pair and b the larger
            // one.
            XAU a;
            XAU b;
            // Diameters below 0.15, including those below 0.1, use the small and medium cutters.
            // Every other diameter, including those above 0.2, uses the medium and large cutters.
            // Values outside 0.1 to 0.2 are therefore extrapolated along the nearest pair's line
            // rather than clamped.
            if (cutterDiameter < 0.15)
            {
                a = SmallCutter;
                b = MediumCutter;
            }
            else
            {
                a = MediumCutter;
                b = LargeCutter;
            }
            // Both cutters get the same blade angle, pressure angle and accuracy grade, so c and d
            // differ only through the cutter diameter.
            double c = a.UT(bladeAngle, pressureAngle, accuracyGrade);
            double d = b.UT(bladeAngle, pressureAngle, accuracyGrade);
            // Linear interpolation on the cutters' DT values. With a.DT of 0.1 and b.DT of 0.15, a
            // diameter of 0.125 gives a factor of 0.5, so c = 0.30 and d = 0.40 yield 0.35. A
            // diameter of 0.05 gives a factor of -1 and yields 0.20, extending the line below the
            // small cutter.
            double e = c + (d - c) * (cutterDiameter - a.DT) / (b.DT - a.DT);
            return e;
        }

        /// <summary>
        /// Builds one table by passing each row to FAU.DT in the order the rows are listed, so the
        /// table sees them in ascending order of their 30 to 60 value. With no rows it returns an
        /// empty FAU.
        /// </summary>
        private static FAU Table(params CAU[] rows)
        {
            FAU table = new FAU();
            foreach (CAU row in rows)
            {
                table.DT(row);
            }
            return table;
        }
    }
}
