using System;
using CALLEMEX.Materials;
using Xunit;

namespace CALLEMEX.Tests
{
    public class FrictionCoefficientTests
    {
        // ISO/TR 14179-1: mu = 0.048 (Fbt/b / (v_sum rho_red))^0.2 eta^-0.05 Ra^0.25 X_L, with X_L = (Fbt/b)^0.0651 for Oil1.
        private static double Mu(double tangentialForce, double pitchLineVelocity)
        {
            var model = new EZG(ISOLubricantType.Oil1, 1e-6, 0.1, 0.01, 0, 0, 20 * Math.PI / 180);
            return model.TG(0, 0, 0, 0.05, 0, pitchLineVelocity, 0, 0, 0, 0, 0, 0, 0, tangentialForce);
        }

        [Fact]
        public void Warren1FrictionFollowsIso14179Part1WithItsLoadFloorAndSpeedCap()
        {
            // 30000 N over 100 mm: 300 N/mm; v_sum = 2 x 10 x sin 20 deg = 6.84 m/s; rho = 10 mm; 50 cP; Ra 1 um.
            Assert.Equal(0.076906, Mu(30000, 10), 5);
            // 10000 N over 100 mm is 100 N/mm, raised to the floor of 150 N/mm.
            Assert.Equal(0.063997, Mu(10000, 10), 5);
            // Pitch line velocities above 50 m/s are taken as 50 m/s.
            Assert.Equal(Mu(30000, 50), Mu(30000, 80), 12);
        }

        [Fact]
        public void Iso14179Part1FrictionWithLimitsClipsThePitchLineVelocityTo25MetresPerSecond()
        {
            // A constants item with limits on; load intensity 60 P / (2 x 3 x 0.5^2 x 40) = P = 4 N/mm^2, in range, and
            // 30 m/s lies above the 25 m/s velocity limit (though below the 14 N/mm^2 load limit).
            var constants = DZG.Instance.EGO("Clipped Constants");
            constants.QKMT = true;
            var model = new VSG(20, 40, 0.5, 3, 0.05, constants, 0);
            string reason = null;
            Assert.False(model.DG(4e6, 30, ref reason));
            Assert.Equal(model.TG(4e6, 25, out _, out _), model.TG(4e6, 30, out _, out _), 12);
        }

        [Fact]
        public void BenedictAndKelleyFrictionDividesByTheSquareOfTheRollingVelocity()
        {
            // f = 0.0127 C_R log10(3.17e8 W / (mu v_s v_r^2)), W in lbf/in, mu in cP, v in in/s; C_R = 1 on a smooth
            // flank; 1 in/s sliding, 2 in/s rolling, a load of 1 lbf (4.4482 N) over 1 in and 1 cP: 0.0127 log10(3.17e8 / 4) = 0.100317.
            var model = new BenedictAndKelley(0, 0.0254);
            Assert.Equal(0.100317, model.RG(0.0508, 0.0254, 4.4482216, 0.001, 0, 0), 6);
        }

        [Fact]
        public void MisharinFrictionTakesTheOilViscosityInCentistokes()
        {
            // The mesh rating hands in the sum velocity (4 m/s), the sliding velocity (2 m/s) and the oil's
            // kinematic viscosity in m^2/s (32 cSt): mu = 0.325 (4 x 2 x 32)^-0.25 = 0.325 / 4 = 0.08125.
            Assert.Equal(0.08125, ((WPP)new XSG()).TG(4, 2, 0, 0, 32e-6, 0), 12);
        }
    }
}
