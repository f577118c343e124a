using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A material type of ISO 6336-5: its allowable stress numbers σHlim and σFlim as lines
    /// A·x + B in the surface hardness x over a hardness range for each quality grade, the life
    /// factor curves of ISO 6336-2 (Z_NT) and ISO 6336-3 (Y_NT) that its material group takes, and
    /// the default elastic and strength values its materials start from. The plain types are the
    /// ISO 6336-5:1996 set; <see cref="VAP"/> holds the ISO 6336-5:2003 set.
    /// </summary>
    public class NAP
    {
        // The ISO 6336-5 material class of the material type.
        public Materials.ISOMaterialClasses XG { get; protected set; }

        /// <summary>
        /// The name of the material type.
        /// </summary>
        public string JD { get; protected set; }

        /// <summary>
        /// The quality grades the type offers, lowest first.
        /// </summary>
        public QualityGrade[] YT { get; protected set; }

        /// <summary>
        /// The hardness scale of the type's allowable stress lines (HBW or HV).
        /// </summary>
        public HardnessType BT { get; protected set; }

        /// <summary>
        /// Young's modulus, Pa.
        /// </summary>
        public double NG { get; protected set; }

        /// <summary>
        /// Poisson's ratio.
        /// </summary>
        public double OG { get; protected set; }

        /// <summary>
        /// Density, kg/m³.
        /// </summary>
        public double PG { get; protected set; }

        /// <summary>
        /// Tensile strength, Pa.
        /// </summary>
        public double AG { get; protected set; }

        /// <summary>
        /// Yield (proof) strength, Pa.
        /// </summary>
        public double IG { get; protected set; }

        /// <summary>
        /// Raised when the type changes.
        /// </summary>
        public event EventHandler P;

        // Further classes the type belongs to, narrower than XG (e.g. the steels a class names).
        private ISOMaterialClasses[] otherClasses = new ISOMaterialClasses[0];

        // Life factor groups: contact after ISO 6336-2 Table 2, bending after ISO 6336-3 Table 3.
        private enum ContactLife { Hardened, Nitrided, NitroCarburized }

        private enum BendingLife { ThroughHardened, SurfaceHardened, Nitrided, NitroCarburized }

        private ContactLife contactLife;

        private BendingLife bendingLife;

        // One line σ = A·x + B (N/mm²) of a grade, valid for x from Min to Max.
        private sealed class Line
        {
            public QualityGrade Grade;
            public double A, B, Min, Max;
        }

        private readonly List<Line> contactLines = new List<Line>();

        private readonly List<Line> bendingLines = new List<Line>();

        protected NAP()
        {
        }

        /// <summary>
        /// Whether the type is of one of the classes <paramref name="P"/>.
        /// </summary>
        public bool ZG(params ISOMaterialClasses[] P)
        {
            return P.Contains(XG) || P.Any(c => otherClasses.Contains(c));
        }

        /// <summary>
        /// Whether <paramref name="P"/> is the same type of the same set.
        /// </summary>
        public bool DG(NAP P)
        {
            return P != null && P.GetType() == GetType() && P.JD == JD;
        }

        /// <summary>
        /// The hardness range (in <see cref="BT"/>) of the type's contact stress line at grade
        /// <paramref name="P"/>; any hardness for a type without lines.
        /// </summary>
        public DoubleRange ZT(QualityGrade P)
        {
            Line line = LineOf(contactLines, P);
            return line == null ? new DoubleRange(IAP.UT) : new DoubleRange(line.Min, line.Max);
        }

        /// <summary>
        /// N0 for bending, the end of the static region of Y_NT (ISO 6336-3): 10⁴ cycles for
        /// through hardened steels and perlitic cast irons, 10³ for the others.
        /// </summary>
        public double MD
        {
            get { return bendingLife == BendingLife.ThroughHardened ? 1e4 : 1e3; }
        }

        /// <summary>
        /// N0 for contact, the end of the static region of Z_NT (ISO 6336-2): 6·10⁵ cycles where
        /// some pitting is allowed on the hardened group, 10⁵ otherwise.
        /// </summary>
        public double DD(bool P)
        {
            return contactLife == ContactLife.Hardened && P ? 6e5 : 1e5;
        }

        /// <summary>
        /// Contact S-N curve of σHlim = <paramref name="P"/> (Pa) after Z_NT of ISO 6336-2, with
        /// limited pitting allowed or not (<paramref name="TT"/>) and the long life factor
        /// <paramref name="GT"/> at 10¹⁰ cycles.
        /// </summary>
        public XIP TD(double P, bool TT, double GT)
        {
            var points = new List<UZP>();
            switch (contactLife)
            {
                case ContactLife.Hardened:
                    if (TT)
                    {
                        points.Add(new UZP(6e5, 1.6 * P));
                        points.Add(new UZP(1e7, 1.3 * P));
                        points.Add(new UZP(1e9, P));
                    }
                    else
                    {
                        points.Add(new UZP(1e5, 1.6 * P));
                        points.Add(new UZP(5e7, P));
                    }
                    break;
                case ContactLife.Nitrided:
                    points.Add(new UZP(1e5, 1.3 * P));
                    points.Add(new UZP(2e6, P));
                    break;
                default:
                    points.Add(new UZP(1e5, 1.1 * P));
                    points.Add(new UZP(2e6, P));
                    break;
            }
            points.Add(new UZP(1e10, GT * P));
            return new XIP(points);
        }

        /// <summary>
        /// Bending S-N curve of the allowable stress <paramref name="P"/> (Pa) after Y_NT of ISO
        /// 6336-3, with the long life factor <paramref name="TT"/> at 10¹⁰ cycles.
        /// </summary>
        public XIP GD(double P, double TT)
        {
            double staticFactor;
            switch (bendingLife)
            {
                case BendingLife.ThroughHardened:
                case BendingLife.SurfaceHardened:
                    staticFactor = 2.5;
                    break;
                case BendingLife.Nitrided:
                    staticFactor = 1.6;
                    break;
                default:
                    staticFactor = 1.1;
                    break;
            }
            return new XIP(new[]
            {
                new UZP(MD, staticFactor * P),
                new UZP(3e6, P),
                new UZP(1e10, TT * P),
            });
        }

        /// <summary>
        /// σHlim (<paramref name="TT"/> false) or σFlim (true) in Pa at grade <paramref name="P"/>
        /// and hardness <paramref name="GT"/> in <see cref="BT"/>, the hardness held to the line's
        /// range; NaN for a type without lines.
        /// </summary>
        internal double QXG(QualityGrade P, bool TT, double GT)
        {
            Line line = LineOf(TT ? bendingLines : contactLines, P);
            if (line == null)
            {
                return double.NaN;
            }
            double hardness = DoubleRange.Clip(GT, line.Min, line.Max);
            return (line.A * hardness + line.B) * 1e6;
        }

        private static Line LineOf(List<Line> lines, QualityGrade grade)
        {
            return lines.FirstOrDefault(l => l.Grade == grade) ?? lines.FirstOrDefault();
        }

        /// <summary>
        /// The ISO 6336-5:1996 material types.
        /// </summary>
        public static IEnumerable<NAP> HG { get; } = UHG(() => new NAP());

        /// <summary>
        /// The default type of a material: case hardened wrought steel.
        /// </summary>
        public static NAP EG => TG(HHG);

        /// <summary>
        /// The type of the default material of the ISO material database: ISO 6336-5:2003 case
        /// hardened wrought steel.
        /// </summary>
        public static NAP JG => VAP.TG(HHG);

        /// <summary>
        /// The reference steel type, whose Young's modulus the mesh stiffness takes.
        /// </summary>
        public static NAP RG => TG(FHG);

        /// <summary>
        /// The ISO 6336-5:1996 type named <paramref name="P"/>; the custom material type for a name
        /// the set doesn't hold.
        /// </summary>
        public static NAP TG(string P)
        {
            return HG.FirstOrDefault(t => t.JD == P) ?? HG.First(t => t.JD == CHG);
        }

        protected const string HHG = "Case hardened wrought steel [Eh] Core Hardness >= 30 HRC";

        protected const string FHG = "Through hardened wrought alloy steel [V]";

        protected const string CHG = "Custom Material";

        /// <summary>
        /// The material types of ISO 6336-5 Table 1 (figures 5 to 12), each made by
        /// <paramref name="P"/>; allowable stress lines in N/mm² against HBW or HV.
        /// </summary>
        protected static NAP[] UHG(Func<NAP> P)
        {
            const double Steel = 206e9, CastSteel = 202e9;
            QualityGrade ML = QualityGrade.ML, MQ = QualityGrade.MQ, ME = QualityGrade.ME;
            var all = new List<NAP>();

            NAP Add(string name, ISOMaterialClasses cls, HardnessType scale, ContactLife contact, BendingLife bending,
                double e, double density, double tensile, double yield)
            {
                NAP t = P();
                t.JD = name;
                t.XG = cls;
                t.BT = scale;
                t.contactLife = contact;
                t.bendingLife = bending;
                t.NG = e;
                t.OG = 0.3;
                t.PG = density;
                t.AG = tensile * 1e6;
                t.IG = yield * 1e6;
                t.YT = new[] { ML, MQ, ME };
                all.Add(t);
                return t;
            }

            void Lines(List<Line> lines, QualityGrade[] grades, double a, double b, double min, double max)
            {
                foreach (QualityGrade g in grades)
                {
                    lines.Add(new Line { Grade = g, A = a, B = b, Min = min, Max = max });
                }
            }

            QualityGrade[] LQ = { ML, MQ }, L = { ML }, Q = { MQ }, E = { ME }, QE = { MQ, ME };
            NAP n;

            n = Add("Normalised low carbon wrought steel [St]", ISOMaterialClasses.St, HardnessType.Brinell,
                ContactLife.Hardened, BendingLife.ThroughHardened, Steel, 7850, 470, 295);
            Lines(n.contactLines, LQ, 1.000, 190, 110, 210);
            Lines(n.contactLines, E, 1.520, 250, 110, 210);
            Lines(n.bendingLines, LQ, 0.455, 69, 110, 210);
            Lines(n.bendingLines, E, 0.386, 147, 110, 210);

            n = Add("Normalised low carbon cast steel [St(cast)]", ISOMaterialClasses.StCast, HardnessType.Brinell,
                ContactLife.Hardened, BendingLife.ThroughHardened, CastSteel, 7850, 450, 240);
            Lines(n.contactLines, LQ, 0.986, 131, 140, 210);
            Lines(n.contactLines, E, 1.143, 237, 140, 210);
            Lines(n.bendingLines, LQ, 0.313, 62, 140, 210);
            Lines(n.bendingLines, E, 0.254, 137, 140, 210);

            n = Add("Black malleable cast iron [GTS(perl)]", ISOMaterialClasses.GTS, HardnessType.Brinell,
                ContactLife.Hardened, BendingLife.ThroughHardened, 170e9, 7300, 550, 340);
            Lines(n.contactLines, LQ, 1.371, 143, 135, 250);
            Lines(n.contactLines, E, 1.333, 267, 175, 250);
            Lines(n.bendingLines, LQ, 0.345, 77, 135, 250);
            Lines(n.bendingLines, E, 0.403, 128, 175, 250);

            foreach (bool ferritic in new[] { false, true })
            {
                n = ferritic
                    ? Add("Nodular cast iron ferritic [GGG(ferr)]", ISOMaterialClasses.Nodular, HardnessType.Brinell,
                        ContactLife.Nitrided, BendingLife.Nitrided, 173e9, 7100, 400, 250)
                    : Add("Nodular cast iron pearlitic, bainitic [GGG(perl, bai)]", ISOMaterialClasses.Nodular, HardnessType.Brinell,
                        ContactLife.Hardened, BendingLife.ThroughHardened, 173e9, 7100, 700, 420);
                Lines(n.contactLines, LQ, 1.434, 211, 175, 300);
                Lines(n.contactLines, E, 1.500, 250, 200, 300);
                Lines(n.bendingLines, LQ, 0.350, 119, 175, 300);
                Lines(n.bendingLines, E, 0.380, 134, 200, 300);
            }

            n = Add("Grey cast iron [GG]", ISOMaterialClasses.CastIron, HardnessType.Brinell,
                ContactLife.Nitrided, BendingLife.Nitrided, 126e9, 7200, 250, 165);
            Lines(n.contactLines, LQ, 1.033, 132, 150, 240);
            Lines(n.contactLines, E, 1.465, 122, 175, 275);
            Lines(n.bendingLines, LQ, 0.256, 8, 150, 240);
            Lines(n.bendingLines, E, 0.200, 53, 175, 275);

            n = Add("Through hardened wrought carbon steel [V]", ISOMaterialClasses.Through_Hardened_Wrought_Steels, HardnessType.VickersHardnessHV,
                ContactLife.Hardened, BendingLife.ThroughHardened, Steel, 7850, 700, 490);
            Lines(n.contactLines, L, 0.963, 283, 135, 210);
            Lines(n.contactLines, Q, 0.925, 360, 135, 210);
            Lines(n.contactLines, E, 0.838, 432, 135, 210);
            Lines(n.bendingLines, L, 0.250, 108, 115, 215);
            Lines(n.bendingLines, Q, 0.240, 163, 115, 215);
            Lines(n.bendingLines, E, 0.283, 202, 115, 215);

            n = Add(FHG, ISOMaterialClasses.Through_Hardened_Wrought_Steels, HardnessType.VickersHardnessHV,
                ContactLife.Hardened, BendingLife.ThroughHardened, Steel, 7850, 900, 650);
            n.otherClasses = new[] { ISOMaterialClasses.MVG };
            Lines(n.contactLines, L, 1.313, 188, 200, 360);
            Lines(n.contactLines, Q, 1.313, 373, 200, 360);
            Lines(n.contactLines, E, 2.213, 260, 200, 390);
            Lines(n.bendingLines, L, 0.423, 104, 200, 360);
            Lines(n.bendingLines, Q, 0.425, 187, 200, 360);
            Lines(n.bendingLines, E, 0.358, 231, 200, 390);

            n = Add("Through hardened cast carbon steel [V(cast)]", ISOMaterialClasses.Cast, HardnessType.VickersHardnessHV,
                ContactLife.Hardened, BendingLife.ThroughHardened, CastSteel, 7850, 600, 450);
            Lines(n.contactLines, LQ, 0.831, 300, 130, 215);
            Lines(n.contactLines, E, 0.951, 345, 130, 215);
            Lines(n.bendingLines, LQ, 0.224, 117, 130, 215);
            Lines(n.bendingLines, E, 0.286, 167, 130, 215);

            n = Add("Through hardened cast alloy steel [V(cast)]", ISOMaterialClasses.Cast, HardnessType.VickersHardnessHV,
                ContactLife.Hardened, BendingLife.ThroughHardened, CastSteel, 7850, 700, 550);
            Lines(n.contactLines, LQ, 1.276, 298, 200, 360);
            Lines(n.contactLines, E, 1.350, 356, 200, 360);
            Lines(n.bendingLines, LQ, 0.364, 161, 200, 360);
            Lines(n.bendingLines, E, 0.356, 186, 200, 360);

            // Case hardened: σFlim at MQ depends on the core hardness (ISO 6336-5 figure 9b); ME
            // asks for a core hardness of at least 30 HRC.
            foreach (bool core30 in new[] { true, false })
            {
                n = Add(core30 ? HHG : "Case hardened wrought steel [Eh] Core Hardness >= 25 HRC",
                    ISOMaterialClasses.CarburizedSteel, HardnessType.VickersHardnessHV,
                    ContactLife.Hardened, BendingLife.SurfaceHardened, Steel, 7850, core30 ? 1000 : 850, core30 ? 700 : 600);
                Lines(n.contactLines, L, 0, 1300, 600, 800);
                Lines(n.contactLines, Q, 0, 1500, 660, 800);
                Lines(n.bendingLines, L, 0, 312, 600, 800);
                Lines(n.bendingLines, Q, 0, core30 ? 500 : 425, 660, 800);
                if (core30)
                {
                    n.otherClasses = new[] { ISOMaterialClasses.MXP };
                    Lines(n.contactLines, E, 0, 1650, 660, 800);
                    Lines(n.bendingLines, E, 0, 525, 660, 800);
                }
                else
                {
                    n.YT = LQ;
                }
            }

            n = Add("Flame or induction hardened wrought steel [IF]", ISOMaterialClasses.InductionOrFlameHardened, HardnessType.VickersHardnessHV,
                ContactLife.Hardened, BendingLife.SurfaceHardened, Steel, 7850, 900, 650);
            Lines(n.contactLines, L, 0.740, 602, 485, 615);
            Lines(n.contactLines, Q, 0.541, 882, 500, 615);
            Lines(n.contactLines, E, 0.505, 1013, 500, 615);
            Lines(n.bendingLines, L, 0.305, 76, 485, 615);
            Lines(n.bendingLines, Q, 0.138, 290, 500, 570);
            Lines(n.bendingLines, E, 0, 369, 570, 615);

            n = Add("Nitrided wrought nitriding steel [NT(nitr)]", ISOMaterialClasses.Nitrided, HardnessType.VickersHardnessHV,
                ContactLife.Nitrided, BendingLife.Nitrided, Steel, 7850, 1000, 800);
            n.otherClasses = new[] { ISOMaterialClasses.NT, ISOMaterialClasses.NitridedSteels };
            Lines(n.contactLines, L, 0, 1125, 650, 900);
            Lines(n.contactLines, Q, 0, 1250, 650, 900);
            Lines(n.contactLines, E, 0, 1450, 650, 900);
            Lines(n.bendingLines, L, 0, 270, 650, 900);
            Lines(n.bendingLines, Q, 0, 420, 650, 900);
            Lines(n.bendingLines, E, 0, 468, 650, 900);

            n = Add("Nitrided wrought through hardening steel [NV(nitr)]", ISOMaterialClasses.Nitrided, HardnessType.VickersHardnessHV,
                ContactLife.Nitrided, BendingLife.Nitrided, Steel, 7850, 900, 650);
            n.otherClasses = new[] { ISOMaterialClasses.Steel_Nitrided_A_EN_41CrMo4_42CrMo4_34CrMo4 };
            Lines(n.contactLines, L, 0, 788, 450, 650);
            Lines(n.contactLines, Q, 0, 998, 450, 650);
            Lines(n.contactLines, E, 0, 1217, 450, 650);
            Lines(n.bendingLines, L, 0, 258, 450, 650);
            Lines(n.bendingLines, Q, 0, 363, 450, 650);
            Lines(n.bendingLines, E, 0, 394, 450, 650);

            n = Add("Nitrocarburized wrought through hardening steel [NV(nitrocar)]", ISOMaterialClasses.NitroCarburized, HardnessType.VickersHardnessHV,
                ContactLife.NitroCarburized, BendingLife.NitroCarburized, Steel, 7850, 900, 650);
            Lines(n.contactLines, L, 0, 650, 300, 650);
            Lines(n.contactLines, QE, 0, 950, 300, 650);
            Lines(n.bendingLines, L, 0, 224, 300, 650);
            Lines(n.bendingLines, QE, 0, 310, 300, 650);

            // Stress numbers of a custom material come from the user or a custom S-N curve.
            Add(CHG, ISOMaterialClasses.Other, HardnessType.VickersHardnessHV,
                ContactLife.Hardened, BendingLife.SurfaceHardened, Steel, 7850, 1000, 700);

            return all.ToArray();
        }
    }
}
