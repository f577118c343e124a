using System.Collections.Generic;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A gear material of the material databases.
    /// </summary>
    public abstract class GIP : XTW<YGW>
    {
        /// <summary>
        /// Name of the material that each material database holds from the start.
        /// </summary>
        public const string DADG = "Default Material";

        /// <summary>
        /// The failure modes that metal gear materials are rated for.
        /// </summary>
        public static readonly IEnumerable<FailureModes> KLRT = new[]
        {
            FailureModes.ContactStrength,
            FailureModes.ContactCrackInitiation,
            FailureModes.BendingStrength,
            FailureModes.BendingCrackInitiation,
            FailureModes.Scuffing,
            FailureModes.CrackInitiation,
            FailureModes.Wear,
            FailureModes.MicroPitting,
            FailureModes.MacroPitting,
        };

        protected GIP()
        {
        }

        protected GIP(GIP source) : base(source)
        {
            ELO = source.ELO;
            DWHT = source.DWHT;
            CSV = source.CSV;
        }

        /// <summary>
        /// Description of the material.
        /// </summary>
        public string CSV { get; set; }

        /// <summary>
        /// Young's modulus.
        /// </summary>
        public double ELO { get; set; }

        /// <summary>
        /// Poisson's ratio.
        /// </summary>
        public double DWHT { get; set; }
    }
}
