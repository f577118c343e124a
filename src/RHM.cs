using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Utility.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical gear design constraints database (the CylindricalDesignConstraintsDatabase):
    /// named sets of design constraints (MHM, its entries), starting with the built-in set.
    /// </summary>
    [Description("Cylindrical Gear Design Constraints Database")]
    public sealed class RHM : Database<MHM>
    {
        public RHM()
        {
        }

        /// <summary>
        /// Copy Constructor: Do Not Use Directly
        /// </summary>
        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected RHM(RHM P)
            : base(P)
        {
        }

        public static RHM Instance => XGW.OT.GT<RHM>();

        protected override IEnumerable<MHM> GetInitialItems()
        {
            yield return CreateItem(DefaultItemName);
        }

        public override string DefaultItemName => "Constraints";

        public override string Name => "CylindricalGearDesignConstraintsDatabase";

        public override string NewItemName => "New Constraints";

        public override string ReadableName => "Cylindrical Gear Design Constraints Database";

        public override DatabaseCategory DatabaseCategory => DatabaseCategory.Operational;
    }
}
