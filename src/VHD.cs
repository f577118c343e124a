/*
 * Produces the material list for cylindrical gears rated to ISO and offers several ways to build
 * single materials. XRO yields a default material first, then one material per hardness entry in
 * the MIP tables, then a fixed test-case material last. HKMT creates a table entry only when its
 * hardness lies inside the MQ tolerance range of its material class, returning null otherwise, and
 * XRO drops those nulls. The EGO overloads build materials from a named-field record, from elastic
 * values alone, or from a NAP class whose properties are copied onto the new material.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Material database for cylindrical gears rated to ISO, with the list of materials to generate.
    /// </summary>
    [Description("Cylindrical Gear ISO Material Database")]
    public sealed class VHD
       : IZG<AHD>
    {
        public VHD()
            : base()
        {
        }

        /// <summary>
        /// Copy Constructor: Do Not Use Directly
        /// </summary>
        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected VHD(VHD P)
            : base(P)
        {

        }

        public override string Name
        {
            get
            {
                return "CylindricalGearISOMaterials";
            }
        }

        public override string ReadableName
        {
            get
            {
                return "Cylindrical Gear ISO Materials Database";
            }
        }

        /// <summary>
        /// The order matters for QFV, which looks a material up by the same GIP.DADG name that QFMT
        /// gives the first entry here.
        /// </summary>
        protected override IEnumerable<AHD> XRO()
        {
            yield return QFMT(GIP.DADG);

            foreach (var s in URMT())
            {
                // HKMT returns null for entries whose hardness is outside the class tolerance, so
                // this check keeps such entries out of the database.
                if (s != null)
                {
                    yield return s;
                }
            }

            yield return RFMT();
        }

        private AHD QFMT(string P)
        {
            // Builds a material of class NAP.JG with grade MQ and ICV set to 700; ICV is the field
            // HKMT fills with an entry's hardness value.
            return EGO(new YGW(P), NAP.JG, CALLEMEX.Materials.QualityGrade.MQ, 700d);
        }

        private AHD RFMT()
        {
            // Starts from the QFMT default and overwrites selected fields; the OCV and NCV values
            // copied from NAP.JG in EGO are not reassigned, although HCV is switched to NAP.EG.
            AHD k = QFMT("Micropitting FVA Test Case Material");
            k.HCV = NAP.EG;
            // Per the EGO(RRV) mapping, ELO is Young's modulus, DWHT Poisson's ratio and GWHT
            // density, so this gives 206E9, 0.3 and 7800.
            k.ELO = 206E9;
            k.DWHT = 0.3;
            k.LCV = 45d;
            k.ZFMT = 440d;
            k.GWHT = 7800d;
            return k;
        }

        /// <summary>
        /// Each MIP table is paired with one ISO material class; several tables share a class, for
        /// example MVG is used for seven of them.
        /// </summary>
        private IEnumerable<AHD> URMT()
        {
            foreach (var s in MIP<AHD>.QIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MQ);
            }

            foreach (var s in MIP<AHD>.RIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MXB);
            }

            foreach (var s in MIP<AHD>.KIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.VG);
            }

            foreach (var s in MIP<AHD>.CIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.ML);
            }

            foreach (var s in MIP<AHD>.FIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MVG);
            }

            foreach (var s in MIP<AHD>.XIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.VG);
            }

            foreach (var s in MIP<AHD>.PIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MVG);
            }

            foreach (var s in MIP<AHD>.NIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MVG);
            }

            foreach (var s in MIP<AHD>.HIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MQ);
            }

            foreach (var s in MIP<AHD>.TIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MXB);
            }

            foreach (var s in MIP<AHD>.GIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.ML);
            }

            foreach (var s in MIP<AHD>.DIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MVG);
            }

            foreach (var s in MIP<AHD>.UIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.ML);
            }

            foreach (var s in MIP<AHD>.MIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MVG);
            }

            foreach (var s in MIP<AHD>.EIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.ML);
            }

            foreach (var s in MIP<AHD>.JIDG)
            {
                yield return HKMT(s, CALLEMEX.Materials.ISOMaterialClasses.MVG);
            }

            // VIDG is indexed directly rather than looped, so it must hold at least three entries,
            // each given a different class.
            yield return HKMT(MIP<AHD>.VIDG[0], CALLEMEX.Materials.ISOMaterialClasses.MVG);
            yield return HKMT(MIP<AHD>.VIDG[1], CALLEMEX.Materials.ISOMaterialClasses.MXP);
            yield return HKMT(MIP<AHD>.VIDG[2], CALLEMEX.Materials.ISOMaterialClasses.NT);
        }

        /// <summary>
        /// Reads a record by field name; only the quality grade field is checked for absence, so
        /// the other fields must be present.
        /// </summary>
        public AHD EGO(RRV P)
        {
            return base.CRKG(delegate (AHD material)
            {
                material.ZQMT = P.JT("isPittingAllowed").JT;

                JRV PittingQualityJRV = P.JT("isoQualityGrade");
                if (!object.ReferenceEquals(PittingQualityJRV, null))
                {
                    switch (PittingQualityJRV.MT.ToUpperInvariant())
                    {
                        case "ML": material.PQMT = CALLEMEX.Materials.QualityGrade.ML; break;
                        case "MQ": material.PQMT = CALLEMEX.Materials.QualityGrade.MQ; break;
                        // "MX" and "ME" both map to grade ME; any other text leaves PQMT at
                        // whatever value the material already had.
                        case "MX": material.PQMT = CALLEMEX.Materials.QualityGrade.ME; break;
                        case "ME": material.PQMT = CALLEMEX.Materials.QualityGrade.ME; break;

                        default: break;
                    }
                }

                material.CSV = P.JT("description").MT;
                material.ELO = P.JT("youngsModulus").ET;
                material.GWHT = P.JT("density").ET;
                material.NCV = P.JT("yieldStrength").ET;
                material.DWHT = P.JT("poissonsRatio").ET;
                material.OCV = P.JT("ultimateTensileStrength").ET;
                material.ROO = new YGW(P.JT("Name").MT);
            });
        }


        /// <summary>
        /// Sets only Young's modulus, Poisson's ratio and the name, leaving class, grade and
        /// strengths as base.CRKG leaves them.
        /// </summary>
        public AHD EGO(double P, double TT, string GT)
        {
            return base.CRKG(delegate(AHD material)
            {
                material.ELO = P;
                material.DWHT = TT;
                material.ROO = new YGW(GT);
            }
            );
        }

        public override AHD EGO(YGW P)
        {
            // The class is looked up by its full descriptive text, so that string must match a VAP
            // entry exactly.
            NAP CaseHard = VAP.TG("Case hardened wrought steel [Eh] Core Hardness >= 30 HRC");
            return this.EGO(P, CaseHard, CALLEMEX.Materials.QualityGrade.ML, 500d);
        }


        public AHD EGO(NAP P, CALLEMEX.Materials.QualityGrade TT, double GT)
        {
            return this.EGO(new YGW("Material"), P, TT, GT);
        }


        /// <summary>
        /// TT must not be null, because its properties are read unconditionally from the HCV
        /// assignment onward.
        /// </summary>
        public AHD EGO(YGW P, NAP TT, CALLEMEX.Materials.QualityGrade GT, double DT)
        {
            AHD EHDMT = base.EGO(P);
            // WQMT and SKV are set only for VAP classes; for other NAP values they keep what
            // base.EGO gave them.
            if (TT is VAP)
            {
                // Means this is ISO classified material. Set the flag.
                EHDMT.WQMT = true;
                // SKV becomes true when ZG reports the class as St or StCast.
                if (TT.ZG(CALLEMEX.Materials.ISOMaterialClasses.St, CALLEMEX.Materials.ISOMaterialClasses.StCast))
                {
                    EHDMT.SKV = true;
                }
                else
                {
                    EHDMT.SKV = false;
                }
            }

            EHDMT.HCV = TT;
            EHDMT.PQMT = GT;

            EHDMT.ICV = DT;
            // Strengths, modulus, density and Poisson's ratio all come from the class, so any of
            // them must be overwritten after this call to differ, as RFMT does.
            EHDMT.OCV = TT.AG;
            EHDMT.NCV = TT.IG;
            EHDMT.ELO = TT.NG;

            EHDMT.GWHT = TT.PG;
            EHDMT.DWHT = TT.OG;
            return EHDMT;
        }

        /// <summary>
        /// Converts the entry's hardness with IAP.KT, using its hardness type, the class's BT value
        /// and the hardness number, then tests the result against the class's MQ tolerance range.
        /// </summary>
        private AHD HKMT(MIP<AHD>.DIP P, CALLEMEX.Materials.ISOMaterialClasses TT)
        {
            var BaseMat = VAP.AD(TT);
            var HardnessT = P.KT;
            var Hardness = P.RT;

            var ToleranceQG = BaseMat.ZT(CALLEMEX.Materials.QualityGrade.MQ);

            if (ToleranceQG.ContainsDistance(IAP.KT(HardnessT,BaseMat.BT,Hardness)))
            {
                var MaterialHolder = base.HKMT(P);
                MaterialHolder.WQMT = true;
                MaterialHolder.HCV = BaseMat;
                // Every accepted table entry gets grade MQ, matching the tolerance range it was
                // tested against.
                MaterialHolder.PQMT = CALLEMEX.Materials.QualityGrade.MQ;
                MaterialHolder.FADG = HardnessT;
                MaterialHolder.ICV = Hardness;
                return MaterialHolder;
            }
            return null;
        }


        /// <summary>
        /// The instance is resolved through XGW.OT rather than constructed here.
        /// </summary>
        public static VHD Instance => XGW.OT.GT<VHD>();

        /// <summary>
        /// Returns the first material in the database - used as the default material
        /// for any new model created.
        /// </summary>
        public AHD QFV => get_FCV(GIP.DADG);
    }
}
