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
                double glassTransitionTemperature, double meltingTemperature)
            {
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
        }

        // The hardness tables the ISO database builds its classified materials from, one table
        // for each material class it passes them with. No table has entries yet: the first commit
        // names the tables but not the materials they hold.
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

        // Read by index (entries 0 to 2), each entry with its own ISO material class.
        public static readonly IReadOnlyList<DIP> VIDG = new DIP[0];

        // The tables the AGMA database reads by index: AIDG entries 0, 2 and 5, IIDG entries 1 to 3.
        public static readonly IReadOnlyList<DIP> AIDG = new DIP[0];
        public static readonly IReadOnlyList<DIP> IIDG = new DIP[0];

        // The plastics of VDI 2736-1 the plastic database builds its materials from.
        public static readonly IReadOnlyList<UIP> OIDG = new UIP[0];
    }
}
