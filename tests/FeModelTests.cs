using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CALLEMEX.Gears;
using Xunit;

namespace CALLEMEX.Tests
{
    public class FeModelTests
    {
        [Fact]
        public void ExamplePinionFeSectionIsOneMeshFromTheInnerCircleToTheTipAllRound()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var model = (RKU)design.AddNewFEModel();
            WRU pinion = model.NTGT[0];
            HPN section = pinion.DNRT();

            // Every element's nodes are the mesh's, and the elements join into one piece.
            var parent = new Dictionary<ENN, ENN>();
            Func<ENN, ENN> root = null;
            root = n => { if (!parent.ContainsKey(n)) parent[n] = n; return parent[n] == n ? n : (parent[n] = root(parent[n])); };
            foreach (OIN element in section.KT)
                foreach (ENN node in element.AT)
                {
                    Assert.Contains(node, section.AT);
                    parent[root(node)] = root(element.AT[0]);
                }
            Assert.Single(section.AT.Select(root).Distinct());

            // Nodes reach the tip circle (d_a / 2) and stand on the inner circle all round, no gap wider than a pitch.
            double Radius(ENN n) => Math.Sqrt(n.FAUG.QOA * n.FAUG.QOA + n.FAUG.ROA * n.FAUG.ROA);
            Assert.Equal(pinion.MFW.LOV / 2, section.AT.Max(Radius), 9);
            var angles = section.AT.Where(n => Math.Abs(Radius(n) - pinion.QZV()) < 1e-9)
                .Select(n => Math.Atan2(n.FAUG.ROA, n.FAUG.QOA)).OrderBy(a => a).ToList();
            double gap = angles.Zip(angles.Skip(1), (a, b) => b - a).Concat(new[] { angles[0] + 2 * Math.PI - angles.Last() }).Max();
            Assert.True(gap < 2 * Math.PI / pinion.MFW.SYO, "gap " + gap);

            // The section is swept in the face width estimate's layers (6 to 15), not in none.
            Assert.InRange(pinion.UZV, 6, 15);
            // It stands on the rim's inner circle: root radius less the rim, 1.2 whole depths (it stood on the root form
            // circle, above the root, and folded): d_f 72.00 mm, d_a 82.22 mm give 36.00 - 1.2 x 5.11 = 29.87 mm.
            double df = pinion.MFW.TWO, da = pinion.MFW.LOV;
            Assert.Equal(df / 2 - 1.2 * (da - df) / 2, pinion.QZV(), 9);
        }

        [Fact]
        public void ExamplePinionFlankStiffnessIsReducedFromItsHeldSolidModel()
        {
            // One tooth in two face layers keeps the solve short; the whole model is reduced as CalculateStiffnessFromFE does.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var model = (RKU)design.AddNewFEModel();
            model.JSV = 0;
            WRU pinion = model.NTGT[0];
            pinion.UZV = 2;
            pinion.GenerateStiffnesses(null);
            // It threw 'not positive definite' (midside nodes without stiffness, unjoined rim elements).
            var compliance = pinion.EXQT.YSL;
            double Radius(int i) => Math.Sqrt(Math.Pow(pinion.EXQT.DGMG[i].LJIT.QOA, 2) + Math.Pow(pinion.EXQT.DGMG[i].LJIT.ROA, 2));
            var tips = Enumerable.Range(0, compliance.WOW).Where(i => Radius(i) > pinion.MFW.LOV / 2 - 1e-6).ToList();
            var roots = Enumerable.Range(0, compliance.WOW).Where(i => Radius(i) < pinion.MFW.QWO / 2 + 1e-6).ToList();
            Assert.NotEmpty(tips);
            Assert.NotEmpty(roots);
            for (int i = 0; i < compliance.WOW; i++)
                for (int r = 0; r < 3; r++)
                {
                    Assert.True(compliance[i, i, r, r] > 0);
                    Assert.Equal(compliance[i, (i + 1) % compliance.WOW, r, 0], compliance[(i + 1) % compliance.WOW, i, 0, r], 15);
                }
            // A tip node gives more than a root form node, and at least what a cantilever of the tooth (h 5.1 mm, s 3.6 mm,
            // b 20 mm) gives under a load spread over the face: 4 h^3 / (E b s^3) = 2.8e-9 m/N.
            Assert.True(tips.Average(i => compliance[i, i, 0, 0]) > roots.Average(i => compliance[i, i, 0, 0]));
            Assert.True(tips.Max(i => compliance[i, i, 0, 0]) > 2.8e-9);
        }

        [Fact]
        public void ExamplePinionStressCompliancesAreReadBackAsTheyAreWritten()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var model = (RKU)design.AddNewFEModel();
            model.JSV = 0;
            WRU pinion = model.NTGT[0];
            pinion.UZV = 2;
            pinion.GenerateStiffnesses(null);
            FHU node = pinion.EXQT.UFQT(0).JG.First(n => n.ZRGT == GearFlanks.FlankA);
            node.XFQT();
            node.FFQT();
            foreach (var (vectors, fillet) in new[] { (node.LFQT, pinion.NXRT), (node.WFQT, pinion.OXRT) })
                for (int row = 0; row < vectors.GetLength(0); row++)
                    for (int column = 0; column < vectors.GetLength(1); column++)
                        if (fillet[row, column] != null)
                            vectors[row, column] = new MathUtility.Vector6D(Enumerable.Repeat(row + 0.1 * column, 6).ToArray());
            // Six doubles for each fillet node of both flanks (it wrote every slot, thrown at an empty one, and read
            // the flank grid's rows, 2 UZV + 1 of the linear order, off the fillet grid's UZV + 1).
            byte[] bytes = node.BFQT().ToArray();
            var written = node.LFQT;
            using (var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(bytes)))
            {
                node.YFQT(reader);
                Assert.Equal(bytes.Length, reader.BaseStream.Position);
            }
            for (int row = 0; row < written.GetLength(0); row++)
                for (int column = 0; column < written.GetLength(1); column++)
                    Assert.Equal(written[row, column]?[0], node.LFQT[row, column]?[0]);
        }

        [Fact]
        public void ExamplePairMeshApdlScriptHoldsEveryNodeAndElementOfBothGears()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var model = (RKU)design.AddNewFEModel();
            string[] lines = model.MeshInSetFEModels[0].PCRT(0, design.IKL).Split('\n');
            // One node line a node of each gear's solid mesh, numbers all (they were NaN), and their bricks.
            int nodes = model.NTGT.Sum(gear => gear.JXRT.AT.Count);
            Assert.True(lines.Count(l => l.StartsWith("N,")) >= nodes);
            Assert.DoesNotContain(lines, l => l.Contains("NaN"));
            Assert.True(lines.Count(l => l.StartsWith("E,")) >= model.NTGT.Sum(gear => gear.JXRT.KT.Count));
        }

        [Fact]
        public void ExamplePairMeshApdlScriptMeshesTheGearsNumbersThemApartAndKeepsTheCrowning()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var model = (RKU)design.AddNewFEModel();
            RQU mesh = model.MeshInSetFEModels[0];
            WRU pinion = model.NTGT[0], wheel = model.NTGT[1];
            // Two face layers keep the script short: node planes 5 mm apart.
            pinion.UZV = wheel.UZV = 2;
            List<ENN> Flanks(WRU gear) => gear.VFRT.SelectMany(tooth => tooth.WT.Concat(tooth.YT)).ToList();

            // The nodes where the script leaves them before its rotations: node lines, each number
            // defined once, and the gears' NGEN turns and moves of their node components.
            Dictionary<int, double[]> Nodes(string script)
            {
                double Number(string word) => double.Parse(word, CultureInfo.InvariantCulture);
                var nodes = new Dictionary<int, double[]>();
                var components = new Dictionary<string, List<int>>();
                var selected = new List<int>();
                bool cylindrical = false;
                foreach (string[] f in script.Split('\n').Select(l => l.Trim().Split(',').Select(s => s.Trim()).ToArray()).TakeWhile(f => f[0] != "*DO"))
                {
                    if (f[0] == "N")
                        nodes.Add(int.Parse(f[1]), f.Skip(2).Take(3).Select(Number).ToArray());
                    else if (f[0] == "NMODIF" && f[2] != "")
                        nodes[int.Parse(f[1])] = f.Skip(2).Take(3).Select(Number).ToArray();
                    else if (f[0] == "NSEL" && f[1] == "NONE")
                        selected = new List<int>();
                    else if (f[0] == "NSEL")
                        selected.Add(int.Parse(f[4]));
                    else if (f[0] == "CM")
                        components[f[1]] = selected;
                    else if (f[0] == "CSYS")
                        cylindrical = f[1] == "1";
                    else if (f[0] == "NGEN")
                        foreach (double[] p in components[f[3]].Select(id => nodes[id]))
                        {
                            double turn = cylindrical ? Number(f[7]) * Math.PI / 180 : 0, x = p[0], y = p[1];
                            p[0] = x * Math.Cos(turn) - y * Math.Sin(turn) + (cylindrical ? 0 : Number(f[6]));
                            p[1] = x * Math.Sin(turn) + y * Math.Cos(turn) + (cylindrical ? 0 : Number(f[7]));
                            p[2] += Number(f[8]);
                        }
                }
                return nodes;
            }

            foreach (double angle in new[] { 0, 0.3 })
            {
                Dictionary<int, double[]> nodes = Nodes(mesh.PCRT(angle, design.IKL));
                // Both gears' nodes and the pilot nodes, one number each (the wheel's took the pinion's).
                Assert.True(nodes.Count > pinion.GART().Count + wheel.GART().Count);
                // The flanks in contact of the teeth the contact pairs join (tooth 0 of each, QCRT's flank at
                // the drive angle) meet: their nearest nodes lie within the mean working normal backlash,
                // 0.136 mm (they stood 99 mm apart, each gear turned to face a mate along +y).
                GearFlanks flank = mesh.QCRT(angle);
                double nearest = pinion.DART(0).ZT(flank).Min(p => wheel.DART(0).ZT(flank).Min(w =>
                    Math.Sqrt(nodes[p.DeckNumber].Zip(nodes[w.DeckNumber], (a, b) => (a - b) * (a - b)).Sum())));
                Assert.InRange(nearest, 0, 0.136e-3);
            }

            // A crowning of 10 um on the pinion's flanks moves each flank node by its relief, 10 um at the
            // face ends, 2.5 um 5 mm in, along the line of action; the wheel stays.
            Dictionary<int, double[]> plain = Nodes(mesh.PCRT(0, design.IKL));
            var micro = (JQM)design.IKL.NTGT[0];
            micro.OEAT.VUGT.TMGT = micro.LEAT.VUGT.TMGT = 10e-6;
            Dictionary<int, double[]> crowned = Nodes(mesh.PCRT(0, design.IKL));
            double Moved(ENN node) => Math.Sqrt(plain[node.DeckNumber].Zip(crowned[node.DeckNumber], (a, b) => (a - b) * (a - b)).Sum());
            foreach (ENN node in Flanks(pinion))
                Assert.Equal(10e-6 * Math.Pow((node.FAUG.IOA - 0.01) / 0.01, 2), Moved(node), 9);
            Assert.All(Flanks(wheel), node => Assert.Equal(0, Moved(node)));
        }

        [Fact]
        public void TiffReachesTheLoadedContactsLicenceRefusal()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var load = (HUU)design.GHL();
            ((SDU)load.Meshes[0]).ATRT(1000 * Math.PI / 30, 100, 1e7);
            var contact = (NDU)design.IKL.ZDGT(load, CALLEMEX.Gears.GearSetModes.MicroGeometry);
            contact.WXW();
            var tiff = (GCG)contact.NBQT.PCW(design.NTGT[0], -1);
            // Without a TIFF FE model there is no tooth to analyse (a NullReferenceException in NKG).
            Assert.Contains("does not have an FE Model", Assert.Throws<CALLEMEX.Gears.GearAnalysisException>(() => tiff.EUGT).Message);
            // With one, the run stops at the loaded contact's refusal (it reported results ready with no stress history).
            design.AddNewTiffFEModel();
            var refusal = Assert.Throws<CALLEMEX.Gears.GearAnalysisException>(() => tiff.EUGT.FT(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress));
            Assert.EndsWith("has no results: IdAndNameGroup is not licensed.", refusal.Message);
        }

        [Fact]
        public void FeDataOfAManufacturingConfigurationInErrorIsRefused()
        {
            // A 4 mm module leaves the example's centre distance no profile shift sum, so the design and its
            // configuration are in error: generating the FE data of its manufactured flanks returned as done, with no stiffness.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var model = (RKU)design.AddNewFEModel();
            design.UBO = 0.004;
            model.CORT = true;
            model.FORT.LPFT = design.SQFT;
            var refusal = Assert.Throws<GearAnalysisException>(() => model.GenerateFEData(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress));
            Assert.StartsWith("Cannot create FE Model for manufacturing configuration with errors.", refusal.Message);
        }
    }
}
