/*
 * Holds bevel gear material entries of type TT on top of MIP<TT> and exposes them through the NZG
 * and RSG interfaces, whose members all forward to the inherited indexer or XCV and cast the
 * result. New entries are named "New Material", and the default entry is looked up under GIP.DADG.
 * The editor comes from one shared BSL. UGO yields a single database, JTD.Instance.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Databases;
using CALLEMEX.Utility.Reflection;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Abstract database of bevel gear materials.
    /// </summary>
    [Description("Bevel Gear Abstract Material Database")]
    public abstract class BHD<TT> : MIP<TT>, NZG, RSG, OEV, VTW, DTW
        where TT : THD, new()
    {
        #region Constructor

        protected BHD()
        {
        }

        /// <summary>
        /// This constructor is to be used through Activator.CreateInstance
        /// by Database.Clone() only and should never be used outside
        /// of that context.
        /// </summary>
        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected BHD(BHD<TT> other)
            : base(other)
        { }
        #endregion

        public override string NewItemName
        {
            get
            {
                return "New Material";
            }
        }

        public override string DefaultItemName
        {
            get
            {
                return GIP.DADG;
            }
        }

        /// <summary>
        /// A static readonly field in a generic class exists once for each distinct TT, so each
        /// closed BHD type builds its own BSL.
        /// </summary>
        private static readonly BSL materialEditor = new BSL(CallemexAssembly.GearsGUI, "CALLEMEX.GearsGUI.GearMaterialEditor");

        public override NTW IRO
        { 
            get
            {
                // The cast throws InvalidCastException if MT returns an object that is not an NTW.
                return (NTW)materialEditor.MT();
            }
        }

        protected override IEnumerable<Database> UGO()
        {
            yield return JTD.Instance;
        }

        public override DatabaseCategory DatabaseCategory
        {
            get
            {
                return DatabaseCategory.System;
            }
        }

        IEnumerable<THD> NZG.XCV
        {
            get
            {
                return XCV;
            }
        }

        TTD RSG.QFV
        {
            get
            {
                // Looks up the entry stored under DefaultItemName, so renaming that entry changes
                // what QFV finds.
                return (TTD)base[DefaultItemName];
            }
        }

        TTD RSG.this[YGW key]
        {
            get
            {
                return (TTD)base[key];
            }
        }

        /// <summary>
        /// The name lookup is the same inherited indexer, with its result cast to THD.
        /// </summary>
        THD NZG.this[string name]
        {
            get
            {
                return (THD)base[name];
            }
        }
    }
}
