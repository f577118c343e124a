using System;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class MicroGeometryTests
    {
        [Fact]
        public void ExamplePinionTakesIso1328TolerancesAndItsLeadCrowning()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;

            // ISO 1328-1:2013, grade 7 (a factor of sqrt(2)^(7 - 5) = 2 on grade 5), d and mn in mm, rounded to
            // 1 um above 10 um: f_pT = (0.001 d + 0.4 mn + 5) 2, F_pT = (0.002 d + 0.55 sqrt(d) + 0.7 mn + 12) 2.
            double d = pinion.YDL * 1000, mn = design.UBO * 1000;
            var tolerances = new DMM(pinion);
            Assert.Equal(Math.Round((0.001 * d + 0.4 * mn + 5) * 2) * 1e-6, tolerances.KT, 12);
            Assert.Equal(Math.Round((0.002 * d + 0.55 * Math.Sqrt(d) + 0.7 * mn + 12) * 2) * 1e-6, tolerances.IT, 12);

            // A lead crowning C_b takes -C_b (2 f - 1)^2 off the flank at the face position f.
            YJM left = design.IKL.NTGT.OfType<JQM>().First(m => m.MFW == pinion).OEAT;
            left.VUGT.TMGT = 10e-6;
            Assert.Equal(-2.5e-6, left.VUGT.BTV(0.25), 12);
            Assert.Equal(-10e-6, left.VUGT.BTV(1), 12);
        }

        [Fact]
        public void ExamplePinionProfileTakesBarrellingAndTipReliefAndKeepsThemThroughACopy()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;
            YJM left = design.IKL.NTGT.OfType<JQM>().First(m => m.MFW == pinion).OEAT;

            // Over the profile factor (root form 0, tip form 1): a barrelling C_a takes C_a ((f - 0.5) / 0.5)^2 off,
            // a linear tip relief C_lt takes C_lt (f - f_s) / (1 - f_s) off above its start f_s.
            VCG profile = left.OUGT;
            profile.DJGT = 4e-6;
            profile.EJGT = 10e-6;
            profile.RollDistanceEndFactorOfLinearTipRelief = 0.8;
            Assert.Equal(-1e-6, profile.BTV(0.25), 12);
            Assert.Equal(-4e-6 * 0.64 - 5e-6, profile.BTV(0.9), 12);
            Assert.Equal(-14e-6, profile.NQAT(pinion.JBFT), 9);

            // A copy is read from the flank's saved form, which keeps the relief start.
            Assert.Equal(profile.BTV(0.9), new YJM(left, left.RIV).OUGT.BTV(0.9), 12);
        }
    }
}
