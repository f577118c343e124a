/*
 * Declares the Resources-category database of CSG items described as ISO 14179-1
 * coefficient-of-friction constants. It supplies the fixed internal and readable names and the
 * default and new item names, and seeds itself with one default item. The shared instance comes
 * from XGW.OT.GT rather than the public constructor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Utility.Databases;

namespace CALLEMEX
{
    [Description("ISO/TR 14179-1:2001 Coefficient Of Friction Constants Database")]
    public sealed class DZG : OGW<CSG>
    {
        public DZG() { }

        [System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected DZG(DZG source) : base(source) { }

        /// <summary>
        /// Each read goes back to XGW.OT.GT for this type; nothing is cached in this class.
        /// </summary>
        public static DZG Instance { get { return XGW.OT.GT<DZG>(); } }

        public override string Name
        {
            // Single token with no spaces, kept separate from the spaced ReadableName below.
            get { return "ISO14179Part1CoefficientOfFrictionConstantsDatabase"; }
        }

        public override string ReadableName
        {
            get { return "ISO 14179 Part 1 Coefficient Of Friction Constants Database"; }
        }

        public override DatabaseCategory DatabaseCategory { get { return DatabaseCategory.Resources; } }

        public override string DefaultItemName
        {
            get { return "Default Constants"; }
        }

        public override string NewItemName
        {
            get { return "New Item"; }
        }

        /// <summary>
        /// Seeds exactly one item, built by EGO from DefaultItemName ("Default Constants").
        /// </summary>
        protected override IEnumerable<CSG> XRO()
        {
            yield return EGO(DefaultItemName);
        }

        public override bool ARO
        {
            get { return false; }
        }
    }
}
