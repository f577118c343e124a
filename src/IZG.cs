namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear material database.
    /// </summary>
    public abstract class IZG<T> : MIP<T> where T : GIP, new()
    {
        protected IZG()
        {
        }

        protected IZG(IZG<T> other) : base(other)
        {
        }

        // The default material, which a new gear takes (as in the bevel material databases, BHD).
        public override string DefaultItemName => GIP.DADG;

        /// <summary>
        /// Adds the material of the hardness-table entry <paramref name="P"/>: its name, surface
        /// hardness and hardness scale, Young's modulus, Poisson's ratio, density, yield and
        /// tensile strength.
        /// </summary>
        protected T HKMT(DIP P)
        {
            return CRKG(material =>
            {
                material.ROO = new YGW(P.JD);
                material.FADG = P.KT;
                material.ICV = P.RT;
                material.ELO = P.NG;
                material.DWHT = P.OG;
                material.GWHT = P.PG;
                material.NCV = P.IG;
                material.OCV = P.AG;
            });
        }
    }
}
