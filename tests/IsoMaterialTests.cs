using CALLEMEX.Materials;
using Xunit;

namespace CALLEMEX.Tests
{
    public class IsoMaterialTests
    {
        // ISO 6336-5:2003 Annex A: shot peening raises the bending strength of case carburized gears of grade MQ by 5 %
        // (the material's cast iron flag was read, which no case hardened steel has, so the benefit was 0).
        [Fact]
        public void ACaseHardenedSteelOfGradeMQTakesTheStandardsShotPeeningBenefit()
        {
            var material = new AHD
            {
                HCV = VAP.TG("Case hardened wrought steel [Eh] Core Hardness >= 30 HRC"),
                PQMT = QualityGrade.MQ
            };

            Assert.Equal(0.05, Utility.Property.OverridableBase<double>.TGUG(material.XJV), 9);
        }

        // ISO 6336-5, case hardened wrought steel, core >= 30 HRC, grade MQ: sigma_Hlim = 1500 N/mm2
        // and sigma_Flim = 500 N/mm2 (sigma_FE = Y_ST sigma_Flim = 1000 N/mm2) over 660-800 HV.
        [Fact]
        public void ACaseHardenedSteelOfGradeMQTakesTheStandardsAllowableStressNumbers()
        {
            var material = new AHD
            {
                HCV = VAP.TG("Case hardened wrought steel [Eh] Core Hardness >= 30 HRC"),
                PQMT = QualityGrade.MQ,
                FADG = HardnessType.VickersHardnessHV,
                ICV = 700
            };

            Assert.Equal(1500e6, material.OJV, 0);
            Assert.Equal(1000e6, material.VJV, 0);
        }
    }
}
