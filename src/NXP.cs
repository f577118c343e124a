using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A plastic material type of VDI 2736-1: its class, which selects the VDI 2736-2 S-N curves,
    /// and the properties a plastic gear material takes when the type is chosen.
    /// </summary>
    public sealed class NXP
    {
        [BJV("MaterialClass")]
        private PlasticMaterialClasses materialClass;

        [BJV("Name")]
        private string name;

        // The VDI 2736-1 entry the type's properties come from, found by the type's name; null for
        // a type no entry gives.
        private MIP<GSG>.UIP data => MIP<GSG>.OIDG.FirstOrDefault(e => e.JD == name);

        /// <summary>
        /// The type of class <paramref name="P"/>, with the properties of the first plastic of the
        /// table that is of that class.
        /// </summary>
        public NXP(PlasticMaterialClasses P)
        {
            materialClass = P;
            name = MIP<GSG>.OIDG.FirstOrDefault(e => e.PT == P)?.JD ?? P.ToString();
        }

        private NXP(MIP<GSG>.UIP P)
        {
            materialClass = P.PT;
            name = P.JD;
        }

        /// <summary>
        /// The plastic material types to choose from: one for each plastic of the VDI 2736-1 table.
        /// </summary>
        public static IEnumerable<NXP> NRDG => MIP<GSG>.OIDG.Select(e => new NXP(e));

        /// <summary>
        /// Raised when the type changes.
        /// </summary>
        public event EventHandler AU;

        /// <summary>
        /// Name of the type.
        /// </summary>
        public string YIY => name;

        /// <summary>
        /// The class of the plastic, which selects its S-N curves.
        /// </summary>
        public PlasticMaterialClasses PRMT
        {
            get => materialClass;
            set
            {
                if (materialClass != value)
                {
                    materialClass = value;
                    AU?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Whether the type is of one of the classes <paramref name="P"/>.
        /// </summary>
        public bool RRMT(params PlasticMaterialClasses[] P) => P.Contains(materialClass);

        /// <summary>
        /// Whether <paramref name="P"/> is a type of the same name and class.
        /// </summary>
        public bool AOO(NXP P) => P != null && P.YIY == YIY && P.PRMT == PRMT;

        /// <summary>
        /// Density, kg/m³.
        /// </summary>
        public double ORDG() => data?.PG ?? double.NaN;

        /// <summary>
        /// Heat conductivity, W/(m K).
        /// </summary>
        public double VRDG() => data?.FT ?? double.NaN;

        /// <summary>
        /// Young's modulus, Pa.
        /// </summary>
        public double LRDG() => data?.XT ?? double.NaN;

        /// <summary>
        /// Poisson's ratio.
        /// </summary>
        public double WRDG() => data?.OG ?? double.NaN;

        /// <summary>
        /// Permissible temperature for continuous operation, °C.
        /// </summary>
        public double YRDG() => data?.NT ?? double.NaN;

        /// <summary>
        /// Permissible temperature for intermittent operation, °C.
        /// </summary>
        public double BRDG() => data?.OT ?? double.NaN;

        /// <summary>
        /// Glass transition temperature, °C.
        /// </summary>
        public double ZRDG() => data?.VT ?? double.NaN;

        /// <summary>
        /// Melting temperature, °C.
        /// </summary>
        public double SRDG() => data?.LT ?? double.NaN;

        /// <summary>
        /// Wear coefficient k_w, m³/(N m), against steel (else against a gear of its own kind) with the
        /// lubricant: dry running, grease, or oil (of any viscosity class); NaN for an unspecified one.
        /// </summary>
        public double WearCoefficient(VDI2736LubricantType lubricant, bool againstSteel)
        {
            int index = lubricant == VDI2736LubricantType.Dry_Running ? 0 : lubricant == VDI2736LubricantType.Grease ? 1 :
                lubricant == VDI2736LubricantType.Unspecified ? -1 : 2;
            return data == null || index < 0 ? double.NaN : (againstSteel ? data.KW : data.KP)[index];
        }
    }
}
