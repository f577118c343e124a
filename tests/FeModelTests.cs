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
        }
    }
}
