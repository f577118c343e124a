using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// The allowable stress numbers of ISO 6336-5 for a material of an ISO material type: the
    /// type's line A·x + B at the material's quality grade and surface hardness x (in the type's
    /// hardness scale, held to the line's hardness range).
    /// </summary>
    public sealed class VZG
    {
        private readonly NAP type;

        private readonly OZG material;

        private readonly double hardness;

        public VZG(AHD P)
            : this(P.HCV, P, P.FADG, P.ICV)
        {
        }

        public VZG(RZG P)
            : this(P.HCV, P, P.FADG, P.ICV)
        {
        }

        private VZG(NAP P, OZG TT, HardnessType GT, double DT)
        {
            type = P;
            material = TT;
            hardness = IAP.KT(GT, P.BT, DT);
        }

        /// <summary>
        /// Allowable stress number (bending) σFE = Y_ST·σFlim, Pa.
        /// </summary>
        public double GT => material.PCV * type.QXG(material.ACV, true, hardness);

        /// <summary>
        /// Allowable stress number (contact) σHlim, Pa.
        /// </summary>
        public double DT => type.QXG(material.ACV, false, hardness);
    }
}
