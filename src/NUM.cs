/*
 * Represents a planet carrier as a PUM that counts as neither internal nor external, and judges
 * the planetary layout around it. The sun and annulus are found through the carrier's registered
 * meshes, whose centre distances also hold the planet circle diameter, so these members only give
 * results once VUM has created the meshes. Four checks feed CreateStatus, which turns their count
 * into a colour and message and attaches a redesign action. UpdatePlanetTeeth rewrites the
 * carrier's teeth and planet circle from the sun and annulus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class NUM : PUM
    {
        private int _planetCount;

        public NUM(VUM design, KUM carrier)
            : base(design, carrier, false)
        {
            ID = carrier.HYTT;
            PlanetCount = carrier.VTL;
            // When VUM builds the model, parts are created before meshes, so this assignment
            // reaches no mesh yet; VUM afterwards sets each mesh's CentreDistance from the design.
            PlanetCircleDiameter = carrier.KNL.EEW;
        }

        public int PlanetCount
        {
            get { return _planetCount; }
            set
            {
                _planetCount = value;
            }
        }

        public double PlanetCircleDiameter
        {
            // The diameter is stored as a half in every mesh and read back from the first one;
            // with no meshes, First throws InvalidOperationException.
            get { return Meshes.First().CentreDistance * 2d; }
            set
            {
                foreach (IUM mesh in Meshes)
                {
                    mesh.CentreDistance = value / 2d;
                }
            }
        }

        public int IT { get => PlanetCount; set => PlanetCount = value; }

        public double PT { get => PlanetCircleDiameter; set => PlanetCircleDiameter = value; }

        public YQE HG() => CreateStatus();
        public void TG() => UpdatePlanetTeeth();

        public bool HasSun
        {
            get { return Sun != null; }
        }

        public IEnumerable<PUM> MeshedParts
        {
            get { return Meshes.Select(mesh => mesh.OtherGear(this)); }
        }

        public PUM Sun
        {
            // The carrier's own flags keep it out of these lookups. The first external meshed part
            // is taken as the sun and the first internal one as the annulus.
            get { return MeshedParts.FirstOrDefault(gear => gear.IsExternal); }
        }

        public bool HasAnnulus
        {
            get { return Annulus != null; }
        }

        public PUM Annulus
        {
            get { return MeshedParts.FirstOrDefault(gear => gear.IsInternal); }
        }

        public override bool IsPlanetCarrier
        {
            get { return true; }
        }

        public override bool IsExternal
        {
            get { return false; }
        }

        public bool CanAssembleEquallySpaced
        {
            get
            {
                // Without both a sun and an annulus there is nothing to check, so the layout
                // counts as assemblable.
                if (!HasSun || !HasAnnulus)
                {
                    return true;
                }
                double ratio = (double)(Annulus.Teeth + Sun.Teeth) / Sun.Teeth;
                for (int planet = 1; planet < PlanetCount; planet++)
                {
                    double planetSpacing = 2d * Math.PI / PlanetCount;
                    double sunPitch = 2d * Math.PI / Sun.Teeth;
                    // Each planet's ideal angle is snapped to a whole number of sun pitches scaled
                    // by the ratio and compared within 0.01 degrees. For a sun of 20, an annulus
                    // of 70 and 3 planets, the ratio is 4.5 and the product is 30k, so planet k
                    // lands exactly on k·120°.
                    double angle = Math.Round(ratio * planet * planetSpacing / sunPitch) * sunPitch / ratio;
                    if (!XBP.WG(angle, planet * Math.PI * 2d / PlanetCount, UnitConversions.ToRadians(0.01)))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool LacksHuntingRatio
        {
            get { return MeshedParts.Any(gear => XBP.OE(Math.Abs(gear.Teeth), Teeth) > 1); }
        }

        public bool HasFactorisingSun
        {
            get
            {
                if (!HasSun)
                {
                    return false;
                }
                return XBP.HM((double)Sun.Teeth / PlanetCount, 1e-12);
            }
        }

        public bool HasFactorisingAnnulus
        {
            get
            {
                if (!HasAnnulus)
                {
                    return false;
                }
                return XBP.HM((double)Annulus.Teeth / PlanetCount, 1e-12);
            }
        }

        public YQE CreateStatus()
        {
            YQE status = new YQE();
            System.Drawing.Color colour;
            string message = "";
            int problemCount = (LacksHuntingRatio ? 1 : 0) + (CanAssembleEquallySpaced ? 0 : 1) + (HasFactorisingAnnulus ? 1 : 0) + (HasFactorisingSun ? 1 : 0);
            // Zero flagged problems give green, exactly one gives orange, and two or more give
            // red; the message lists the same flags in a fixed order.
            if (problemCount == 0)
            {
                colour = System.Drawing.Color.Green;
            }
            else if (problemCount == 1)
            {
                colour = System.Drawing.Color.Orange;
            }
            else
            {
                colour = System.Drawing.Color.Red;
            }
            if (!CanAssembleEquallySpaced)
            {
                message = "Cannot be assembled with regular spaced planets. ";
            }
            if (LacksHuntingRatio)
            {
                message += "Does not have hunting ratio. ";
            }
            if (HasFactorisingSun)
            {
                message += "Has factorising sun. ";
            }
            if (HasFactorisingAnnulus)
            {
                message += "Has factorising annulus. ";
            }
            status.FGO(new JRE("P=" + PlanetCount, colour));
            status.IKPT = message;
            YQE result = new YQE();
            FOV redesignAction = new FOV(Design.ApplyRedesign);
            result.FGO(new LQE(redesignAction, status));
            return result;
        }

        internal override void CopyFrom(PUM design)
        {
            // The cast throws InvalidCastException unless the source is also a NUM; the base call
            // then copies Teeth.
            NUM carrier = (NUM)design;
            PlanetCircleDiameter = carrier.PlanetCircleDiameter;
            PlanetCount = carrier.PlanetCount;
            base.CopyFrom(design);
        }

        public void UpdatePlanetTeeth()
        {
            // Sun and Annulus must both exist. Integer division means an annulus of 70 and a sun
            // of 20 give 25, and an odd difference drops the remainder.
            Teeth = (Annulus.Teeth - Sun.Teeth) / 2;
            Design.MastaDesign.FGGT(Sun.ID, ID, -1, -1);
            double sunDiameter = Sun.Teeth * Design.NormalModule / Math.Cos(Design.MastaDesign.MBO);
            double planetDiameter = Teeth * Design.NormalModule / Math.Cos(Design.MastaDesign.MBO);
            double sum = sunDiameter + planetDiameter;
            // Both diameters are Z·mn/cos(MBO). With mn 2 and MBO 0, a sun of 20 and a planet of
            // 25 give 40 + 50 = 90, so each mesh gets a centre distance of 45.
            PlanetCircleDiameter = sum;
        }
    }
}
