using System;
using System.Collections.Generic;
using System.Linq;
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
    }
}
