using System.Collections.Generic;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A gear material database.
    /// </summary>
    public abstract class MIP<T> : OGW<T> where T : class, new()
    {
        protected MIP()
        {
        }

        protected MIP(MIP<T> other) : base(other)
        {
        }

        /// <summary>
        /// An entry of a hardness table: a standard metal material, its surface hardness (RT on
        /// the scale KT) and the elastic, density and strength values it gives a material built
        /// from it.
        /// </summary>
        public sealed class DIP
        {
            public DIP(string name, HardnessType hardnessType, double hardness, double youngsModulus, double poissonsRatio,
                double density, double yieldStrength, double tensileStrength)
            {
                JD = name;
                KT = hardnessType;
                RT = hardness;
                NG = youngsModulus;
                OG = poissonsRatio;
                PG = density;
                IG = yieldStrength;
                AG = tensileStrength;
            }

            /// <summary>
            /// Name of the material, as its standard gives it.
            /// </summary>
            public string JD { get; }

            /// <summary>
            /// Hardness scale of <see cref="RT"/>.
            /// </summary>
            public HardnessType KT { get; }

            /// <summary>
            /// Surface hardness.
            /// </summary>
            public double RT { get; }

            /// <summary>
            /// Young's modulus, Pa.
            /// </summary>
            public double NG { get; }

            /// <summary>
            /// Poisson's ratio.
            /// </summary>
            public double OG { get; }

            /// <summary>
            /// Density, kg/m³.
            /// </summary>
            public double PG { get; }

            /// <summary>
            /// Yield (proof) strength, Pa.
            /// </summary>
            public double IG { get; }

            /// <summary>
            /// Ultimate tensile strength, Pa.
            /// </summary>
            public double AG { get; }
        }

        /// <summary>
        /// An entry of the plastic material table: a plastic of VDI 2736-1, its class PT and the
        /// properties a plastic gear material takes from it.
        /// </summary>
        public sealed class UIP
        {
            public UIP(string name, PlasticMaterialClasses materialClass, double density, double poissonsRatio,
                double heatConductivity, double youngsModulus, double continuousTemperature, double intermittentTemperature,
                double glassTransitionTemperature, double meltingTemperature, double[] wearAgainstSteel, double[] wearAgainstItself)
            {
                KW = wearAgainstSteel;
                KP = wearAgainstItself;
                JD = name;
                PT = materialClass;
                PG = density;
                OG = poissonsRatio;
                FT = heatConductivity;
                XT = youngsModulus;
                NT = continuousTemperature;
                OT = intermittentTemperature;
                VT = glassTransitionTemperature;
                LT = meltingTemperature;
            }

            /// <summary>
            /// Name of the plastic.
            /// </summary>
            public string JD { get; }

            public PlasticMaterialClasses PT { get; }

            /// <summary>
            /// Density, kg/m³.
            /// </summary>
            public double PG { get; }

            /// <summary>
            /// Poisson's ratio.
            /// </summary>
            public double OG { get; }

            /// <summary>
            /// Heat conductivity, W/(m K).
            /// </summary>
            public double FT { get; }

            /// <summary>
            /// Young's modulus, Pa.
            /// </summary>
            public double XT { get; }

            /// <summary>
            /// Permissible temperature for continuous operation, °C.
            /// </summary>
            public double NT { get; }

            /// <summary>
            /// Permissible temperature for intermittent operation, °C.
            /// </summary>
            public double OT { get; }

            /// <summary>
            /// Glass transition temperature, °C.
            /// </summary>
            public double VT { get; }

            /// <summary>
            /// Melting temperature, °C.
            /// </summary>
            public double LT { get; }

            /// <summary>
            /// Wear coefficients k_w, m³/(N m), of the plastic running against steel and against a gear
            /// of its own kind: dry running, grease lubricated and oil lubricated (VDI 2736-2).
            /// </summary>
            public double[] KW { get; }

            public double[] KP { get; }
        }

        // The hardness tables the ISO database builds its classified materials from, one table
        // for each material class it passes them with. Only the tables the databases read by index
        // hold entries.
        public static readonly IReadOnlyList<DIP> QIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> RIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> KIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> CIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> FIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> XIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> PIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> NIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> HIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> TIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> GIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> DIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> UIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> MIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> EIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> JIDG = new DIP[0];

        // Read by index (entries 0 to 2), each entry with its own ISO material class: through hardened
        // alloy steel [V], case hardened steel [Eh], nitriding steel nitrided [NT(nitr)].
        // Steel: E 206 GPa, ν 0.3 (ISO 6336-2), density 7830 kg/m³. Yield and tensile strength are the
        // minima of the grade's standard: EN 10083-3 quenched and tempered, ruling section 40 to 100 mm;
        // case hardening steels blank hardened, 30 mm (DIN 17210); EN 10085 quenched and tempered, 40 to
        // 100 mm. Hardness: ISO 6336-5 scale and a value inside the type's MQ range (through hardened:
        // hardness of the tensile minimum after EN ISO 18265; 31CrMoV9 nitrided: EN 10085).
        public static readonly IReadOnlyList<DIP> VIDG = new[]
        {
            new DIP("42CrMo4", HardnessType.VickersHardnessHV, 280, 206e9, 0.3, 7830, 650e6, 900e6),
            new DIP("18CrNiMo7-6", HardnessType.VickersHardnessHV, 700, 206e9, 0.3, 7830, 785e6, 1080e6),
            new DIP("31CrMoV9", HardnessType.VickersHardnessHV, 800, 206e9, 0.3, 7830, 800e6, 1000e6),
        };

        // The tables the AGMA database reads by index: AIDG entries 0, 2 and 5, IIDG entries 1 to 3.
        // AIDG: through hardening steels, EN 10083-3 quenched and tempered, 40 to 100 mm, hardness HB of
        // the tensile minimum (EN ISO 18265). IIDG: the DIN steels the AGMA material classes name, case
        // hardening steels of EN 10084 (strength blank hardened, 30 mm, DIN 17210) carburized to 60 HRC,
        // and the through hardening steel 34CrNiMo6 taken as AIDG. Steel E, ν and density as above.
        public static readonly IReadOnlyList<DIP> AIDG = new[]
        {
            new DIP("25CrMo4", HardnessType.Brinell, 209, 206e9, 0.3, 7830, 450e6, 700e6),
            new DIP("34CrMo4", HardnessType.Brinell, 238, 206e9, 0.3, 7830, 550e6, 800e6),
            new DIP("41Cr4", HardnessType.Brinell, 238, 206e9, 0.3, 7830, 560e6, 800e6),
            new DIP("42CrMo4", HardnessType.Brinell, 266, 206e9, 0.3, 7830, 650e6, 900e6),
            new DIP("50CrMo4", HardnessType.Brinell, 266, 206e9, 0.3, 7830, 700e6, 900e6),
            new DIP("51CrV4", HardnessType.Brinell, 266, 206e9, 0.3, 7830, 700e6, 900e6),
        };
        public static readonly IReadOnlyList<DIP> IIDG = new[]
        {
            new DIP("16MnCr5", HardnessType.RockwellC, 60, 206e9, 0.3, 7830, 590e6, 780e6),
            new DIP("18CrNiMo7-6", HardnessType.RockwellC, 60, 206e9, 0.3, 7830, 785e6, 1080e6),
            new DIP("20MnCr5", HardnessType.RockwellC, 60, 206e9, 0.3, 7830, 685e6, 980e6),
            new DIP("34CrNiMo6", HardnessType.Brinell, 295, 206e9, 0.3, 7830, 800e6, 1000e6),
        };

        // The plastics of VDI 2736-1 the plastic database builds its materials from: polyacetal
        // (POM copolymer), with its nominal density, Poisson's ratio, heat conductivity, Young's
        // modulus, permissible temperatures and glass transition and melting temperatures.
        public static readonly IReadOnlyList<UIP> OIDG = new[]
        {
            // Wear coefficients (dry, grease, oil) in 1e-6 mm³/(N m): POM on steel 1.6, 0.2, 0.02; POM on POM 10, 1.2, 0.12.
            new UIP("POM", PlasticMaterialClasses.Acetal, 1410, 0.35, 0.31, 2.8e9, 100, 140, -60, 166,
                new[] { 1.6e-15, 0.2e-15, 0.02e-15 }, new[] { 10e-15, 1.2e-15, 0.12e-15 }),
        };
    }
}
