/*
 * Holds the bevel gear ISO material database of RZG entries. It seeds the database with one
 * default material stored under GIP.DADG, with its ICV set to 700. Each material created through
 * EGO gets a nitrided steel class and an ISO_1 quality grade.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Materials;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// The collection of all <see cref="RZG"/> objects.
    /// </summary>
    [global::System.ComponentModel.Description("Bevel Gear Iso Material Database")]
    public sealed class FZG : BHD<RZG>
    {
        public FZG()
        {
        }

        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected FZG(FZG other)
            : base(other)
        { }

        /// <summary>
        /// The type name for serialization to XML.
        /// </summary>
        public override string Name
        {
            get { return "BevelGearIsoMaterials"; }
        }

        /// <summary>
        /// A user-readable name for this database.
        /// </summary>
        public override string ReadableName
        {
            get { return "Bevel Gear ISO Material Database"; }
        }


        protected override IEnumerable<RZG> XRO()
        {
            {
                // EGO is the override below, so the seed already has the nitrided class and ISO_1
                // grade when ICV is set.
                var mat = EGO(new YGW(GIP.DADG));
                mat.ICV = 700;
                yield return mat;
            }

            // URMT yields nothing, so the seed is the only default entry.
            foreach (var item in URMT())
                yield return item;
        }

        private IEnumerable<RZG> URMT()
        {            
            yield break;
        }

        /// <summary>
        /// The current instance of <see cref="FZG"/>.
        /// </summary>
        public static FZG Instance
        {
            get
            {
                return XGW.OT.GT<FZG>();
            }
        }

        public RZG QFV
        {
            get
            {
                // Looks up the seeded entry by the same key XRO used to create it.
                return base[GIP.DADG];
            }
        }

        public override RZG EGO(YGW key)
        {
            RZG result = base.EGO(key);
            // The class is set before the grade because the HCV setter resets the grade to the
            // class's first listed grade. If ISO_1 isn't listed by the class, later PQMT reads
            // fall back to that first grade.
            result.HCV = VAP.AD(ISOMaterialClasses.Steel_Nitrided_A_EN_41CrMo4_42CrMo4_34CrMo4);
            result.PQMT = QualityGrade.ISO_1;
            return result;
        }
    }
}
