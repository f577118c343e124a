using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLEMEX.Tests
{
    public class CylindricalSetDesignTests
    {
        // The example pair as a set, with a 55-tooth third gear meshing the wheel at 120 mm.
        private static PWU ExampleChainOfThree()
        {
            using (var file = new RQV())
            {
            XmlDocument document = file.UD;
            document.Load(Iso6336RatingTests.Example());
            document.DocumentElement.SetAttribute("Type", "CylindricalGearSetDesign");
            var wheel = (XmlElement)document.DocumentElement["Gears"].LastChild;
            var third = (XmlElement)wheel.CloneNode(true);
            third.SetAttribute("GearID", "2");
            third.SetAttribute("NumberOfTeeth", "55");
            third.SetAttribute("Name", "Third");
            wheel.ParentNode.AppendChild(third);
            var mesh = (XmlElement)document.DocumentElement["Meshes"].FirstChild.CloneNode(true);
            mesh.SetAttribute("PinionID", "1");
            mesh.SetAttribute("WheelID", "2");
            mesh.SetAttribute("CentreDistance", "0.12");
            document.DocumentElement["Meshes"].AppendChild(mesh);
            return (PWU)DCU.CreateObject(file);
            }
        }

        [Fact]
        public void AThirdGearInAChainTakesItsMeshsProfileShiftSumLessTheWheels()
        {
            PWU set = ExampleChainOfThree();
            DZU third = set.NTGT[2];
            QYU mesh = set.JTGT[1];
            // ISO 21771, m_n 2.27093 mm, alpha_n 20 deg, beta 25 deg: sum x of 31/41 at 90 mm -0.089639 (x1 0, so x2),
            // of 41/55 at 120 mm -0.119519, so x3 = -0.119519 + 0.089639 = -0.029880 (the walk from the third gear
            // to the root gave +0.029880, d_a 142.4908 mm, epsilon_alpha 1.57215);
            // d_a3 = 55 m_n / cos beta + 2 m_n (1 + x3) = 137.8168 + 4.4026 = 142.2194 mm;
            // epsilon_alpha = (sqrt(r_a2^2 - r_b2^2) + sqrt(r_a3^2 - r_b3^2) - a' sin alpha_wt) / p_bt = 1.529855.
            Assert.Equal(-0.119518711, mesh.MFFT, 8);
            Assert.Equal(0.142219376, third.HWO, 8);
            Assert.Equal(1.5298547, mesh.FYGT, 6);
        }

        [Fact]
        public void ALoadedSetStandsItsGearsAtTheMeshesCentreDistances()
        {
            // The example pair, read from its file: the set drawing places the wheel 90 mm along x (it drew it about
            // the origin, on the pinion), its tip circle (d_a 106.868 mm) from 36.566 to 143.434 mm.
            var pair = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var drawing = (TBM)((VYM)pair.GearSetDrawing()).Content;
            var wheel = ((TBM)drawing.Elements[1]).Outline.ToList();
            Assert.Equal(0.09 + 0.106868227 / 2, wheel.Max(p => p.QOA), 8);
            Assert.Equal(0.09 - 0.106868227 / 2, wheel.Min(p => p.QOA), 8);

            // A planetary train read back (Copy): the planet at the sun mesh's 74.25 mm on its first planet angle, its
            // planet circle 2 a; the annulus on the sun, through the internal mesh (all stood at the origin).
            var planetary = (SDM)new SDM(LDM.LYY).MJY();

            KUM planet = planetary.PYXT[0];
            Assert.Equal(0.07425, planet.INFT(-1).XEY, 12);
            Assert.Equal(planet.KNL.DBTT, planet.INFT(-1).PXET, 12);
            Assert.Equal(0.1485, planet.KNL.EEW, 12);
            Assert.Equal(0.0, planetary.NYXT[0].INFT(-1).XEY, 12);
        }

        [Fact]
        public void AGearsDrawingByNameHoldsItsTeethBetweenItsRootAndTipCircles()
        {
            // The example pinion's drawing by name ('Pinion Gear', ERM.EOV): its 31 teeth, each turned a pitch on, between
            // d_f 71.999217 and d_a 82.218406 mm (it held them rendered, empty groups, every tooth unturned at the origin).
            var pair = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var teeth = (TBM)pair.CreateDrawable("Pinion Gear").Content;
            Assert.Equal(31, teeth.Elements.Count);
            Assert.Equal(2 * Math.PI / 31, teeth.Elements[1].Rotation, 12);
            Assert.Equal(0.0719992168 / 2, teeth.Outline.Min(p => p.XEY), 9);
            Assert.Equal(0.0822184057 / 2, teeth.Outline.Max(p => p.XEY), 9);
        }

        [Fact]
        public void AnAnnulusWarnsOfItsFaceWidthOverDiameterOnlyBelowTheConstraintsMinimum()
        {
            // The face width over the reference diameter's size, at least 0.06 by the default constraints: a new train's
            // annulus, b 40 mm over d -221.1 mm (67 x 3.3 mm), 0.180914 (it gave -0.180914 and warned at every face width);
            // at 13 mm, 0.058797, it warns.
            var train = (SDM)new SDM(LDM.LYY).MJY();
            DZU annulus = train.NYXT[0];
            Func<string[]> warnings = () => train.Status.SZRG.Concat(train.Status.GSRG).Select(m => m.WBRG.ToString()).Where(m => m.StartsWith("FaceWidthByDiameterRatio")).ToArray();
            Assert.Equal(0.04 / 0.2211, annulus.FaceWidthByDiameterRatio, 12);
            Assert.Empty(warnings());
            annulus.JRV = 0.013;
            Assert.Equal(new[] { "FaceWidthByDiameterRatio is 0.0587969, which is outside the range 0.06 to Infinity." }, warnings());
        }

        [Fact]
        public void ATrainsPlanetToAnnulusLineOfActionIsTangentToBothBaseCircles()
        {
            // A new train's internal mesh, the planet at (74.25, 0) mm, the annulus at the origin, alpha_wt 22.5 deg: its line
            // of action from the planet's base circle (r_b 36.3 cos alpha_wt = 33.5368 mm) at (105.2340, -12.8340) mm to the
            // annulus's (r_b 110.55 cos alpha_wt = 102.1349 mm) at (94.3603, -39.0853) mm, each radius square to it, a sin alpha_wt
            // = (102.1349 - 33.5368) tan alpha_wt = 28.4142 mm long (it drew none).
            var train = (SDM)new SDM(LDM.LYY).MJY();
            QYU mesh = train.JTGT[1];
            Assert.Equal("Planet to Annulus", mesh.DrawingName);
            var line = ((TBM)mesh.DrawingAtPhase(0, "Line of Action").Content).Elements.OfType<NBM>().Single().Points;
            UZP planet = UZP.HVIT(line[0], new UZP(0.07425, 0)), annulus = line[1], along = UZP.HVIT(line[1], line[0]);
            double angle = 22.5 * Math.PI / 180;
            Assert.Equal(0.0363 * Math.Cos(angle), planet.XEY, 12);
            Assert.Equal(0.11055 * Math.Cos(angle), annulus.XEY, 12);
            Assert.Equal(0.0, along.QOA * planet.QOA + along.ROA * planet.ROA, 12);
            Assert.Equal(0.0, along.QOA * annulus.QOA + along.ROA * annulus.ROA, 12);
            Assert.Equal(0.07425 * Math.Sin(angle), along.XEY, 12);
        }

        [Fact]
        public void ATrainsSetDrawingTurnsEachGearAsItsMeshDrawingDoes()
        {
            // A new train: the sun's tooth 0 on the x axis faces a space of planet 0 at (74.25, 0) mm, whose teeth stand at odd
            // multiples of pi/22 (tooth 0 at pi + pi/22), so a space faces an annulus tooth on the x axis (its tooth 0 at 24 pi/67).
            // Each drawn with tooth 0 about +y (an annulus half a pitch on), so turned -pi/2, pi/2 + pi/22 = 1.713596 and
            // 25 pi/67 - pi/2 = -0.398560 rad, as the mesh drawings at phase 0 turn them (it turned them 0, pi + pi/22 = 3.284392
            // and 24 pi/67 = 1.125347 rad: the teeth crossed).
            var train = (SDM)new SDM(LDM.LYY).MJY();
            var set = ((TBM)((VYM)train.GearSetDrawing()).Content).Elements;
            Assert.Equal(-Math.PI / 2, set[0].Rotation, 12);
            Assert.Equal(Math.PI / 2 + Math.PI / 22, ((TBM)set[1]).Elements[0].Rotation, 12);
            Assert.Equal(25 * Math.PI / 67 - Math.PI / 2, set[2].Rotation, 12);
        }

        [Fact]
        public void AMeshsNvhContactRatioRatingsAreItsOverlapAndTransverseContactRatios()
        {
            // Example mesh: epsilon_beta = b sin beta / (pi m_n) = 0.02 x 0.422618 / (pi x 2.270931 mm) = 1.184744;
            // epsilon_alpha (ISO 21771) 1.486693. All three printed 0.
            var mesh = ((PWU)DCU.CreateObject(Iso6336RatingTests.Example())).JTGT[0];
            Assert.Equal(1.1847439, mesh.MinimumApproxAxialContactRatio, 6);
            Assert.Equal(1.486693, mesh.MinimumApproxTransverseContactRatio, 6);
            Assert.Equal(1.1847439, mesh.MinimumApproxTransverseAndAxialContactRatio, 6);
        }

        [Fact]
        public void ASunWhoseFormCircleIsItsBaseCircleIsDrawnWithItsInvoluteFromThere()
        {
            // A new train at m_n 3 mm: an undercut sun of 18 teeth (x -0.6, alpha_n 22.5 deg), 27 planets' teeth and a
            // 72-tooth annulus at 67.5 mm. Its fillet, the rack tip's path, cuts the involute at d_Ff 49.9522 mm, by hand too,
            // above d_b 49.889 mm (it met none while the tip was moved the mirrored way, and the form circle was the closest
            // approach, the involute's start on the base circle, where the involute's parameter, YHE.BD, was NaN: 30 NaN
            // points on each tooth's involute, 4 on its tip arc).
            DZU sun = Train("0.003", 0, new[] { "18", "27", "72" }, "0.0675").NTGT.OfType<DZU>().First();
            Assert.Equal(0.0499522, sun.RSFT.PPFT.MMXT, 7);
            var outlines = sun.GSFT.LXAT().Entities.OfType<WW.Cad.Model.Entities.DxfLwPolyline>().ToList();
            Assert.All(outlines.SelectMany(o => o.Vertices), v => Assert.False(double.IsNaN(v.X) || double.IsNaN(v.Y)));
            var start = outlines[0].Vertices[outlines[0].Vertices.Count - 1];
            Assert.Equal(sun.RSFT.PPFT.MMXT / 2 * 1e3, Math.Sqrt(start.X * start.X + start.Y * start.Y), 9);
        }

        // A new train with its normal module, helix angle, teeth and centre distance edited in its file, as a user edits them.
        internal static SDM Train(string module, double helix, string[] teeth, string centreDistance)
        {
            using (var file = new RQV())
            {
                new SDM(LDM.LYY).writeTo(file.UD);
                XmlElement root = file.UD.DocumentElement;
                root.SetAttribute("NormalModule", module);
                root.SetAttribute("HelixAngle", helix.ToString("R", CultureInfo.InvariantCulture));
                foreach (var gear in root["Gears"].ChildNodes.Cast<XmlElement>().Select((g, i) => (g, i)))
                    gear.g.SetAttribute("NumberOfTeeth", teeth[gear.i]);
                foreach (XmlElement mesh in root["Meshes"].ChildNodes)
                    mesh.SetAttribute("CentreDistance", centreDistance);
                return (SDM)DCU.CreateObject(file);
            }
        }

        [Fact]
        public void ATrainsSunAndAnnulusOutlinesAreClosedOnTheirInvolutes()
        {
            // A new train (m_n 3.3 mm, alpha_n 22.5 deg): the sun (23 teeth, x -0.6) is cut by its rack's tip, whose move
            // along the pitch line brings the tip point's normal through the pitch point (it was the move of the point
            // mirrored, so the fillet started 4.41 deg, 2.70 mm, into the space). Its involute runs from r_a 39.27 mm at
            // 1.6593 deg from the tooth centre down to where it meets the fillet, r_Ff 35.0616 mm, by hand s/(2r) + inv alpha_t
            // - inv alpha_Ff = 2.5610 + 1.2327 - 0.0000 = 3.7937 deg (s 3.39259 mm, the thickness less its allowance). The annulus (67 teeth) runs
            // from its tip circle, r_a 109.23 mm, 2.0819 deg from the space centre, to its form circle, r_Ff 116.2425 mm, e/(2r) + inv alpha_t
            // - inv alpha = 0.4259 deg (e = pi m - s, s 3.38759 mm), then its fillet down to the root circle (its
            // involute lay on the base circle, r_b -102.13 mm, and its fillet ran through the centre, to r 5.55 mm).
            var train = (SDM)new SDM(LDM.LYY).MJY();
            foreach (var (gear, form, tip) in new[] { (train.NTGT.OfType<DZU>().First(), 3.7937, 1.6593), (train.NYXT[0], 0.4259, 2.0819) })
            {
                var outlines = gear.GSFT.LXAT().Entities.OfType<WW.Cad.Model.Entities.DxfLwPolyline>().ToList();
                var ends = outlines.SelectMany(o => new[] { o.Vertices[0], o.Vertices[o.Vertices.Count - 1] }).ToList();
                Func<WW.Math.Point2D, WW.Math.Point2D, double> apart = (a, b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
                Assert.All(ends.Select((e, i) => ends.Where((f, j) => j / 2 != i / 2).Min(f => apart(e, f))), gap => Assert.InRange(gap, 0, 1e-3));
                double root = Math.Abs(gear.TWO) / 2e-3, top = Math.Abs(gear.HWO) / 2e-3;
                Assert.All(outlines.SelectMany(o => o.Vertices), v => Assert.InRange(Math.Sqrt(v.X * v.X + v.Y * v.Y), Math.Min(root, top) - 1e-9, Math.Max(root, top) + 1e-9));
                var involute = outlines[0].Vertices;
                Func<WW.Math.Point2D, double> radius = v => Math.Sqrt(v.X * v.X + v.Y * v.Y), angle = v => Math.Atan2(v.X, v.Y) * 180 / Math.PI;
                Assert.Equal(Math.Abs(gear.QWO) / 2e-3, radius(involute[involute.Count - 1]), 6);
                Assert.Equal(form, angle(involute[involute.Count - 1]), 4);
                Assert.Equal(top, radius(involute[0]), 6);
                Assert.Equal(tip, angle(involute[0]), 4);
            }
        }
    }
}
