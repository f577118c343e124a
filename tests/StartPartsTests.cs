using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    // The parts of the first commit that only a start step reaches: the gear drawing's DXF model, the bevel flank export,
    // the bevel optimisers, the micro geometry's duty cycle, and the planet circle of a new planetary train.
    public class StartPartsTests
    {
        // The exit code of the start with the arguments, and what it prints (its errors after its output).
        private static (int, string) Started(params string[] args)
        {
            TextWriter console = Console.Out, error = Console.Error;
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetError(output);
            try
            {
                return (Program.Main(args), output.ToString());
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(error);
            }
        }

        private static string Run(params string[] args)
        {
            var (code, output) = Started(args);
            Assert.True(code == 0, output);
            return output;
        }

        private static string NewDesign(string kind)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Run("new", kind, path);
            return path;
        }

        private static double[] Printed(string output, string label) =>
            output.Split('\n').Where(l => l.TrimStart().StartsWith(label + " ")).Select(l => double.Parse(l.Substring(l.IndexOf('=') + 1).Trim(), CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void TheGearDrawingsDxfModelHoldsTheOutlinesOfEachTooth()
        {
            // ERM.LXAT: each of the pinion's 31 teeth adds the outlines of both its flanks (involute, fillet, root and tip) in mm;
            // the first, the involute, runs from the tip circle d_a = 82.218 mm to the root form circle d_Ff = 73.861 mm; the
            // third, the root, lies on the root circle d_f = 71.999 mm (72.312 mm, where the rack's tip arc was cut in half).
            string design = Iso6336RatingTests.Example(), pinion = Run(design, "Gears", "Pinion");
            Assert.Equal(0, Run(design, "Gears", "Pinion", "dxf").Split('\n').Count(l => l.StartsWith("[DxfLwPolyline]")) % 31);
            double[] Diameters(string outline) =>
                Printed(outline, "X").Zip(Printed(outline, "Y"), (a, b) => Math.Sqrt(a * a + b * b) * 2e-3).ToArray();
            double[] radii = Diameters(Run(design, "Gears", "Pinion", "dxf", "0", "Vertices"));
            Assert.Equal(double.Parse(Run(design, "Gears", "Pinion", "Root Form Diameter").Split('\n')[1], CultureInfo.InvariantCulture), radii.Min(), 9);
            Assert.Equal(Printed(pinion, "Tip Diameter [d<sub>a</sub>]")[0], radii.Max(), 9);
            Assert.All(Diameters(Run(design, "Gears", "Pinion", "dxf", "2", "Vertices")), d => Assert.Equal(Printed(pinion, "Root Diameter")[0], d, 9));
        }

        [Fact]
        public void APinionSpecifiedByItsPinionTypeCutterIsDrawnWithoutALineAcrossItsTooth()
        {
            // The example pinion specified by a pinion-type cutter (made from its basic rack, of 10000 teeth, for which WSU joins
            // the main profile's end, JR, to the fillet's start): its involute (outline 0) runs from the tip corner (d_a 82.2184 mm)
            // down to the form circle (d_Ff 73.8384 mm), where the fillet (1) starts and runs down to the root (d_f 71.9992 mm).
            // The involute ran up from the form circle, so a 5-point line ran from the tip corner across the tooth to the form point.
            string[] pinion = { Iso6336RatingTests.Example(), "Gears", "Pinion", "set", "PYFT", "PinionTypeCutter", "dxf" };
            double[] Diameters(string outline) => Printed(outline, "X").Zip(Printed(outline, "Y"), (a, b) => 2 * Math.Sqrt(a * a + b * b)).ToArray();
            double[] involute = Diameters(Run(pinion.Concat(new[] { "0", "Vertices" }).ToArray()));
            double[] fillet = Diameters(Run(pinion.Concat(new[] { "1", "Vertices" }).ToArray()));
            Assert.Equal(82.2184, involute[0], 4);
            Assert.Equal(73.8384, involute.Last(), 4);
            Assert.Equal(involute.Last(), fillet[0], 9);
            Assert.All(fillet, d => Assert.InRange(d, 71.9992 - 1e-4, fillet[0] + 1e-9));
        }

        [Fact]
        public void TheBevelFlankExportWritesTheFourFlanksBetweenTheConeDistances()
        {
            // ODD.FWMT of a new spiral set's pinion on the CALLEMEX method: the four flank files, each a 7 x 9 grid of points (mm)
            // with unit normals, across the face from the inner cone distance A_o - F = 143.579 - 20 = 123.579 mm to the heel.
            // Each wheel file holds its named flank: developed onto its cone (about x), its mid row runs on an arc about the
            // cutter centre, of the outside blade's radius on the concave flank (80.2 mm) and the inside blade's on the convex
            // (72.8 mm), R_c 76.2 mm between them (the two were once swapped).
            string design = NewDesign("SpiralBevelGearSetDesign"), folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                string output = Run(design, "BevelManufacturing", "set", "WTET", "CALLEMEX", "PTET", "0", "flanks", folder);
                Assert.Equal(new[] { "Pinion Concave.txt", "Wheel Convex.txt", "Pinion Convex.txt", "Wheel Concave.txt" }.Select(name => Path.Combine(folder, name)),
                    output.Split('\n').Where(l => l.StartsWith("  ")).Select(l => l.Trim()));
                string set = Run(design);
                double outer = Printed(set, "Wheel Outer Cone Distance [A<sub>o</sub>]")[0], cutter = Printed(set, "Cutter Radius [R<sub>c</sub>]")[0] * 1000;
                foreach (string file in Directory.GetFiles(folder))
                {
                    double[][] rows = File.ReadLines(file).Where(l => char.IsDigit(l[0])).Select(l => l.Replace(" mm", "").Split(' ').Select(w => double.Parse(w, CultureInfo.InvariantCulture)).ToArray()).ToArray();
                    Assert.Equal(63, rows.Length);
                    // The pinion's convex (coast) settings solve since the wheel is rolled at its mean point (they had no
                    // root, and its points were NaN, while it was rolled 3 mm toward its toe).
                    Assert.All(rows, r => Assert.Equal(1, Math.Sqrt(r[5] * r[5] + r[6] * r[6] + r[7] * r[7]), 5));
                    double[] apex = rows.Select(r => Math.Sqrt(r[2] * r[2] + r[3] * r[3] + r[4] * r[4])).ToArray();
                    Assert.Equal((outer - 0.02) * 1000, apex.Min(), 1);
                    Assert.InRange(apex.Max(), outer * 1000 - 1, outer * 1000 + 1);
                    if (Path.GetFileName(file).StartsWith("Wheel"))
                    {
                        double[][] d = rows.Skip(27).Take(9).Select(r =>
                        {
                            double a = Math.Sqrt(r[2] * r[2] + r[3] * r[3] + r[4] * r[4]), phi = Math.Atan2(r[4], -r[3]) * Math.Sqrt(1 - r[2] * r[2] / (a * a));
                            return new[] { a * Math.Cos(phi), a * Math.Sin(phi) };
                        }).ToArray();
                        double Side(int i, int j) => Math.Sqrt(Math.Pow(d[i][0] - d[j][0], 2) + Math.Pow(d[i][1] - d[j][1], 2));
                        double radius = Side(0, 4) * Side(4, 8) * Side(8, 0) / 2 / Math.Abs((d[4][0] - d[0][0]) * (d[8][1] - d[0][1]) - (d[4][1] - d[0][1]) * (d[8][0] - d[0][0]));
                        Assert.InRange((radius - cutter) * (file.EndsWith("Concave.txt") ? 1 : -1), 2, 6);
                    }
                }
            }
            finally
            {
                File.Delete(design);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheSpiralBevelSetsOptimiserIsRefusedByTheLicence()
        {
            // The design's optimiser of its duty cycle's rating (WFU.ZHL: SAG) is made and runs the strength optimisation, whose
            // licence check the stand-in refuses; a single load case has no duty cycle to optimise.
            string design = NewDesign("SpiralBevelGearSetDesign");
            try
            {
                var (code, output) = Started(design, "rate", "104.72", "100", "1e7", "157.08", "50", "1e8", "optimise");
                Assert.Equal(1, code);
                Assert.Contains("optimise: GearSetOptimisation is not licensed.", output);
                Assert.Equal(2, Started(design, "rate", "104.72", "100", "1e7", "optimise").Item1);
            }
            finally
            {
                File.Delete(design);
            }
        }

        [Fact]
        public void TheMicroGeometrysDutyCycleRatesItsLoadCases()
        {
            // 'rate' at the micro geometry makes each load case's loaded tooth contact (NDU) and their duty cycle (LQM): the pinion
            // runs 1e7 + 1e8 cycles, the wheel 1.1e8 x 31 / 41; its rating is the design's duty cycle rating of those load cases.
            string design = Iso6336RatingTests.Example();
            string[] cases = { "rate", "104.72", "100", "1e7", "157.08", "50", "1e8" };
            string micro = Run(new[] { design, "MicroGeometry" }.Concat(cases).ToArray());
            string own = Run(new[] { design }.Concat(cases).Concat(new[] { "Pinion" }).ToArray());
            double[] cycles = Printed(micro, "Cycles");
            Assert.Contains(1.1e8, cycles);
            Assert.Contains(cycles, c => Math.Abs(c - 1.1e8 * 31 / 41) < 1e-3);
            double contact = Printed(micro, "Contact Safety Factor for Fatigue").Where(s => !double.IsInfinity(s)).Min();
            Assert.InRange(contact, 1.4, 1.6);
            Assert.Contains(contact, Printed(own, "Contact Safety Factor for Fatigue"));
        }

        [Fact]
        public void ANewPlanetaryTrainsPlanetCircleComesFromItsCentreDistances()
        {
            // SDM.BYXT when the train is made: the planet circle is the sum of the meshes' centre distances, sun to planet
            // (23 + 22) 3.3 mm / 2 and planet to annulus (67 - 22) 3.3 mm / 2, 148.5 mm (it was 50 mm), so the three planets
            // (tip 83.16 mm) have room: 148.5 mm sin 60 deg = 128.6 mm.
            string design = NewDesign("CylindricalGearPlanetaryTrainDesign");
            try
            {
                double[] centres = Printed(Run(design, "Cylindrical Meshes"), "Centre Distance [a']");
                Assert.Equal(new[] { 0.07425, 0.07425 }, centres.Select(a => Math.Round(a, 9)));
                double circle = Printed(Run(design, "Gears", "Planet", "KNL"), "Planet Diameter")[0];
                Assert.Equal(centres.Sum(), circle, 12);
                Assert.True(circle * Math.Sin(Math.PI / 3) > Printed(Run(design, "Gears", "Planet"), "Tip Diameter [d<sub>a</sub>]")[0]);
            }
            finally
            {
                File.Delete(design);
            }
        }

        [Fact]
        public void ABevelPinionConfigsReplacedMeasurementBorderStillRenewsItsStatusWhenEdited()
        {
            // QTD.DAMT: a border set in place of the config's own is watched as its own was, so an edit of it renews the
            // config's status: 5 % of the working depth at tip and root is under 0.6 mm, 10 % is not (the status
            // still warned after the edit).
            var design = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var manufacturing = (QMD)design.GetInjection(CALLEMEX.Gears.GearSetModes.BevelManufacturing);
            manufacturing.WTET = CALLEMEX.Gears.GearDesigns.Conical.ConicalMachineSettingCalculationMethods.CALLEMEX;
            ODD pinion = manufacturing.PTET[0];
            pinion.DAMT = new TDD(pinion.DAMT);
            Assert.Contains("Measurement Border for", pinion.Status.ToString());
            pinion.DAMT.PercentOfWorkingDepthAtTip = pinion.DAMT.PercentOfWorkingDepthAtRoot = 0.1;
            Assert.DoesNotContain("Measurement Border for", pinion.Status.ToString());
        }
    }
}
