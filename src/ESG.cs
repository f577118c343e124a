/*
 * Supplies the cylindrical-gear plastic material database. XRO yields one default material under
 * key GIP.DADG, then one material per entry of MIP<GSG>.OIDG. SADG creates each imported material
 * through CRKG, and CreateFromImport then copies the remaining entry values onto it. QFV fetches
 * the default again by the same key.
 */
using System.Collections.Generic;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Cylindrical Gear Plastic Material Database")]
    public sealed class ESG : IZG<GSG>
    {
        public ESG() { }

        [System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected ESG(ESG other) : base(other) { }

        /// <summary>
        /// The editor is created by reflection from the GearsGUI assembly by type name, so that
        /// assembly must be loadable whenever IRO is read. Each read makes a new instance.
        /// </summary>
        public override NTW IRO => (NTW)System.Activator.CreateInstance("GearsGUI", "CALLEMEX.GearsGUI.PlasticMaterialEditor").Unwrap();

        public override string Name => "CylindricalGearPlasticMaterials";

        public override string ReadableName => "Cylindrical Gear Plastic Materials Database";

        protected override IEnumerable<GSG> XRO()
        {
            // The default material is yielded first, ahead of all imported entries.
            yield return ((OGW<GSG>)this).EGO(new YGW(GIP.DADG));

            foreach (var material in ImportedMaterials())
                yield return material;
        }

        private IEnumerable<GSG> ImportedMaterials()
        {
            foreach (var entry in MIP<GSG>.OIDG)
                yield return CreateFromImport(entry);
        }

        private GSG CreateFromImport(MIP<GSG>.UIP entry)
        {
            // SADG has already set the key, CRMT, GWHT and DWHT; the assignments below add the
            // rest of the entry's fields.
            var material = SADG(entry);

            material.PRMT = entry.PT;
            material.LCV = entry.FT;
            material.ELO = entry.XT;
            material.FRMT = entry.NT;
            material.XRMT = entry.OT;
            material.ARMT = entry.VT;
            material.IRMT = entry.LT;

            return material;
        }

        /// <summary>
        /// Adds the material of the plastic-table entry <paramref name="entry"/>: named after it,
        /// of its plastic type (which gives it the type's properties), with its density and
        /// Poisson's ratio.
        /// </summary>
        private GSG SADG(MIP<GSG>.UIP entry)
        {
            return CRKG(material =>
            {
                material.ROO = new YGW(entry.JD);
                material.CRMT = entry.JD;
                material.GWHT = entry.PG;
                material.DWHT = entry.OG;
            });
        }

        /// <summary>
        /// Unlike SADG, this takes no table entry; the caller passes the two values and the key
        /// directly.
        /// </summary>
        public GSG EGO(double firstValue, double secondValue, string key)
        {
            return CRKG(targetMaterial =>
            {
                targetMaterial.ELO = firstValue;
                targetMaterial.DWHT = secondValue;
                targetMaterial.ROO = new YGW(key);
            });
        }

        public static ESG Instance => XGW.OT.GT<ESG>();

        /// <summary>
        /// This uses the same key as the first material XRO yields.
        /// </summary>
        public GSG QFV => get_FCV(GIP.DADG);
    }
}
