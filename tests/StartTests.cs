using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CALLEMEX.Tests
{
    public class StartTests
    {
        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, Program.Main(args));
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        // Writes a new design of the kind through the start, loads it back, takes the steps and returns what it prints.
        private static string NewAndShown(string kind, params string[] steps)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                Run("new", kind, path);
                return Run(new[] { path }.Concat(steps).ToArray());
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Runs the start, which is to fail, and returns its exit code and what it wrote to the error stream.
        private static (int, string) Failed(params string[] args)
        {
            TextWriter console = Console.Out, error = Console.Error;
            var reason = new StringWriter();
            Console.SetOut(TextWriter.Null);
            Console.SetError(reason);
            try
            {
                return (Program.Main(args), reason.ToString());
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(error);
            }
        }

        private static double Printed(string output, string label)
        {
            string line = output.Split('\n').First(l => l.TrimStart().StartsWith(label + " "));
            return double.Parse(line.Substring(line.IndexOf('=') + 1).Trim(), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void SetStepTurnsOnTheRoughHobsCustomBladeWhichTheCutterSimulationCuts()
        {
            string output = NewAndShown("CylindricalGearPairDesign", "Cylindrical Gear Set Manufacturing Configuration", "NTGT", "Pinion",
                "cutter", "rough", "set", "Rough Cutter/Specify Custom Blade Shape?", "True", "Rough Cutter Simulation");
            Assert.Contains("Rough: Custom main blade specified.", output);
        }

        [Fact]
        public void ASplineEdgedHobWhoseEdgeTurnsBackCutsTheArcHobsRoot()
        {
            string Cut(params string[] edge) => Run(new[] { Iso6336RatingTests.Example(), "Cylindrical Gear Set Manufacturing Configuration", "NTGT", "Pinion",
                "cutter", "rough", "cutter", "finish" }.Concat(edge).Concat(new[] { "WJET" }).ToArray());
            // The Catmull-Rom edge at blade control distance 0.225 mm, protuberance 69.6 um, turns past vertical and back by 2.6 um
            // near the blade: each hob piece's cutting range keeps the side that cuts (the pieces run from the hob's tip up), and
            // each cut is turned by its first step, not by its ends (d_f 82.2 mm, or 'Unable to calculate gear shape').
            string spline = Cut("set", "Rough Cutter/Hob Edge Type", "CatmullRomSpline", "set", "Rough Cutter/Blade Control Distance", "0.000225",
                "set", "Rough Cutter/Protuberance", "0.0000696");
            Assert.Equal(Printed(Cut(), "Root Diameter [d<sub>f</sub>]"), Printed(spline, "Root Diameter [d<sub>f</sub>]"), 6);
        }

        [Fact]
        public void NewCylindricalPairIsWrittenLoadedBackAndPrinted()
        {
            string output = NewAndShown("CylindricalGearPairDesign");
            // The set's manufacturing configuration prints first, with its meshes' virtual gears; the pinion's own values
            // print under its configuration's design, the mesh's after the configuration.
            output = output.Substring(output.IndexOf("\n          Design = Pinion"));
            // The new pair: 31 and 41 teeth, 20 deg pressure angle, 25 deg helix, centre distance 90 mm;
            // the module is fitted so the profile shift sum lies in its limits, and the pinion has none.
            // The pinion prints first: d = z mn / cos(beta), d_a = d + 2 mn, d_b = d cos(alpha_t) with
            // tan(alpha_t) = tan(alpha_n) / cos(beta); the mesh: inv(alpha_wt) = inv(alpha_t) +
            // 2 sum(x) tan(alpha_n) / (z1 + z2) with cos(alpha_wt) = a0 cos(alpha_t) / a.
            double module = Printed(output, "Normal Module [m<sub>n</sub>]");
            double helix = 25 * Math.PI / 180, pressureAngle = 20 * Math.PI / 180, d = 31 * module / Math.Cos(helix);
            double transverse = Math.Atan(Math.Tan(pressureAngle) / Math.Cos(helix));
            double working = Math.Acos(72 * module / Math.Cos(helix) / 2 * Math.Cos(transverse) / 0.09);
            Func<double, double> involute = angle => Math.Tan(angle) - angle;
            Assert.Equal(d, Printed(output, "Reference Diameter [d]"), 12);
            Assert.Equal(d + 2 * module, Printed(output, "Tip Diameter [d<sub>a</sub>]"), 12);
            Assert.Equal(d * Math.Cos(transverse), Printed(output, "Base Diameter [d<sub>b</sub>]"), 12);
            Assert.Equal((involute(working) - involute(transverse)) * 72 / (2 * Math.Tan(pressureAngle)),
                Printed(output, "Sum of Profile Shift Coefficients [&Sigma;x]"), 9);
            // The mesh: speed ratio z1 / z2, torque ratio z2 / z1; 31 and 41 have no common factor, so
            // the hunting tooth factor is 1 / 41.
            Assert.Equal(31.0 / 41, Printed(output, "Speed Ratio A to B"), 12);
            Assert.Equal(41.0 / 31, Printed(output, "Torque Ratio A to B"), 12);
            Assert.Equal(1.0 / 41, Printed(output, "Hunting Tooth Factor"), 12);
        }

        [Fact]
        public void NewCylindricalPairIsRatedOverADutyCycleAndItsFaceWidthIsSetForTheSafetyFactors()
        {
            string output = NewAndShown("CylindricalGearPairDesign", "rate", "104.72", "100", "1e7", "157", "50", "1e8",
                "Set Face Widths For Specified Safety Factors");
            // The button narrows the set's face width b; the first load case's pinion then has the nominal root stress
            // sigma_F0 = F_t / (b m_n) Y_F Y_S Y_beta (ISO 6336-3), F_t = 2 T / d, Y_beta = 1 - eps_beta beta / 120 deg,
            // eps_beta = b sin(beta) / (pi m_n).
            double module = Printed(output, "Normal Module [m<sub>n</sub>]"), b = Printed(output, "Face Width");
            double helix = 25 * Math.PI / 180, d = 31 * module / Math.Cos(helix);
            double helixFactor = 1 - b * Math.Sin(helix) / (Math.PI * module) * 25 / 120;
            Assert.InRange(b, 0.001, 0.019);
            Assert.Equal(2 * 100 / d / (b * module) * Printed(output, "Form Factor [Y<sub>F</sub>]") * Printed(output, "Stress Correction Factor [Y<sub>S</sub>]") * helixFactor,
                Printed(output, "Nominal Tooth Root Stress [&sigma;<sub>F0</sub>]"), 3);
        }

        [Fact]
        public void ANewTrainsRatingLoadsEveryMeshWithTheSunsTorqueSharedByItsPlanets()
        {
            // A new train (sun 23, three planets 22, annulus -67, m_n 3.3 mm, alpha_n 22.5 deg, b 40 mm) rated at its manufacturing
            // configuration: the sun's 100 N m is shared by its three planets, each passing F_t = 2 (100/3) / 0.0759 = 878.3 N on to
            // the annulus. ISO 6336-2: sigma_H = Z_B,D Z_H Z_E Z_eps sqrt(F_t (u + 1) / (d_1 b u)) sqrt(K_V K_Hbeta K_Halpha), d_1 the
            // planet's 72.6 mm, u 23/22 and -67/22 (internal: Z_D 1); the sun's Z_D from its tip d_a 78.54 and the planet's 83.16 mm.
            // Before, the first mesh alone took the 100 N m and the other planets and the annulus were not rated (S_H Infinity).
            string output = NewAndShown("CylindricalGearPlanetaryTrainDesign", "Cylindrical Gear Set Manufacturing Configuration", "rate", "104.72", "100", "1e7", "Rating", "Gear Mesh Ratings");
            var meshes = Regex.Split(output, "^\\[", RegexOptions.Multiline).Skip(1).ToDictionary(m => m.Substring(0, m.IndexOf(']')));
            double Of(string mesh, string gear, string label) => Printed(meshes[mesh].Substring(meshes[mesh].IndexOf("[" + gear + "]")), label);
            double alpha = Math.PI / 8, ft = 2 * 100.0 / 3 / 0.0759, zH = Math.Sqrt(2 / (Math.Cos(alpha) * Math.Sin(alpha))), zE = Math.Sqrt(206e9 / 0.91 / (2 * Math.PI));
            Func<double, double, double> roll = (da, z) => Math.Sqrt(Math.Pow(da / (z * 0.0033 * Math.Cos(alpha)), 2) - 1);
            double Stress(string mesh, double u, double z) => z * zH * zE * Math.Sqrt((4 - Printed(meshes[mesh], "Transverse Contact Ratio [&epsilon;<sub>&alpha;</sub>]")) / 3 * ft * (u + 1) / (0.0726 * 0.04 * u)
                * Printed(meshes[mesh], "Dynamic Factor [K<sub>V</sub>]") * Printed(meshes[mesh], "Face Load Factor (Contact) [K<sub>H&beta;</sub>]") * Printed(meshes[mesh], "Transverse Load Factor (Contact) [K<sub>H&alpha;</sub>]"));
            double epsilon = Printed(meshes["Sun to Planet (0 °)"], "Transverse Contact Ratio [&epsilon;<sub>&alpha;</sub>]");
            double zD = Math.Tan(alpha) / Math.Sqrt((roll(0.07854, 23) - 2 * Math.PI / 23) * (roll(0.08316, 22) - (epsilon - 1) * 2 * Math.PI / 22));
            foreach (string angle in new[] { "0", "120", "240" })
            {
                string sun = "Sun to Planet (" + angle + " °)", annulus = "Planet to Annulus (" + angle + " °)", planet = "Planet (" + angle + " °)";
                Assert.Equal(ft, Printed(meshes[sun], "Nominal Tangential Load [F<sub>t nom</sub>]"), 9);
                Assert.Equal(ft, Printed(meshes[annulus], "Nominal Tangential Load [F<sub>t nom</sub>]"), 9);
                Assert.Equal(Stress(sun, 23.0 / 22, zD) / 1e6, Of(sun, "Sun", "Calculated Contact Stress [&sigma;<sub>H</sub>]") / 1e6, 6);
                Assert.Equal(Stress(annulus, -67.0 / 22, 1) / 1e6, Of(annulus, "Annulus", "Calculated Contact Stress [&sigma;<sub>H</sub>]") / 1e6, 6);
                // AGMA 2101: P_az goes as n d_w (d_w1 sigma_HP / Z_E)^2, n d_w the same on both gears, so the annulus's is the planet's times
                // (S_H annulus / S_H planet)^2 (1.12945), positive; it was negative, scaled by the annulus's signed d_w.
                string agma = meshes[annulus].Substring(meshes[annulus].IndexOf("(AGMA 2101-D04)]"));
                double Agma(string gear, string label) => Printed(agma.Substring(agma.IndexOf("[" + gear + "]")), label);
                foreach (string power in new[] { "Pitting Resistance Power Rating [P<sub>az</sub>]", "Allowable Transmitted Power for Pitting Resistance at Unity Service Factor [P<sub>azu</sub>]" })
                    Assert.Equal(Agma(planet, power) * Math.Pow(Agma("Annulus", "Contact Safety Factor for Fatigue [S<sub>H</sub>]") / Agma(planet, "Contact Safety Factor for Fatigue [S<sub>H</sub>]"), 2), Agma("Annulus", power), 6);
                foreach (var (mesh, gear) in new[] { (sun, "Sun"), (sun, planet), (annulus, planet), (annulus, "Annulus") })
                {
                    Assert.InRange(Of(mesh, gear, "Contact Safety Factor for Fatigue [S<sub>H</sub>]"), 1, 10);
                    Assert.Equal(Of(mesh.Replace(angle + " °", "0 °"), gear.Replace(angle + " °", "0 °"), "Contact Safety Factor for Fatigue [S<sub>H</sub>]"), Of(mesh, gear, "Contact Safety Factor for Fatigue [S<sub>H</sub>]"));
                }
            }
        }

        [Fact]
        public void ATrainsPlanetAnnulusMeshTakesItsFrictionAndEfficiencyOnTheInternalMesh()
        {
            // The new train's planet-annulus mesh (22 and -67 teeth, alpha 22.5 deg, d_w 72.6 and 221.1 mm), rated as above. ISO/TR 14179-2 by
            // hand: mu = 0.048 (w / (v_sum rho_red))^0.2 (eta_M in cP)^-0.05 Ra^0.25, the load floor w 150 N/mm, v_sum = 2 v sin alpha at the pitch line
            // velocity 3.974124 m/s, rho_red = rho_1 rho_2 / (rho_2 - rho_1) = 20.683 mm (d_w sin(alpha) / 2 each), Ra 0.5 um; the efficiency
            // 1 - f_m H_v. Before, the flash temperature took the gear ratio signed (NaN, so friction 1), the working pitch diameters the sum of the
            // unsigned tooth counts (36.70 mm) and the tooth loss factor |z| (0.3116 where the mesh's H_v is 0.08587): efficiency 0.688.
            string output = NewAndShown("CylindricalGearPlanetaryTrainDesign", "Cylindrical Gear Set Manufacturing Configuration", "rate", "104.72", "100", "1e7", "Rating", "Gear Mesh Ratings");
            string mesh = Regex.Split(output, "^\\[", RegexOptions.Multiline).Single(m => m.StartsWith("Planet to Annulus (0 °)]"));
            double alpha = Math.PI / 8, rho1 = 36.3 * Math.Sin(alpha), rho2 = 110.55 * Math.Sin(alpha);
            double mu = 0.048 * Math.Pow(150 / (2 * 3.974124 * Math.Sin(alpha) * rho1 * rho2 / (rho2 - rho1)), 0.2)
                * Math.Pow(1000 * Printed(mesh, "Lubricant Dynamic Viscosity at Tooth Temperature [&eta;<sub>M</sub>]"), -0.05) * Math.Pow(0.5, 0.25);
            Assert.InRange(Printed(mesh, "Average Flash Temperature [&Theta;<sub>flm</sub>]"), 0, 100);
            Assert.Equal(mu, Printed(mesh, "Mesh Coefficient of Friction (ISO/TR 14179-2:2001)"), 9);
            Assert.InRange(Printed(mesh, "Mesh Coefficient of Friction (ISO TC60)"), 0, 0.1);
            Assert.InRange(Printed(mesh, "Mesh Coefficient of Friction (O'Donoghue and Cameron)"), 0, 0.1);
            Assert.Equal(1 - Printed(mesh, "Mesh Coefficient of Friction [f<sub>m</sub>]") * Printed(mesh, "Load Losses Factor [H<sub>v</sub>]"), Printed(mesh, "Mesh Efficiency"), 12);
        }

        [Fact]
        public void TheDrawingStepListsTheDrawingsAndDrawsTheMeshAtTwoPhases()
        {
            // The example pair's mesh drawn by name at a phase with its operating pitch circles: d_w1 = 2 a z1 / (z1 + z2) = 77.5 mm and
            // d_w2 = 102.5 mm (a 90 mm, 31/41 teeth), touching at the pitch point; from phase 0 to 0.5 the pinion turns pi / 31 and the
            // wheel -pi / 41, half a pitch each, the same pitch-line travel (3.92699 mm) the two opposite ways.
            string design = Iso6336RatingTests.Example();
            Assert.Contains("Pinion to Wheel PHASE: Line of Action (on), Operating Pitch Circles, ", Run(design, "drawing"));
            double[] At(string phase, string label) => Run(design, "drawing", "Pinion to Wheel", phase, "Operating Pitch Circles", "Content", "Elements").Split('\n')
                .Where(l => l.TrimStart().StartsWith(label + " = ")).Select(l => double.Parse(l.Substring(l.IndexOf('=') + 1), CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(new[] { 0.03875, 0.05125 }, At("0", "Radius"));
            Assert.Equal(0.03875 + 0.05125, Printed(Run(design, "drawing", "Pinion to Wheel", "0", "Operating Pitch Circles", "Content", "Elements", "3", "Centre"), "X"), 12);
            double[] turned = At("0.5", "Rotation").Zip(At("0", "Rotation"), (b, a) => b - a).ToArray();
            Assert.Equal(Math.PI / 31, turned[0], 12);
            Assert.Equal(-Math.PI / 41, turned[1], 12);
            // At phase 0 the pinion's tooth 0 (drawn about +y) faces the wheel on the line of centres, the wheel's space it.
            Assert.Equal(-Math.PI / 2, At("0", "Rotation")[0], 12);
            Assert.Equal(Math.PI / 2 + Math.PI / 41, At("0", "Rotation")[1], 12);
            // Each gear is drawn as its teeth, with the tooth options on by default when none is named: the wheel's first tooth carries its base circle.
            Assert.Contains("Text = Base Diameter = 95.3331 mm", Run(design, "drawing", "Pinion to Wheel", "0", "Content", "Elements", "1", "Elements", "0", "Elements"));
            Assert.Equal((1, "drawing: no drawing Pinion on Design; the drawings are: Pinion Gear, Wheel Gear, Pinion Tooth, Wheel Tooth, Design Meshing PHASE, Pinion to Wheel PHASE\n"),
                Failed(design, "drawing", "Pinion"));
            // A process simulation's drawings are those of its run, which its licence refuses.
            Assert.Equal((1, "drawing: ProcessSimulation is not licensed.\n"), Failed(design, "Cylindrical Gear Set Manufacturing Configuration", "NTGT", "Pinion", "ProcessSimulations", "0", "drawing"));
        }

        [Fact]
        public void AnUnknownDesignTypeOrStepExitsWithTwo()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            TextWriter error = Console.Error;
            try
            {
                Console.SetError(TextWriter.Null);
                File.WriteAllText(path, "<GearSetDesign Type=\"\" Name=\"Design\" />");
                Assert.Equal(2, Program.Main(new[] { path }));
                Run("new", "WormSetDesign", path);
                Assert.Equal(2, Program.Main(new[] { path, "Gears", "Pinion" }));
            }
            finally
            {
                Console.SetError(error);
                File.Delete(path);
            }
        }

        [Fact]
        public void NewStraightBevelSetHasItsConeDistancesFromThePitchCone()
        {
            string output = NewAndShown("StraightBevelGearSetDesign");
            // The new set: 10 and 16 teeth, module 12 mm, face 20 mm, shaft angle 90 deg, so the wheel
            // pitch angle is atan(16 / 10), Ao = D / (2 sin(delta2)) and A = Ao - F / 2.
            double outer = 16 * 0.012 / (2 * Math.Sin(Math.Atan(16.0 / 10.0)));
            Assert.Equal(outer, Printed(output, "Wheel Outer Cone Distance [A<sub>o</sub>]"), 12);
            Assert.Equal(outer - 0.01, Printed(output, "Wheel Mean Cone Distance [A]"), 12);
        }

        [Fact]
        public void NewSpiralBevelSetMeetsItsOwnBladeAngleCheck()
        {
            string output = NewAndShown("SpiralBevelGearSetDesign");
            // The wheel's blades stand at the set's 20 deg pressure angle, the concave one counted negative, each
            // within 5 deg of it, so the new design has no status message.
            Assert.Equal(-20 * Math.PI / 180, Printed(output, "Wheel Outer Blade Angle Concave"), 12);
            Assert.Equal("", output.Split('\n').First(l => l.TrimStart().StartsWith("Design Status =")).Split('=')[1].Trim());
        }

        [Fact]
        public void ASpiralBevelSetsLoadedToothContactIsRatedOnItsManufacturingConfigurationBehindTheLicence()
        {
            // 'rate' at the set's BevelLTCA configuration makes the load case's conical loaded tooth contact (AGU, QGU), which
            // holds the ease-off TCA; its licence check refuses it before it solves.
            string output = NewAndShown("SpiralBevelGearSetDesign", "BevelLTCA", "rate", "104.72", "100", "1e7", "Status", "SZRG", "0", "WBRG");
            Assert.Contains("Conical is not licensed.", output);
        }

        [Fact]
        public void NewKlingelnbergSpiralBevelSetHasItsCrownWheelAndMeanModule()
        {
            string output = NewAndShown("KlingelnbergSpiralBevelSetDesign");
            // The new set: 9 and 54 teeth at 90 deg, mean normal module 10.5 mm, mean spiral angle
            // 30 deg: z_p = z2 / sin(delta2) with tan(delta2) = z2 / z1, m_et = m_n / cos(beta_m).
            Assert.Equal(54 / Math.Sin(Math.Atan(54.0 / 9.0)), Printed(output, "Number of Teeth Of Crown Wheel [z<sub>p</sub>]"), 9);
            Assert.Equal(0.0105 / Math.Cos(Math.PI / 6), Printed(output, "Mean Transverse Module [m<sub>et</sub>]"), 12);
        }

        [Fact]
        public void NewWormSetIsWrittenLoadedBackAndPrinted()
        {
            string output = NewAndShown("WormSetDesign");
            // The new worm set: axial module 8 mm, one start, reference diameter 96 mm, so q = 12,
            // tan(lead angle) = z1 / q and the lead is z1 pi mx.
            Assert.Equal(12.0, Printed(output, "Diameter Factor [q]"), 9);
            Assert.Equal(Math.Atan(1.0 / 12.0), Printed(output, "Reference Lead Angle [&gamma;]"), 12);
            Assert.Equal(Math.PI * 0.008, Printed(output, "Lead [P<sub>z1</sub>]"), 12);
        }

        [Fact]
        public void PlasticAndMetalPlasticPairsPrintTheirVdi2736TemperaturesAndSafetyFactors()
        {
            // The examples in POM (and steel on POM) rated from the start at 10 N m, 1000 rpm, with the set's default oil
            // (VDI 2736: mu 0.04) and the load case's 20 C air, in the default open housing (no R_lambda,G term), ED 1:
            // theta_Fla = 20 + P mu H_V k_Fla / (b z (v m_n)^0.75), P = 1047.2 W, H_V 0.12001, b 20 mm, v = 0.0775 / 2 x 104.72
            // m/s; k_Fla 2100 for POM on POM, 900 for steel on POM (VDI 2736-2). Each POM gear's S_F is sigma_F,lim / sigma_F,
            // the POM curve at its root temperature; S_W = W_zul / W_m, W_zul = 0.15 m_n, W_m = T 2 pi N_L H_V k_w / (b z l_Fl), k_w of
            // the plastic table for oil: 0.12e-6 mm^3/(N m) for POM on POM, 0.02e-6 for POM on steel (pinion: 3.376 um, S_W 100.89).
            string folder = Path.GetDirectoryName(Iso6336RatingTests.Example());
            double power = 10 * 104.72, v = 0.0775 / 2 * 104.72;
            foreach (var (file, gear, z, k, kw) in new[] { ("plastic-gear-pair.xml", "[Pinion]", 31, 2100.0, 0.12e-15), ("metal-plastic-gear-pair.xml", "[Wheel]", 41, 900.0, 0.02e-15) })
            {
                string output = Run(Path.Combine(folder, file), "rate", "104.72", "10", "1e7", "Cylindrical Mesh Ratings", "0", "Mesh Single Flank Rating");
                output = output.Substring(output.IndexOf(gear));
                double mn = Printed(output, "Normal Module [m<sub>n</sub>]"), flank = Printed(output, "Flank Temperature");
                Assert.Equal(20 + power * 0.04 * 0.12001 * k / (20 * z * Math.Pow(v * mn * 1000, 0.75)), flank, 3);
                double root = Printed(output, "Root Temperature"), cycles = Printed(output, "Life Cycles");
                double sigmaF = 30 - 0.22 * root + (4600 - 900 * Math.Pow(root, 0.3)) * Math.Pow(cycles, -1.0 / 3);
                Assert.True(root > flank);
                Assert.Equal(sigmaF * 1e6 / Printed(output, "Tooth Root Stress [&sigma;<sub>F</sub>]"), Printed(output, "Bending Safety Factor for Fatigue [S<sub>F</sub>]"), 6);
                Assert.True(Printed(output, "Contact Safety Factor for Fatigue [S<sub>H</sub>]") > 0);
                double wear = Printed(output, "Torque [T]") * 2 * Math.PI * cycles * 0.12001 * kw / (0.02 * z * Printed(output, "Profile Line Length of The Active Tooth Flank [l<sub>Fl</sub>]"));
                Assert.Equal(0.15 * mn / wear, Printed(output, "Safety Factor (Wear) [S<sub>W</sub>]"), 2);
            }
        }

        [Fact]
        public void TheLubricantStepChoosesTheSetsLubricationDetail()
        {
            // 'lubricant NAME' takes the database's detail as the set's: the POM pair greased rates with the grease's mu 0.09
            // and k_w of POM on POM with grease, 1.2e-6 mm^3/(N m); an unknown name is refused with the names there are.
            string plastic = Path.Combine(Path.GetDirectoryName(Iso6336RatingTests.Example()), "plastic-gear-pair.xml");
            string output = Run(plastic, "lubricant", "VDI 2736 Grease", "rate", "104.72", "10", "1e7", "Cylindrical Mesh Ratings", "0", "Mesh Single Flank Rating");
            Assert.Equal(0.09, Printed(output, "Coefficient of Friction [&mu;]"));
            Assert.Equal(1.2, Printed(output, "Wear Coefficient [k<sub>w</sub>]") * 1e15, 9);
            Assert.Equal(1, Program.Main(new[] { plastic, "lubricant", "Water" }));
        }

        [Fact]
        public void AnLdpFileImportsThroughTheStartIntoThePinionsMicroGeometry()
        {
            string design = Iso6336RatingTests.Example(), path = Path.GetTempFileName();
            string pinion = Run(design, "Gears", "Pinion");
            // The gear lists its form diameters as not reported (DZU), so they are steps, not lines of its print.
            Func<string, double> step = label => double.Parse(Run(design, "Gears", "Pinion", label).Split('\n')[1], CultureInfo.InvariantCulture);
            double db = Printed(pinion, "Base Diameter [d<sub>b</sub>]"), dRoot = step("Root Form Diameter");
            double dTip = step("Tip Form Diameter"), b = Printed(pinion, "Face Width [b]"), d34 = dRoot + 0.75 * (dTip - dRoot);
            // LDP: the profile over the roll angle sqrt((d / db)^2 - 1) 180 / pi, the lead over the face width, both in mm
            // (SI); deviations times the block's scaler 0.001, in mm. The lead is crowned 2 um at the ends.
            Func<double, double> rollAngle = d => Math.Sqrt(d * d / (db * db) - 1) * 180 / Math.PI;
            File.WriteAllLines(path, new[] { "TRACE SI 1 1", $"INVOLUTE {b * 500} 1 0.001 3", $"{rollAngle(dRoot)} 0", $"{rollAngle(d34)} 5",
                $"{rollAngle(dTip)} 10", "END", $"LEAD {rollAngle(d34)} 1 0.001 3", "0 2", $"{b * 500} 0", $"{b * 1000} 2", "END" });
            try
            {
                string lead = Run(design, "ldp", path, "NTGT", "Pinion", "Left Flank", "VUGT", "ReliefOf", "0");
                Assert.Equal(-2e-6, double.Parse(lead.Split('\n')[1], CultureInfo.InvariantCulture), 12);
                // The measured profile over the roll distance sqrt(d^2 - db^2) / 2 takes 5 um off at d34 and 10 um at the tip form.
                string[] profile = Run(design, "ldp", path, "NTGT", "Pinion", "Left Flank", "OUGT", "Measured Data", "Values").Split('\n');
                Func<string, double[]> values = name => profile.Where(l => l.StartsWith("  " + name + " = ")).Select(l => double.Parse(l.Split('=')[1], CultureInfo.InvariantCulture)).ToArray();
                Assert.Equal(new[] { 0, -5e-6, -10e-6 }, values("Y"));
                Assert.Equal(Math.Sqrt(d34 * d34 - db * db) / 2, values("X")[1], 9);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RatingValuesLabelledByTheirUnitCodePrintWhileScuffingAndMicropittingStayLicensed()
        {
            // A UVL in a label's measurement place (UVL.X, F, L, ...) is the value's unit, not a licence feature. The scuffing safety
            // factors and temperatures, which the mesh rating lists as invalid without its licence (ZBG.ERV, CylindricalGearRating),
            // are refused by a step, as micropitting's S_lambda (UVL.X, UVL.RB) is; a value it lists for another reason stays a step.
            string[] rating = { Iso6336RatingTests.Example(), "rate", "104.72", "100", "1e7", "Cylindrical Mesh Ratings", "0", "Mesh Single Flank Rating" };
            string output = Run(rating);
            Assert.True(Printed(output, "Single Stiffness [c']") > 0);
            Assert.DoesNotContain("Micropitting Safety Factor [", output);
            Assert.DoesNotContain("Scuffing Safety Factor - Flash Temperature Method", output);
            Assert.Equal((1, "Scuffing Safety Factor - Flash Temperature Method: CylindricalGearRating is not licensed.\n"),
                Failed(rating.Concat(new[] { "Scuffing Safety Factor - Flash Temperature Method" }).ToArray()));
            Assert.Equal((1, "Micropitting Safety Factor: RB is not licensed.\n"), Failed(rating.Concat(new[] { "Micropitting Safety Factor" }).ToArray()));
            // The unsorted scuffing results the sorted lists are made from (HMUT, TMUT) are refused with them, on the AGMA rating too.
            Assert.Equal((1, "HMUT: CylindricalGearRating is not licensed.\n"), Failed(rating.Concat(new[] { "HMUT" }).ToArray()));
            Assert.Equal((1, "TMUT: CylindricalGearRating is not licensed.\n"),
                Failed(rating.Take(7).Concat(new[] { "AGMA Cylindrical Mesh Single Flank Rating", "TMUT" }).ToArray()));
            Assert.DoesNotContain("Equivalent Misalignment Due To System Deflection", output);
            Assert.Equal("[Double]\n  0\n", Run(rating.Concat(new[] { "Equivalent Misalignment Due To System Deflection" }).ToArray()).Replace("\r", ""));
        }

        [Fact]
        public void SetRefusesAPathThroughALicensedStepAndGivesNullablesAndChoicesTheirValue()
        {
            string design = Iso6336RatingTests.Example();
            // 'LTCA Settings' is refused as a step is (it crashed mono when set walked through it).
            Assert.Equal((1, "set: ShowAllProperties is not licensed.\n"), Failed(design, "set", "LTCA Settings/NKXT", "0.1"));
            // The set's face width (double?) sets both gears'; the roughing method is a choice list of Hobbing and Shaping.
            Assert.Equal(0.025, Printed(Run(design, "set", "Face Width", "0.025", "Gears", "Wheel"), "Face Width [b]"));
            string[] pinion = { design, "Cylindrical Gear Set Manufacturing Configuration", "NTGT", "Pinion", "set", "Roughing Method" };
            Assert.Equal("[CylindricalMftRoughingMethods]\n  Shaping\n", Run(pinion.Concat(new[] { "Shaping", "PEET" }).ToArray()).Replace("\r", ""));
            Assert.Equal((1, "set: Milling is not one of Hobbing, Shaping\n"), Failed(pinion.Concat(new[] { "Milling" }).ToArray()));
            // A path through the finish process simulation is refused as the step to it is (it said 'no Finish Process Simulation').
            Assert.Equal((1, "set: ShapingProcessSimulation is not licensed.\n"), Failed(design, "Cylindrical Gear Set Manufacturing Configuration", "NTGT", "Pinion",
                "cutter", "rough", "cutter", "finish", "Shaping", "set", "Finish Process Simulation/Name", "x"));
        }

        [Fact]
        public void TheAgmaGradersOverridesPrintByTheLabelsOfTheirBaseDeclarations()
        {
            string output = Run(Iso6336RatingTests.Example(), "Gears", "Pinion", "NLUT");
            Assert.True(Printed(output, "Total Cumulative Pitch Deviation [F<sub>p</sub>]") > Printed(output, "Cumulative Pitch Deviation [F<sub>pk</sub>]"));
        }

        [Fact]
        public void LoadErrorsRefusedSimulationsAndBevelDutyCyclesExitWithTheirReason()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"), design = Iso6336RatingTests.Example();
            try
            {
                File.WriteAllText(path, File.ReadAllText(design).Replace("ISOMaterialName=\"Default Material\"", "ISOMaterialName=\"Unobtainium\""));
                Assert.Equal((1, path + ": Attempt to set gear material to null\n"), Failed(path));
                Run("new", "SpiralBevelGearSetDesign", path);
                // An unknown step lists what can follow, skipping the members whose types are the GUI's.
                var (code, reason) = Failed(path, "Nothing");
                Assert.Equal(2, code);
                Assert.Contains("what can follow: Spiral Bevel Gears, ", reason);
                Assert.Equal((1, "rate: a bevel set's manufacturing configuration rates one load case: it has no duty cycle (QMD.NTV)\n"),
                    Failed(path, "BevelLTCA", "rate", "104.72", "100", "1e7", "157", "50", "1e8"));
                File.WriteAllText(path, File.ReadAllText(path).Replace("<GearSetDesign ", "<GearSetDesign JSONFileName=\"not base 64\" "));
                Assert.Equal(1, Failed(path).Item1);
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Equal((1, "Finish Process Simulation: ShapingProcessSimulation is not licensed.\n"), Failed(design, "Cylindrical Gear Set Manufacturing Configuration",
                "NTGT", "Pinion", "cutter", "rough", "cutter", "finish", "Shaping", "Finish Process Simulation"));
        }

        [Fact]
        public void ThePrintLeavesOutWhatTheObjectReachedListsAsInvalidOrHidden()
        {
            // A steel gear's single flank rating lists its wear and, under fatigue, its static safety factors as invalid; the fatigue
            // ones print. The unloaded left flank's rating (IVG: no cycle points) lists all its properties: it prints as its name alone.
            string design = Iso6336RatingTests.Example();
            string mesh = Run(design, "rate", "104.72", "100", "1e7", "Cylindrical Mesh Ratings", "0", "Mesh Single Flank Rating");
            Assert.True(Printed(mesh, "Contact Safety Factor for Fatigue [S<sub>H</sub>]") > 1);
            Assert.DoesNotContain("Safety Factor (Wear)", mesh);
            Assert.DoesNotContain("Static Safety Factor (Contact)", mesh);
            Assert.Contains("Left Flank Rating = CALLEMEX.IVG\n    [Cylindrical Gear Flank Rating]\n  Right Flank Rating",
                Run(design, "rate", "104.72", "100", "1e7", "Gear Ratings", "0").Replace("\r", ""));
            // The bevel cutter hides its point radii under their base names (Cutter.PointRadiusConvex): the wheel rough cutter's
            // own labelled ones (VJD) print once.
            string cutter = NewAndShown("SpiralBevelGearSetDesign", "BevelManufacturing", "Gear Manufacturing Configurations", "Wheel", "Wheel Rough Cutter");
            Assert.Single(cutter.Split('\n'), l => l.TrimStart().StartsWith("Inner Blade Point Radius Convex ="));
        }

        [Fact]
        public void VirtualGearsAndTheMinimumActiveProfileTakeTheirRootFilletRadiusAtTheirCriticalSection()
        {
            // The transverse root fillet radius at the ISO 6336 critical section of the virtual gear of the same thickness: a virtual
            // gear's own (its root fillet radius for ISO rating), the finish simulation's minimum active profile's that of the maximum thickness.
            string[] pinion = { Iso6336RatingTests.Example(), "Cylindrical Gear Set Manufacturing Configuration", "NTGT", "Pinion", "cutter", "rough" };
            string minimum = Run(pinion.Concat(new[] { "WJET", "Minimum Thickness (Virtual)" }).ToArray());
            Assert.Equal(Printed(minimum, "Root Fillet Radius for ISO Rating ="), Printed(minimum, "Transverse Root Fillet Radius"), 15);
            Assert.InRange(Printed(minimum, "Transverse Root Fillet Radius"), 0.5e-3, 1.5e-3);
            string[] finish = pinion.Concat(new[] { "cutter", "finish", "ZJET" }).ToArray();
            Assert.Equal(Printed(Run(finish.Concat(new[] { "Maximum Thickness" }).ToArray()), "Transverse Root Fillet Radius"),
                Printed(Run(finish.Concat(new[] { "Smallest Active Profile" }).ToArray()), "Transverse Root Fillet Radius"), 15);
        }

        [Fact]
        public void TheRoughShapingProcessSimulationIsReachedBehindItsLicenceChecks()
        {
            // A shaped gear's rough process simulation is refused as its finish one is (JKD.HasRoughShapingProcessSimulation); reached
            // as one of the gear's process simulations, it is run (TCD.XNET), whose own check refuses the calculation.
            string[] shaped = { Iso6336RatingTests.Example(), "Cylindrical Gear Set Manufacturing Configuration", "NTGT", "Pinion", "cutter", "rough", "Shaping" };
            Assert.Equal((1, "Rough Process Simulation: ShapingProcessSimulation is not licensed.\n"), Failed(shaped.Concat(new[] { "Rough Process Simulation" }).ToArray()));
            Assert.Contains("\nError ProcessSimulation is not licensed.", Run(shaped.Concat(new[] { "ProcessSimulations", "0" }).ToArray()));
        }

        [Fact]
        public void AnUndercutSunsToothIsBoundedByItsInvoluteAndTheFilletThatUndercutsIt()
        {
            // A new train changed in its file to an undercut sun (18 teeth, m_n 3 mm, x -0.6, alpha_n 22.5 deg; 27-tooth planets and a
            // 72-tooth annulus at a 67.5 mm). The rack tip's path cuts the involute above the base circle (r_b 24.9447 mm), by hand at
            // r 24.9761 mm: the flank's involute (outline 0) runs from the tip corner, where the tip arc (3) starts, down to it, and the fillet
            // (1) from it, into the tooth below, to the root circle (2, r_f 21.45 mm). Before, the fillet ran on above the crossing, its
            // branch in the space, to 25.0925 mm.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                Run("new", "CylindricalGearPlanetaryTrainDesign", path);
                var teeth = new Queue<string>(new[] { "18", "27", "72" });
                string xml = Regex.Replace(File.ReadAllText(path), "NumberOfTeeth=\"\\d+\"", m => $"NumberOfTeeth=\"{teeth.Dequeue()}\"");
                File.WriteAllText(path, xml.Replace("NormalModule=\"0.0033\"", "NormalModule=\"0.003\"").Replace("CentreDistance=\"0.07425\"", "CentreDistance=\"0.0675\""));
                Assert.Equal(18 * 2 * 4, Run(path, "Gears", "Sun", "dxf").Split('\n').Count(l => l.StartsWith("[DxfLwPolyline]")));
                double[] Values(string outline, string label) => outline.Split('\n').Where(l => l.TrimStart().StartsWith(label + " = "))
                    .Select(l => double.Parse(l.Substring(l.IndexOf('=') + 1), CultureInfo.InvariantCulture)).ToArray();
                var outlines = Enumerable.Range(0, 4).Select(n => Run(path, "Gears", "Sun", "dxf", n.ToString(), "Vertices"))
                    .Select(o => Values(o, "X").Zip(Values(o, "Y"), (x, y) => (r: Math.Sqrt(x * x + y * y), x, y)).ToList()).ToList();
                double Gap((double r, double x, double y) a, (double r, double x, double y) b) => Math.Sqrt(Math.Pow(a.x - b.x, 2) + Math.Pow(a.y - b.y, 2));
                Assert.InRange(Gap(outlines[0].Last(), outlines[1][0]), 0, 1e-3);
                Assert.InRange(Gap(outlines[1].Last(), outlines[2][0]), 0, 1e-3);
                Assert.InRange(Gap(outlines[0][0], outlines[3][0]), 0, 1e-3);
                Assert.Equal(24.9761, outlines[1][0].r, 4);
                Assert.Contains(outlines[1], p => Math.Atan2(p.x, p.y) < Math.Atan2(outlines[1][0].x, outlines[1][0].y));
                Assert.All(outlines.SelectMany(o => o), p => Assert.InRange(p.r, 21.45 - 1e-6, 28.2 + 1e-6));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
