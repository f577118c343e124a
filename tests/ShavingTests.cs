using System;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics;
using Xunit;

namespace CALLEMEX.Tests
{
    public class ShavingTests
    {
        [Fact]
        public void ExamplePinionShavedByItsDesignedShaver()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.Shaving;
            pinion.JQET(false);
            var shaver = (GBD)pinion.QJET;
            var shaved = (ASD)pinion.ZJET.UKQT;

            // The shaver takes the gear's module at its own helix: d0 = z0 mn / cos(beta0); crossed at the
            // difference of the operating helix angles, a little under 25 - 15 deg; it finishes the tooth to
            // its tip circle.
            Assert.Equal(shaver.SYO * design.UBO / Math.Cos(shaver.MBO), shaver.YDL, 12);
            Assert.InRange(Math.Abs(shaved.DWET), 9.5 * Math.PI / 180, 10 * Math.PI / 180);
            Assert.Equal(shaved.NUQT, shaved.LOV, 9);
        }

        // The second pair: z 23/57, m_n 3 mm, beta 15 deg, b 30 mm, a 125 mm, from the example.
        private static PWU SecondPair()
        {
            string path = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(Iso6336RatingTests.Example())
                    .Replace("NormalModule=\"0.0022709308609519764\"", "NormalModule=\"0.003\"")
                    .Replace("HelixAngle=\"0.43633231299858238\"", "HelixAngle=\"0.26179938779914941\"")
                    .Replace("NumberOfTeeth=\"31\"", "NumberOfTeeth=\"23\"").Replace("NumberOfTeeth=\"41\"", "NumberOfTeeth=\"57\"")
                    .Replace("FaceWidth=\"0.02\"", "FaceWidth=\"0.03\"").Replace("CentreDistance=\"0.09\"", "CentreDistance=\"0.125\""));
                return (PWU)DCU.CreateObject(path);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        private static JKD Shaved(PWU design, CylindricalMftFinishingMethods method)
        {
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = method;
            pinion.JQET(false);
            return pinion;
        }

        [Fact]
        public void ShaverOfA15DegreeGearCrossesItsAxisAt10Degrees()
        {
            JKD pinion = Shaved(SecondPair(), CylindricalMftFinishingMethods.Shaving);
            var shaver = (GBD)pinion.QJET;
            var shaved = (ASD)pinion.ZJET.UKQT;

            // The left hand 15 deg pinion takes a right hand 5 deg shaver: the axes cross at the
            // difference, 10 deg (a little under at the operating helix angles), and the shaver
            // reaches below the reference circle.
            Assert.Equal(5 * Math.PI / 180, shaver.MBO, 12);
            Assert.Equal(Gears.Hand.Right, shaver.VKJT);
            Assert.InRange(Math.Abs(shaved.DWET), 9.5 * Math.PI / 180, 10 * Math.PI / 180);
            Assert.True(shaved.HDUT < shaver.HWO / 2 + CGM.RT(shaved.RIV) / 2);

            // Its conventional shaving dynamics redress the shaver and chart finite forces (the
            // torque, Relative Force 3, at its two ends too: each end takes the tooth count of its range).
            var dynamics = (DVD<SND>)pinion.AdditionalData.ConventionalAnalysis;
            dynamics.CMJT();
            Assert.Equal(11, dynamics.RedressingSettings.Count);
            Assert.InRange(dynamics.GMJT.Value, 0.9 * shaver.HWO, shaver.HWO);
            var chart = dynamics.MinStartMinEndOfShavingProfileChart;
            foreach (string series in new[] { "Relative Force 1", "Relative Force 2", "Relative Force 3" })
            {
                var points = chart.SeriesDataFor(series).ToList();
                Assert.Equal(101, points.Count);
                Assert.All(points, p => Assert.False(double.IsNaN(p.ROA) || double.IsInfinity(p.ROA)));
            }
        }

        [Fact]
        public void ShavedMinimumThicknessToothKeepsItsFillet()
        {
            // The shaver's tip path starts at the shaved form circle, just below the end of the
            // shaved involute, and the minimum and average thickness teeth keep a fillet below
            // it, on both pairs.
            foreach (PWU design in new[] { (PWU)DCU.CreateObject(Iso6336RatingTests.Example()), SecondPair() })
            {
                var shaved = Shaved(design, CylindricalMftFinishingMethods.Shaving).ZJET;
                foreach (RSD tooth in new[] { shaved.DKQT, shaved.UKQT })
                {
                    Assert.False(tooth.Status.EHGT, tooth.Status.ToString());
                    Assert.NotEmpty(tooth.GearFilletPoints);
                }
                // Its generating circle is where the shaving mesh's transverse pressure angle
                // meets the involute: d_v = d_b / cos(alpha'_t), 72.081 mm / cos 21.534 deg =
                // 77.490 mm on the example's minimum thickness tooth.
                var minimum = (ASD)shaved.DKQT;
                Assert.Equal(CGM.DT(minimum.RIV) / Math.Cos(minimum.HRQT), minimum.GeneratingCircleDiameter, 12);
                if (design.NTGT[0].RBO == 31)
                {
                    // The example's minimum thickness tooth has its ISO form and stress
                    // correction factors, as the average one has.
                    foreach (GZD tooth in new[] { shaved.JKQT, shaved.QKQT })
                    {
                        Assert.InRange(tooth.DDQT, 1, 2.5);
                        Assert.InRange(tooth.UDQT, 1, 4);
                    }
                }
            }
        }

        [Fact]
        public void PlungeShavingRedressingsOfAHobbedGearSayTheyHaveNoShaver()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.JQET(false);

            // Finished by hobbing, the gear has no shaver: the dynamics run on the database's
            // read-only one and calculate no redressings, and their charts say so.
            var dynamics = (DVD<FOD>)pinion.AdditionalData.PlungeAnalysis;
            var error = Assert.Throws<InvalidOperationException>(() => dynamics.MinStartMinEndOfShavingProfileChart);
            Assert.Contains("not a shaver (its finishing method is Hobbing)", error.Message);
            Assert.Contains(dynamics.Status.SZRG, item => item.ToString().Contains("not a shaver"));
        }

        private static JKD PlungeShavedPinion()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = CylindricalMftFinishingMethods.PlungeShaving;
            pinion.JQET(false);
            return pinion;
        }

        [Fact]
        public void PlungeShaverListsItsEdgeRadiusAsNotReported()
        {
            // The plunge shaver's list of what it does not report (the start's print reads it) takes its edge
            // radius from the abstract cutter design it is (XYD): the shaver has none.
            var shaver = (CYD)PlungeShavedPinion().QJET;
            Assert.Contains(nameof(XYD.KPV), shaver.InvalidReportablePropertyStrings);
        }

        [Fact]
        public void ExamplePinionPlungeShavingDynamicsRedressTheShaver()
        {
            var dynamics = PlungeShavedPinion().AdditionalData.PlungeAnalysis;
            dynamics.CMJT();
            GBD shaver = dynamics.LUJT.WT;

            // The new shaver and ten redressings of 0.1 mm down to the life thickness; the life
            // shaver's tip is cut down so that it starts shaving where the new one does.
            Assert.Equal(11, dynamics.RedressingSettings.Count);
            Assert.Equal(shaver.XNV - 10 * dynamics.QMJT, dynamics.RMJT.Value, 12);
            Assert.Equal(dynamics.NewCutterStartOfShaving.NSDT, dynamics.LifeCutterStartOfShaving.NSDT, 9);
            Assert.InRange(dynamics.GMJT.Value, 0.19, shaver.HWO);

            // The crossed-axis mesh without backlash, by hand: z1 inv(awt1) + z2 inv(awt2) = the
            // sum of z inv(at) + 2 x tan(an), with sin(awt) sin(90 deg - beta_b) equal on both,
            // gives awt = 21.5659 deg on the gear, 20.3519 deg on the shaver, and
            // a = rb1 / cos(awt1) + rb2 / cos(awt2) = 136.1340 mm.
            var mesh = new NTM(dynamics.LUJT.HG, shaver);
            Assert.Equal(21.5659, mesh.EIXT * 180 / Math.PI, 4);
            Assert.Equal(20.3519, mesh.JIXT * 180 / Math.PI, 4);
            Assert.Equal(0.1361340, mesh.HDUT.Value, 7);
        }

        [Fact]
        public void PlungeShavingViewModelChartsTheGearSideOfEachRedressing()
        {
            var model = new PlungeShavingDynamicsViewModel { Gear = PlungeShavedPinion() };
            model.ProfileRangeCalculationSource = ActiveProfileRangeCalculationSource.DesignedGear;
            model.Calculation.CMJT();
            CSD gear = model.Calculation.LUJT.HG;

            // The shaved profile starts at the gear's form circle at every redressing, charted as
            // the roll angle there, sqrt((dFf / db)^2 - 1).
            var points = model.CurrentRedressingChart2.SeriesDataFor("DesignedGear").ToList();
            Assert.Equal(11, points.Count);
            double rollAngle = Math.Sqrt(Math.Pow(gear.QWO / (2 * CGM.GT(gear)), 2) - 1);
            Assert.All(points, p => Assert.Equal(rollAngle, p.X, 9));
        }

        [Fact]
        public void PlungeShavingRedressingChartGivesTheShaverTipInTheChosenProfileMeasurement()
        {
            var model = new PlungeShavingDynamicsViewModel { Gear = PlungeShavedPinion() };
            model.Calculation.CMJT();
            GBD shaver = model.Calculation.LUJT.WT;
            var measurement = YDM.LYY.EWXT;
            try
            {
                // With profiles measured as roll distance, each redressing's shaver tip is charted
                // as the shaver's roll distance there, sqrt(da0^2 - db0^2) / 2.
                YDM.LYY.EWXT = Gears.GearDesigns.Cylindrical.CylindricalGearProfileMeasurementType.RollDistance;
                var points = model.RedressingChart.SeriesDataFor("Tip").ToList();
                Assert.Equal(11, points.Count);
                for (int i = 0; i < points.Count; i++)
                {
                    double tip = model.RedressingSettings[i].TipDiameter;
                    Assert.Equal(0.5 * Math.Sqrt(tip * tip - shaver.UYO * shaver.UYO), points[i].Y, 9);
                }
            }
            finally
            {
                YDM.LYY.EWXT = measurement;
            }
        }

        [Fact]
        public void DisposedPlungeShavingViewModelNoLongerAnswersSettingsChanges()
        {
            var model = new PlungeShavingDynamicsViewModel { Gear = PlungeShavedPinion() };
            model.Dispose();
            VND settings = VND.LYY;
            var flank = settings.YTJT;

            // A change to the shared plunge shaving settings after the view model is disposed
            // reaches only the view models still in use.
            try
            {
                settings.YTJT = flank == VND.PlungeShavingDynamicFlank.LeftFlank ? VND.PlungeShavingDynamicFlank.RightFlank : VND.PlungeShavingDynamicFlank.LeftFlank;
            }
            finally
            {
                settings.YTJT = flank;
            }
        }

        [Fact]
        public void PlungeShavingOfTheDesignedGearReportsItsRedressingsUnlessItHasNone()
        {
            var model = new PlungeShavingDynamicsViewModel { Gear = PlungeShavedPinion() };
            model.ProfileRangeCalculationSource = ActiveProfileRangeCalculationSource.DesignedGear;
            var calculation = (HVD<FOD>)model.Calculation;

            // Redressing is on by default, so its chart is reported; with "No Redressing?" it is not.
            Assert.DoesNotContain(nameof(HVD<FOD>.RedressingChart), calculation.InvalidReportablePropertyStrings);
            calculation.NoRedressing = true;
            Assert.Contains(nameof(HVD<FOD>.RedressingChart), calculation.InvalidReportablePropertyStrings);
        }

        [Fact]
        public void PlungeShaverKeepsTheGearsNormalBasePitch()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            var model = Gears.Manufacturing.Cylindrical.PlungeShaving.PlungeShaverViewModel.CreatePlungeShaverViewModelForTest(new UTM(pinion.BNL, pinion.IKL));

            // A shaver of 22 deg pressure angle takes the module mn cos(20 deg) / cos(22 deg), and its
            // design copy follows it.
            model.PlungeShaverInputs.EEJT = new Utility.Property.Overridable<double>(22 * Math.PI / 180);
            Assert.Equal(design.UBO * Math.Cos(20 * Math.PI / 180) / Math.Cos(22 * Math.PI / 180), model.PlungeShaverInputs.MEJT.Value, 12);
        }

        [Fact]
        public void PlungeShaverMeetsTheGearTipFormAndItsDynamicsTraceWholeContactLines()
        {
            JKD pinion = PlungeShavedPinion();
            var shaver = (CYD)pinion.QJET;

            // The shaver's form circle meets the gear's tip form circle (82.218 mm) on the
            // crossed-axis path of contact, the common normal through the pitch point: roll
            // sqrt(rFa^2 - rb1^2) - rb1 tan(awt1) = s cos(bb1) on the gear, rb2 tan(awt2) - s cos(bb2)
            // on the shaver, so dFf0 = 191.0103 mm; its face width spans the contacts of the
            // gear's 20 mm face, 21.90 mm.
            Assert.Equal(0.1910103, shaver.IOJT.Value, 6);
            Assert.InRange(shaver.JRV, 0.02, 0.025);

            // Plunge shaving dynamics of the new shaver: a contact line that crosses the whole
            // face runs along the base helix, b / cos(bb1) = 20 mm / cos 23.399 deg = 21.792 mm;
            // the relative forces on the centre plane are finite.
            var dynamics = (DVD<FOD>)pinion.AdditionalData.PlungeAnalysis;
            dynamics.CMJT();
            FOD redressing = dynamics.RedressingMinSSPMinESP.Redressings[0];
            redressing.WGJT();
            Assert.InRange(redressing.VGJT().Max(p => p.ROA), 0.021782, 0.021802);
            Assert.All(dynamics.MinStartMinEndOfShavingProfileChart.SeriesDataFor("Relative Force On Center Plane"), p => Assert.False(double.IsNaN(p.ROA) || double.IsInfinity(p.ROA)));
        }
    }
}
