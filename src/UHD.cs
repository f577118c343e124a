using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Materials;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Class representing a database of Bevel Gear materials
    /// </summary>
    [Description("Bevel Gear Material Database")]
    public sealed class UHD : LSG<THD>, NZG
    {
        /// <summary>
        /// Reference to the editor used for the materials of this database
        /// </summary>
        static readonly BSL materialEditor = new BSL(Utility.Reflection.CallemexAssembly.GearsGUI, "CALLEMEX.GearsGUI.GearMaterialEditor");

        /// <summary>
        /// Gets a list of names of default materials provided by the database
        /// </summary>
        protected override IEnumerable<string> XFV { get { yield return PCMT; yield return NCMT; } }

        /// <inheritdoc/>
        public override THD AFV => BQG.LYY.LZTT == RatingMethods.Gleason ? VCMT : OCMT;
        /// <summary>
        /// Strongly typed alias to <see cref="NamedDatabase{T}.DefaultItem"/>. Where T is <see cref="THD"/>.
        /// </summary>
        public new THD QFV => base.AFV;

        /// <summary>
        /// This name is used for items created through the editor's new-item command.
        /// </summary>
        public override string NewItemName => "New Material";
        /// <summary>
        /// The default item name follows the active gear standard at the time it is read. It is not
        /// fixed when the database is created.
        /// </summary>
        public override string DefaultItemName => BQG.LYY.LZTT == RatingMethods.Gleason ? PCMT : NCMT;
        #region Construction
        public UHD() { }

        // No member should ever call this constructor, it is called only by Database.Clone
        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected UHD(UHD P) : base(P) { }

        #endregion
        #region Publically facing interface to constructors etc

        /// <summary>
        /// Get the singleton instance of <see cref="UHD"/>. This is the preferred way to access this collection.
        /// </summary>
        public static UHD Instance => XGW.OT.GT<UHD>();
        /// <inheritdoc/>
        public override string Name => "BevelGearMaterial";
        /// <inheritdoc/>
        public override string ReadableName => "Bevel Gear Material Database";
        /// <inheritdoc/>
        public override NTW IRO => materialEditor.MT();
        #endregion

        /// <summary>
        /// Gets the name of the 'Gleason' default material
        /// </summary>
        public static string PCMT => "Default Material (Gleason)";
        /// <summary>
        /// Gets the name of the 'AGMA' default material
        /// </summary>
        public static string NCMT => "Default Material (AGMA)";
        #region Internals

        /// <summary>
        /// Creates and fills the list of default materials
        /// </summary>
        protected override IEnumerable<THD> XRO()
        {
            // The AGMA default is created first and its fields are assigned before the material is
            // yielded, so the enumerating caller receives it already filled in.
            agmaMaterial = EGO(NCMT);
            // The definition is set before the stresses. If it were 'Custom' at that moment,
            // reading the stresses back would go through the curves instead of the fields.
            agmaMaterial.CCMT = SNCurveDefinition.AGMA;
            agmaMaterial.BBO = 2.75e8;
            agmaMaterial.NBO = 1.72e9;
            agmaMaterial.CSV = "Steel, Carburized and Case Hardened, 58 < Rockwell C < 64, see Row 1 of Table 3 ANSI/AGMA 2003-C10 'Rating the Pitting Resistance and Bending Strength of Generated Straight Bevel, Zerol Bevel and Spiral Bevel Gears' (2010)";
            yield return agmaMaterial;
            // The Gleason default keeps the field initialisers for its allowable stresses. Only
            // its definition and description are set here.
            gleasonMaterial = EGO(PCMT);
            gleasonMaterial.CCMT = SNCurveDefinition.Gleason;
            gleasonMaterial.CSV = "Steel, Carburized, Case Hardened, Rockwell C > 60, see e.g. Row 1 of Table 4 of 'Bending and Contact Stresses of Hypoid Gear Teeth', Gleason Works (1971).  Also found in 'Bending Stresses in Bevel Gear Teeth', Gleason (1965) and 'Surface Durability Pitting Formulas for Bevel Gear Teeth', Gleason (1966)";
            yield return gleasonMaterial;
        }

        /// <summary>
        /// Gets the 'AGMA' default material if present, otherwise null
        /// </summary>
        public THD OCMT { get { DGO(); return agmaMaterial; } }
        /// <summary>
        /// Gets the 'Gleason' default material if present, otherwise null
        /// </summary>
        public THD VCMT { get { DGO(); return gleasonMaterial; } }

        /// <summary>
        /// These fields stay null until XRO has been enumerated past the corresponding yield, so
        /// the two properties above can return null before that.
        /// </summary>
        private THD agmaMaterial;
        private THD gleasonMaterial;

        // Bad practice to use these hiding methods.
        THD NZG.this[string P] => base[P];
        IEnumerable<THD> NZG.XCV => base.XCV;
        #endregion
    }
}
