using CALLEMEX.Materials;

namespace CALLEMEX
{
    // Slip-layer thickness rho' of ISO 6336-3 method B (Table 2) for the relative notch sensitivity
    // factor: JT gives rho' (m) over the material strength that the material type is rated by
    // (Pa), ET that strength of the material and MT its name.
    public sealed partial class TBG
    {
        private const string TensileStrength = "Tensile Strength";
        private const string YieldPoint = "Yield Point";
        private const string ProofStress = "Proof Stress";

        // The name of the strength that the slip-layer thickness is read at.
        public string MT
        {
            get
            {
                if (IsGreyCastIron)
                    return TensileStrength;
                if (IsStructuralSteel)
                    return YieldPoint;
                return ProofStress;
            }
        }

        // Grey cast iron is rated by its tensile strength, the other materials by their yield
        // point or 0.2 % proof stress.
        public double ET
        {
            get
            {
                if (double.IsNaN(cachedValue))
                    cachedValue = IsGreyCastIron ? owner.OCV : owner.NCV;
                return cachedValue;
            }
        }

        // rho' (mm in the standard, m here) by strength (N/mm², Pa here):
        // grey cast iron by sigma_B: 150 0.3124, 300 0.3095;
        // nitrided and nitrocarburized steels, any hardness: 0.1005;
        // case hardened and induction or flame hardened (root hardened), any hardness: 0.0030;
        // structural steels with a yield point, by sigma_S: 300 0.0833, 400 0.0445;
        // through hardened steels, cast steels and nodular (pearlitic, bainitic) cast iron by
        // sigma_0.2: 500 0.0281, 600 0.0194, 800 0.0064, 1000 0.0014.
        public TBP JT
        {
            get
            {
                if (cachedFactors != null)
                    return cachedFactors;
                var table = new TBP();
                if (IsGreyCastIron)
                {
                    table.BT(150e6, 0.3124e-3);
                    table.BT(300e6, 0.3095e-3);
                }
                else if (IsNitrided)
                {
                    table.BT(0, 0.1005e-3);
                    table.BT(double.MaxValue, 0.1005e-3);
                }
                else if (IsSurfaceHardened)
                {
                    table.BT(0, 0.0030e-3);
                    table.BT(double.MaxValue, 0.0030e-3);
                }
                else if (IsStructuralSteel)
                {
                    table.BT(300e6, 0.0833e-3);
                    table.BT(400e6, 0.0445e-3);
                }
                else
                {
                    table.BT(500e6, 0.0281e-3);
                    table.BT(600e6, 0.0194e-3);
                    table.BT(800e6, 0.0064e-3);
                    table.BT(1000e6, 0.0014e-3);
                }
                cachedFactors = table;
                return table;
            }
        }

        private bool IsClass(params ISOMaterialClasses[] P)
        {
            if (owner is AHD metal)
                return metal.ZKV(P);
            if (owner is RZG bevel)
                return bevel.ZKV(P);
            return false;
        }

        private bool IsGreyCastIron => IsClass(ISOMaterialClasses.CastIron);

        private bool IsNitrided => IsClass(ISOMaterialClasses.Nitrided, ISOMaterialClasses.NitroCarburized);

        private bool IsSurfaceHardened => IsClass(ISOMaterialClasses.CarburizedSteel, ISOMaterialClasses.InductionOrFlameHardened);

        // A steel with a well defined yield point that is neither surface hardened nor cast iron.
        private bool IsStructuralSteel => owner is AHD metal && metal.SKV && !IsGreyCastIron && !IsNitrided && !IsSurfaceHardened
            && !IsClass(ISOMaterialClasses.Nodular);
    }
}
