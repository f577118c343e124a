using System;
using System.IO;
using System.Linq;
using Xunit;

// The designs share the program's material databases, which one design at a time fills.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALLEMEX.Tests
{
    public class Iso6336RatingTests
    {
        internal static string Example()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "examples", "cylindrical-gear-pair.xml")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, "examples", "cylindrical-gear-pair.xml");
        }

        [Fact]
        public void ExamplePairNominalContactStressFollowsIso6336Part2()
        {
            var design = (PWU)DCU.CreateObject(Example());
            var mesh = (QYU)design.OrderedMeshes.First();
            // Pinion 100 N m at 1000 rpm, ISO 6336:2006.
            KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;

            // 31 / 41 teeth, 20 deg, 25 deg helix, 20 mm face, a = 90 mm, pinion unshifted; steel on steel.
            double mn = design.UBO, sumX = mesh.MFFT, beta = 25 * Math.PI / 180, alphaN = 20 * Math.PI / 180, a = 0.09, b = 0.02;
            double alphaT = Math.Atan(Math.Tan(alphaN) / Math.Cos(beta)), betaB = Math.Atan(Math.Tan(beta) * Math.Cos(alphaT));
            double d1 = 31 * mn / Math.Cos(beta), d2 = 41 * mn / Math.Cos(beta);
            double alphaWt = Math.Acos((d1 + d2) / 2 * Math.Cos(alphaT) / a);
            double ra1 = d1 / 2 + mn, ra2 = d2 / 2 + mn * (1 + sumX), rb1 = d1 / 2 * Math.Cos(alphaT), rb2 = d2 / 2 * Math.Cos(alphaT);
            double epsilonAlpha = (Math.Sqrt(ra1 * ra1 - rb1 * rb1) + Math.Sqrt(ra2 * ra2 - rb2 * rb2) - a * Math.Sin(alphaWt))
                / (Math.PI * mn * Math.Cos(alphaT) / Math.Cos(beta));
            double zH = Math.Sqrt(2 * Math.Cos(betaB) * Math.Cos(alphaWt) / (Math.Pow(Math.Cos(alphaT), 2) * Math.Sin(alphaWt)));
            double zE = Math.Sqrt(206e9 / (2 * Math.PI * (1 - 0.3 * 0.3)));
            double ft = 2 * 100 / d1, u = 41.0 / 31.0;
            double sigmaH0 = zH * zE * Math.Sqrt(1 / epsilonAlpha) / Math.Sqrt(Math.Cos(beta)) * Math.Sqrt(ft / (d1 * b) * (u + 1) / u);

            Assert.Equal(ft, rating.KDUT, 6);
            Assert.Equal(epsilonAlpha, rating.FYGT, 9);
            Assert.Equal(zH, rating.MNGT, 9);
            Assert.Equal(sigmaH0 / 1e6, rating.OJMT / 1e6, 6);

            // ISO 6336-2: sigma_H = Z_B sigma_H0 sqrt(K_A K_V K_Hbeta K_Halpha) (Z_B = 1 at eps_beta >= 1)
            // and S_H = sigma_HG / sigma_H; the gear takes its flank's and the set the smallest.
            var pinion = (OBG)rating.ZKGT;
            double sigmaH = sigmaH0 * Math.Sqrt(rating.VXTT * rating.PUV * rating.DRV * rating.MRV);
            Assert.Equal(sigmaH / 1e6, pinion.ContactStress / 1e6, 6);
            Assert.Equal(pinion.IJV / sigmaH, pinion.ContactSafetyFactor, 9);
        }
    }
}
