using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// Class that encapsulates the events of an ISO 6336-5:2003 material changing.
    /// </summary>
    [System.ComponentModel.Description("ISO Material Type Changed Undoable Args")]
    public sealed class KRG : EOV<string>
    {
        /// <summary>
        /// The snapshot is taken at construction and is read-only afterwards, so redoing the change
        /// always writes these values.
        /// </summary>
        [BJV("UseISO63365223Materials")]
        private readonly bool useIsoMaterials;
        [BJV("ModulusOfElasticity")]
        private readonly double modulusOfElasticity;
        [BJV("TensileYieldStrength")]
        private readonly double tensileYieldStrength;
        [BJV("PoissonRatio")]
        private readonly double poissonRatio;
        [BJV("UltimateTensileStrength")]
        private readonly double ultimateTensileStrength;
        [BJV("Density")]
        private readonly double density;
        [BJV("HardnessType")]
        private readonly HardnessType hardnessType;

        /// <summary>	
        /// Constructor for the <see cref="KRG"/> class.	
        /// </summary>
        /// <param name="sender">The object who generated this event.</param>
        /// <param name="oldValue">The old material name.</param>
        /// <param name="newValue">The new material name.</param>
        /// <param name="useISO633652003Materials"></param>
        /// <param name="modulusOfElasticity"></param>
        /// <param name="tensileYieldStrength"></param>
        /// <param name="poissonRatio"></param>
        /// <param name="ultimateTensileStrength"></param>
        /// <param name="density"></param>
        /// <param name="hardnessType"></param>
        public KRG(ATL sender, string oldValue, string newValue, bool useISO633652003Materials, double modulusOfElasticity, double tensileYieldStrength, double poissonRatio, double ultimateTensileStrength, double density, HardnessType hardnessType)
            : base(new DDL(sender, ""), oldValue, newValue)
        {
            useIsoMaterials = useISO633652003Materials;
            this.modulusOfElasticity = modulusOfElasticity;
            this.tensileYieldStrength = tensileYieldStrength;
            this.poissonRatio = poissonRatio;
            this.ultimateTensileStrength = ultimateTensileStrength;
            this.density = density;
            this.hardnessType = hardnessType;
        }
        /// <summary>
        /// Constructor for CALLEMEX.IO classes to assist in automatically adding/removing annotation from/to the dictionary so information remains up to date.
        /// </summary>
        public KRG()
        {
        }

        /// <summary>
        /// Reapplies the new name, the ISO flag and each stored property. The flag is applied first
        /// so that the stored values are the last written by this method.
        /// </summary>
        public override void LOO(object obj)
        {
            AHD material = HLQG<AHD>(obj);
            material.YQMT = WVQG;
            material.MFMT(useIsoMaterials);
            material.ELO = modulusOfElasticity;
            material.NCV = tensileYieldStrength;
            material.OCV = ultimateTensileStrength;
            material.GWHT = density;
            material.FADG = hardnessType;
            material.DWHT = poissonRatio;
        }
        /// <summary>
        /// Restores only the previous name. The stored properties are not written back here.
        /// </summary>
        public override void VOO(object obj)
        {
            AHD material = HLQG<AHD>(obj);
            material.YQMT = YVQG;
        }
    }
}
