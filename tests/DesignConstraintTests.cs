/*
 * Checks constraint behaviour on the example gear pair loaded through DCU.CreateObject. A
 * temporary copy of the example file with a rewritten helix angle must raise one MBO range warning
 * per gear. The default set from RHM.Instance.AFV must give the expected bounds, and a copied set
 * must keep every constraint pointing at itself.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class DesignConstraintTests
    {
        /// <summary>
        /// Joins both status message lists into plain strings, so a message matches whichever list
        /// holds it.
        /// </summary>
        private static string[] Messages(PWU design) =>
            design.Status.SZRG.Concat(design.Status.GSRG).Select(m => m.WBRG.ToString()).ToArray();

        [Fact]
        public void DefaultConstraintsWarnOfAHelixAngleOutsideTenToThirtyDegrees()
        {
            // The example pair's 25 deg lies inside the default 10..30 deg; at 35 deg each gear (helix 35 deg) warns.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The "R" format writes 35π/180 as a double that parses back exactly. If the searched
            // text is absent, Replace leaves the copy unchanged and the assertions below fail.
            File.WriteAllText(path, File.ReadAllText(Iso6336RatingTests.Example()).Replace("HelixAngle=\"0.43633231299858238\"", "HelixAngle=\"" + (35 * Math.PI / 180).ToString("R") + "\""));
            try
            {
                // The untouched example gives no MBO message, so any warnings below come only from
                // the rewrite.
                Assert.DoesNotContain(Messages((PWU)DCU.CreateObject(Iso6336RatingTests.Example())), m => m.StartsWith("MBO"));
                var warnings = Messages((PWU)DCU.CreateObject(path)).Where(m => m.StartsWith("MBO")).ToArray();
                Assert.Equal(2, warnings.Length);
                Assert.All(warnings, m => Assert.Equal("MBO is 35 °, which is outside the range 10 ° to 30 °.", m));
            }
            finally
            {
                // Runs even when an assertion throws, so no temporary file is left behind.
                File.Delete(path);
            }
        }

        [Fact]
        public void BoundsComeFromEnabledConstraintsAndCopiesKeepThem()
        {
            MHM constraints = RHM.Instance.AFV;
            // 30° in radians is about 0.5235987755982988, compared to 12 decimal places.
            Assert.Equal(30 * Math.PI / 180, constraints.YEXT<PWU>(x => x.MBO), 12);
            Assert.Equal(8, constraints.BEXT<DZU>(x => x.SYO).Min);
            // Tip thickness at least 0.3 m_n; the face width constraint is off, so the face width is unbounded.
            Assert.Equal(0.3 * 0.002, constraints.TJXT(0.002), 12);
            Assert.Equal(double.NegativeInfinity, constraints.WEXT<DZU>(x => x.JRV));
            // No constraint: unbounded.
            Assert.Equal(double.NegativeInfinity, constraints.WEXT<DZU>(x => x.DWFT));

            var copy = new MHM(constraints);
            Assert.Equal(constraints.Constraints.Count, copy.Constraints.Count);
            // Each copied constraint points back to the new set rather than the original one.
            Assert.All(copy.Constraints, c => Assert.Same(copy, c.DesignConstraintsConstraints));
        }
    }
}
