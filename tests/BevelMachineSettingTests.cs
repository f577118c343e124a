using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using Xunit;

namespace CALLEMEX.Tests
{
    public class BevelMachineSettingTests
    {
        // A new spiral bevel set (14/43 teeth at 30 deg unless given) whose pinion is cut by the CALLEMEX method.
        private static QMD Callemex(int pinionTeeth = 0, int wheelTeeth = 0, double spiralAngle = 0)
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            if (pinionTeeth > 0)
            {
                design.NFCT.SYO = pinionTeeth;
                design.DAGT.SYO = wheelTeeth;
            }
            if (spiralAngle > 0)
                ((WFU)design).KDL = spiralAngle * Math.PI / 180;
            var manufacturing = (QMD)design.GetInjection(GearSetModes.BevelManufacturing);
            manufacturing.WTET = ConicalMachineSettingCalculationMethods.CALLEMEX;
            return manufacturing;
        }

        [Fact]
        public void SpiralBevelPinionsSettingsMeetTheWheelOnThePitchLine()
        {
            var manufacturing = Callemex();
            KDD settings = manufacturing.PTET[0].XIMT.QZMT;
            // A left hand pinion meshes with a right hand wheel.
            Assert.Equal(Hand.Left, settings.GAGT.YSRT);
            Assert.Equal(Hand.Right, settings.DAGT.YSRT);
            // The wheel's mean contact point (on its pitch cone) turned into mesh lies on the pinion's pitch cone, at the
            // angle delta_1 to the pinion's axis x (the radius about it, QZP.BT, over the distance along it); the other
            // root of the meshing equation put it a quarter turn away, 28.9 deg off the axis.
            QZP point = settings.OPMT.UM;
            Assert.InRange(Math.Atan2(point.BT(), point.QOA), settings.GAGT.GQL - 0.002, settings.GAGT.GQL + 0.002);
        }

        [Fact]
        public void WheelFlankPointsCurvaturesAreThoseOfTheGeneratedFlank()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            TMD flank = ((QMD)design.GetInjection(GearSetModes.BevelManufacturing)).PTET[0].XIMT;
            double a = flank.DAGT.TCCT(0), h = 1e-4;
            Func<double, JJD> point = v => new JJD(flank.UAMT.VPMT, flank.ZRGT, a, v);
            JJD mean = point(0), above = point(h), below = point(-h);
            // The normal curvature up the profile, -dN.dr / dr.dr from the neighbouring points, is the one that the
            // point's curvatures (along JM, across it and mixed) give in that direction; JZP.ST, the squared length
            // that the generated curvature (TQD.JG) divides by, was the length: 22.5 1/m across JM for 6.36.
            EZP dr = new EZP(above.UM.QOA - below.UM.QOA, above.UM.ROA - below.UM.ROA, above.UM.IOA - below.UM.IOA);
            EZP dn = EZP.HVIT(above.EM, below.EM);
            double c = dr.NT(mean.JM) / dr.Length, s = dr.NT(EZP.SOIT(mean.EM, mean.JM)) / dr.Length;
            Assert.Equal(-dn.NT(dr) / dr.NT(dr), mean.IE * c * c + 2 * mean.PE * c * s + mean.NE * s * s, 2);
        }

        [Fact]
        public void SpiralBevelPinionsGleasonSettingsAreRefusedNamingTheWheelsControlParameters()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            TMD flank = ((QMD)design.GetInjection(GearSetModes.BevelManufacturing)).PTET[0].XIMT;
            // The wheel's generating tilt settings (EUD) hand the pinion the SGT control parameters, which no class reads.
            Assert.Contains("SGT Control Parameters", Assert.Throws<InvalidOperationException>(() => flank.QZMT).Message);
        }

        [Fact]
        public void SpiralBevelPinionsMeanContactCurvaturesAreAGeneratedPinions()
        {
            var manufacturing = Callemex();
            // The concave (drive) flank bends across its profile against its length (a saddle), the convex (coast)
            // one both ways alike; the contact direction search missed its root on both, and the pinion took the
            // wheel's curvatures (drive 12.60 / 5.94 / 0.76 1/m, now 10.28 / -63.19 / -10.09).
            WED drive = manufacturing.PTET[0].XIMT.QZMT.OPMT, coast = manufacturing.PTET[0].AIMT.QZMT.OPMT;
            Assert.InRange(drive.IE * drive.NE - drive.PE * drive.PE, double.MinValue, -100);
            Assert.InRange(coast.IE * coast.NE - coast.PE * coast.PE, 100, double.MaxValue);
        }

        [Fact]
        public void SpiralBevelPinionsDriveSettingsByTheCallemexMethodAreThoseOfAGeneratedWheel()
        {
            var manufacturing = Callemex();
            // The generating tilt wheel is generated (YTET took it for a formate one: its specified settings SJD and a
            // pinion generating gear of the wheel's cone, whose trial curvatures held no zero offset).
            Assert.IsType<HQD>(manufacturing.MIMT.ZWMT);
            UUD pinion = (UUD)manufacturing.PTET[0].XIMT.QZMT;
            // Zero offset where the cutter distance was 0/0: pitch angle NaN, then 19.3 deg on the wheel rolled 3 mm toward
            // its toe; now 13.03 deg, where the toe's fillet meets the blank's root line (the objective +0.19 mm at 12.90 deg,
            // -0.81 mm at 13.60 deg; from 14.7 deg up the heel's search has no root). Ratio of roll 2.80; machine root
            // 11.24 deg, the pitch angle less 90 - 88.21 deg (BBMT's atan(1 / (s QBMT))), 5 deg below the root angle. With
            // the coast's settings, which now solve, the pinion is 10.058 mm thick (normal) at mid face pitch (design 10.067).
            Assert.InRange(pinion.PBMT, 0.226, 0.229);
            Assert.InRange(pinion.FNMT, 2.78, 2.82);
            Assert.InRange(pinion.XNMT, 0.19, 0.20);
            Assert.False(double.IsNaN(pinion.HOMT));
        }

        // The drive flank's settings that the CALLEMEX method gives where its offset is zero (trial curvature 0.270 1/m),
        // taken as specified ones: offset, centre to back, sliding base, cradle, swivel, tilt, radial, ratio of roll, root.
        private static KDD SpecifiedDrivePinion()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var manufacturing = (QMD)design.GetInjection(GearSetModes.BevelManufacturing);
            // Specified takes the method's settings over first: the Gleason method's are refused.
            manufacturing.WTET = ConicalMachineSettingCalculationMethods.CALLEMEX;
            manufacturing.WTET = ConicalMachineSettingCalculationMethods.Specified;
            TMD flank = manufacturing.PTET[0].XIMT;
            HQD settings = flank.XHET;
            settings.JG = 0; settings.ST = -0.0170795936059963; settings.HG = 0.0153455920927152;
            settings.EG = 0.710780357223828; settings.BT = 4.45009556680342; settings.YT = 0.0289689477120328;
            settings.PT = 0.0993743783904462; settings.UG = 2.80234388208269; settings.ZT = 0.196163277457667;
            KDD pinion = flank.QZMT;
            pinion.UNMT(0.07527);
            return pinion;
        }

        [Fact]
        public void SpecifiedPinionSettingsGiveAFlankGridWithItsFilletBoundary()
        {
            // The fillet/flank boundary points (PED) are the grid's first row; their section search (YRN) took
            // UE = 1 as its most iterations, never converged and left every grid point NaN.
            OED[,] grid = SpecifiedDrivePinion().MVMT();
            foreach (OED point in grid)
                Assert.False(double.IsNaN(point.UM.QOA));
        }

        [Fact]
        public void SpecifiedPinionIsTurnedIntoItsToothByTheMeanContactPoint()
        {
            // The CC angle turns the pinion so that it meets its reference flank at the mean contact point; the specified
            // settings had no mean contact conditions, so it stayed 0 and the ease off held the whole turn (heel tip
            // -6.17 mm, now 0.061 mm as the CALLEMEX settings' own: positive, material removed). It is minus the mean
            // contact point's angle about the pinion's axis: -0.1883 rad while the wheel's slot lay 0.0140 rad off centre;
            // its drive flank at mid face pitch has since turned 0.01565 rad, 0.0481 rad of the pinion's (x 43/14).
            KDD pinion = SpecifiedDrivePinion();
            Assert.InRange(pinion.HOMT, -0.141, -0.139);
            Assert.InRange(pinion.UOMT, 0, 0.0001);
        }

        [Fact]
        public void APinionsCallemexSettingsThatAreNotSolvedAreNotGiven()
        {
            var manufacturing = Callemex(12, 37, 35);
            // A coast flank whose pitch angle search finds no root (12/37 at 35 deg: below 19.5 deg its zero offset needs a
            // trial curvature below 0, from 19.7 to 24.3 deg the objective is -1.31 to -3.00 mm): its settings were the last
            // trial's, printed as solved (new spiral set: cutter radius 0.07063 m, CC angle 0.1022 rad); now NaN, and the
            // flank says why. The new spiral set's coast solves since its wheel is rolled at its mean point.
            KDD coast = manufacturing.PTET[0].AIMT.QZMT;
            Assert.True(double.IsNaN(((UUD)coast).PBMT));
            Assert.True(double.IsNaN(coast.VQL) && double.IsNaN(coast.HOMT) && double.IsNaN(coast.KNMT));
            Assert.Contains(coast.AVMT.SZRG, error => error.ToString().Contains("Machine Setting cannot be calculated"));
        }

        [Fact]
        public void CallemexPitchAngleSearchScansBeyondItsBracketForTheRoot()
        {
            var manufacturing = Callemex(13, 40);
            UUD drive = (UUD)manufacturing.PTET[0].XIMT.QZMT;
            // 13/40 at 30 deg: the bracket, 0.75 to 1.25 times the root angle 16.13 deg, holds no sign change (-0.370 mm at
            // 12.10 deg to -1.63 mm at 13.06 deg, then no heel root); the scan has 1.260 mm at 10.84 deg and 0.090 mm at
            // 11.74 deg: its root, 11.81 deg by linear interpolation, lies below the bracket (all NaN before the scan).
            Assert.InRange(drive.PBMT * 180 / Math.PI, 11.79, 11.83);
            Assert.True(drive.PBMT < 0.75 * drive.GAGT.CRCT);
            Assert.InRange(drive.FNMT, 2.78, 2.83);
            Assert.False(double.IsNaN(drive.VQL) || double.IsNaN(drive.HOMT));
            Assert.DoesNotContain(drive.AVMT.SZRG, error => error.ToString().Contains("Machine Setting cannot be calculated"));
        }

        [Fact]
        public void CallemexTrialCurvatureSearchPassesTheTiltsHalfTurn()
        {
            var manufacturing = Callemex(16, 48, 35);
            UUD drive = (UUD)manufacturing.PTET[0].XIMT.QZMT;
            // 16/48 at 35 deg: walking up from 0.5 1/m, the drive's trial curvature meets the cutter distance's sign flip at
            // 0.5213 1/m (the tilt's half turn: offset +65.2 to -65.2 mm), which is no root; past it the offset is zero at
            // 0.87 1/m, where the pitch angle is 16.88 deg (every setting NaN before).
            Assert.InRange(drive.PBMT * 180 / Math.PI, 16.85, 16.91);
            Assert.InRange(drive.QBMT, 0.86, 0.88);
            Assert.False(double.IsNaN(drive.VQL) || double.IsNaN(drive.HOMT));
        }

        [Fact]
        public void CallemexPitchAngleObjectiveIsAFunctionOfThePitchAngleAlone()
        {
            var manufacturing = Callemex();
            UUD drive = (UUD)manufacturing.PTET[0].XIMT.QZMT;
            double pitch = drive.PBMT;
            drive.MVMT();
            // A trial (UUD.OBMT, with the settings' change events held back as EXV holds them) after the flank grid: the
            // fillet search took the set-up's transforms the grid had cached, the last settings', for the trial's own
            // (1.809 mm at the solved 13.035 deg, then 0 on the next call).
            drive.SPMT.VT = true;
            var objective = typeof(UUD).GetMethod("OBMT", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            double value = (double)objective.Invoke(drive, new object[] { pitch, new object[0] });
            drive.SPMT.VT = false;
            Assert.InRange(value, -1e-6, 1e-6);
        }

        [Fact]
        public void CallemexPitchAngleSearchTakesNoJumpForARoot()
        {
            var manufacturing = Callemex(11, 34, 35);
            KDD drive = manufacturing.PTET[0].XIMT.QZMT;
            // 11/34 at 35 deg: the drive's objective jumps back and forth across zero in its bracket (11.8 to 19.7 deg) and
            // has no root there or in the scan; the bracket search took a jump at 15.845 deg (objective -0.729 mm) for one,
            // and its settings were printed as solved.
            Assert.True(double.IsNaN(((UUD)drive).PBMT) && double.IsNaN(drive.VQL) && double.IsNaN(drive.HOMT));
            Assert.Contains(drive.AVMT.SZRG, error => error.ToString().Contains("Machine Setting cannot be calculated"));
        }

        [Fact]
        public void TheMeshConfigsFilletGridsGiveTheWheelsGridsThatCannotBeWorkedOutAsNoPoints()
        {
            var manufacturing = Callemex();
            // The tooth contact's wheel fillet grids (BMD.TD, GD) are null where a point fails ('Cannot calculate the
            // fillet grid'); the table of such a grid ended the mesh config's Fillet Grids in NullReferenceException.
            MMD mesh = ((ODD)manufacturing.PTET[0]).UAMT;
            Assert.Null(mesh.VPMT.GD);
            Assert.NotNull(mesh.RIMT);
        }

        [Fact]
        public void SpiralBevelPinionsDriveFilletIsGeneratedByItsCuttersEdgeRadiusDownToItsFlank()
        {
            var manufacturing = Callemex();
            KDD drive = manufacturing.PTET[0].XIMT.QZMT;
            // The fillet rows run over the edge radius's angle, 0 at the tip to 90 deg - 14 deg where it meets the blade;
            // the range was the circular arc blade's arc length to its tip, NaN for this straight blade's edge radius 0
            // (every point NaN, 'Failed to calculate Pinion Fillet.'). The wheel's points took it as their blade's range.
            Assert.Empty(drive.AVMT.SZRG);
            QED[,] fillet = drive.RVMT;
            OED[] boundary = drive.GVMT;
            int last = fillet.GetUpperBound(0);
            for (int j = 0; j < boundary.Length; j++)
            {
                // The edge radius's last point is where the blade starts: the fillet's last row is the fillet/flank boundary.
                Assert.Equal(boundary[j].UM.QOA, fillet[last, j].UM.QOA, 9);
                Assert.Equal(boundary[j].UM.ROA, fillet[last, j].UM.ROA, 9);
                Assert.Equal(boundary[j].UM.IOA, fillet[last, j].UM.IOA, 9);
                Assert.Equal(boundary[j].EM.ROA, fillet[last, j].EM.ROA, 9);
            }
        }

        [Fact]
        public void ThePinionsRoughSlotIsTurnedByItsOwnSettings()
        {
            var manufacturing = Callemex(spiralAngle: 35);
            ODD pinion = (ODD)manufacturing.PTET[0];
            DED rough = pinion.YLMT;
            double turn = rough.HOMT, coneDistance = rough.HGET;
            // The finish stock's score (ODD.PLMT, the rough settings' optimiser's objective) at another reference cone
            // distance, then at the start's: the rough points took the set-up of the settings worked out before, so the
            // turn was the other cone distance's (0.1057 rad for 0.1815).
            rough.HGET = coneDistance + 0.005;
            pinion.PLMT(rough.DGET);
            rough.HGET = coneDistance;
            pinion.PLMT(rough.DGET);
            Assert.Equal(turn, rough.HOMT, 12);
        }

        [Fact]
        public void ThePinionsRoughSettingsAreOptimisedToTheStockFromTheStart()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            ((WFU)design).KDL = 35 * Math.PI / 180;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            design.writeTo(path);
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // DED.LGET (blank offset, increment, reference cone distance, spiral angle) had no caller; at the start's
                // settings the concave stock is -0.82 to 0.76 mm, 48 of its 63 points below the 0.3 mm minimum.
                Assert.Equal(0, Program.Main(new[] { path, "BevelManufacturing", "set", "WTET", "CALLEMEX", "PTET", "0",
                    "Pinion Rough Machine Setting", "optimise", "0.0003", "Pinion Config", "Mesh Config", "Finish Stock Report" }));
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(path);
            }
            // Each flank's 7 x 9 table (mm): rows 2 to 7 now at or above the minimum (concave 0.39 to 0.97 mm); the first
            // row, the finish flanks' fillet/flank boundary, lies below the rough flanks (README): concave 0.15 to 0.40 mm.
            var stocks = Regex.Matches(output.ToString(), @"<td>(-?[0-9.E+-]+) mm</td>");
            Assert.Equal(126, stocks.Count);
            for (int k = 0; k < 126; k++)
                if (k % 63 >= 9)
                    Assert.InRange(double.Parse(stocks[k].Groups[1].Value, CultureInfo.InvariantCulture), 0.3, 3);
        }

        [Fact]
        public void TheWheelsCallemexSettingsCutTheCuttersSlotAtItsMeanPoint()
        {
            foreach (var taper in new[] { SpiralBevelToothTaper.Standard, SpiralBevelToothTaper.Duplex })
            {
                var design = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                design.ToothTaper = taper;
                var manufacturing = (QMD)design.GetInjection(GearSetModes.BevelManufacturing);
                double gleason = ((KUD)manufacturing.MIMT.LWMT).JG;
                manufacturing.WTET = ConicalMachineSettingCalculationMethods.CALLEMEX;
                var settings = (KUD)manufacturing.MIMT.LWMT;
                RNU wheel = settings.QD;
                BMD mesh = manufacturing.PTET[0].XIMT.UAMT.VPMT;
                var drive = new JJD(mesh, ActiveConicalFlank.Drive, new UZP(wheel.XQL, 0));
                var coast = new JJD(mesh, ActiveConicalFlank.Coast, new UZP(wheel.XQL, 0));
                // The wheel's slot at mid face pitch, normal to its spiral, is the cutter's at the mean dedendum above its
                // tip: W + 2 h_f tan 20 deg, 10.067 mm. The work's mean point lies (MJL + MCCB) cos(gamma_m) + r_m
                // sin(gamma_m) from the cradle axis; the cutter was set and rolled at R_m - h_f cos(theta_f) / tan(delta_f),
                // 2.98 mm toward the toe of a standard taper (slot 10.40 mm) and 0.87 mm of a duplex one (MCCB -5.94 mm,
                // slot 10.09 mm), which R_m cos(theta_f) misses by 1.95 mm toward the heel (slot 10.27 mm).
                double slot = Math.Abs(Math.IEEERemainder(JZP.TG(drive.UM) - JZP.TG(coast.UM), 2 * Math.PI)) * JZP.BT(drive.UM) * Math.Cos(design.KDL);
                double hand = settings.RD.AXV + 2 * wheel.IRL * Math.Tan(design.PressureAngle);
                Assert.InRange(slot, hand - 0.02e-3, hand + 0.02e-3);
                // Standard taper: the work's mean point lies R_m cos(theta_f) from the cradle axis and rolls at the Gleason
                // method's cos(theta_f) / sin(delta_2).
                if (taper == SpiralBevelToothTaper.Standard)
                    Assert.Equal(gleason, settings.JG, 6);
            }
        }
    }
}
