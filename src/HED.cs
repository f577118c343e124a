using System;
using System.Collections.Generic;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Databases;
using System.ComponentModel;
using CALLEMEX.Gears.Manufacturing.Bevel;


namespace CALLEMEX
{
    /// <summary>
    /// Machine database that contains specific manufacturing machines and their settings.
    /// </summary>
    [Description("Manufacturing Machine Database")]
    public sealed class HED : OGW<DDD>
    {
        public HED()
        {
            
        }

        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected HED(HED P) : base(P)
        {
        }



        /// <summary>
        /// These need to be in alphabetical order to have the correct precedence, otherwise the Default
        /// machine might not always be the first in the list.
        /// </summary>
        protected override IEnumerable<DDD> XRO()
        {
            // The cradle default is yielded first so it heads the list; XRO's own comment ties
            // this order to which machine counts as the default.
            DDD cradleMachine = EGO(DefaultItemName);
            // Only the cradle default sets a wheel format compatibility; the alternative default
            // sets Unknown.
            cradleMachine.CPMT = WheelFormatMachineTypes.CompatibleWith608609610;
            cradleMachine.QPMT = true;
            cradleMachine.RPMT = true;

            // Both defaults set the same four flags to true and differ only in JPMT and CPMT.
            cradleMachine.FPMT = true;
            cradleMachine.KPMT = true;

            cradleMachine.JPMT = MachineTypes.CradleStyle;
            yield return cradleMachine;

            // Named by ZTET, which XFV also lists, so this entry is read-only like the cradle
            // default.
            DDD phoenixMachine = EGO(ZTET);
            phoenixMachine.QPMT = true;
            phoenixMachine.RPMT = true;

            phoenixMachine.FPMT = true;
            phoenixMachine.KPMT = true;

            phoenixMachine.JPMT = MachineTypes.PhoenixStyle;
            // CPMT is set after JPMT here, unlike the cradle entry; neither order reads the other
            // value.
            phoenixMachine.CPMT = WheelFormatMachineTypes.Unknown;
            yield return phoenixMachine;
        }

        /// <summary>
        /// <para>
        /// Gets the default <see cref="DDD"/> of this database.</para>
        /// </summary>
        public DDD EPMT
        {
            get
            {
                // EPMT looks the default up by name, so renaming DefaultItemName without the entry
                // created in XRO breaks this lookup.
                return base[DefaultItemName];
            }
        }

        /// <summary>
        /// <para>
        /// Gets the default database entry.</para>
        /// </summary>
        public override DDD AFV
        {
            get
            {
                // AFV and EPMT return the same entry.
                return EPMT;
            }
        }

        /// <summary>
        /// <para>
        /// Gets the name of a new database item.</para>
        /// </summary>
        public override string NewItemName
        {
            get
            {
                return "New Machine";
            }
        }

        /// <summary>
        /// <para>
        /// Gets the string that identifies the default, non-editable database entry.  It is "Default Cradle Style Machine".</para>
        /// </summary>
        public override string DefaultItemName
        {
            get
            {
                return "Default Cradle Style Machine";
            }
        }

        /// <summary>
        /// Gets the name of a second item, the "Default Phoenix Style Machine", which is the alternate default machine.
        /// </summary>
        public string ZTET
        {
            get
            {
                return "Default Phoenix Style Machine";
            }
        }

        /// <summary>
        /// <para>
        /// Gets a list of items in the database that should be considered "read-only."  Any other items can be modified.  The
        /// two read-only entries are "Default Cradle Style Machine" and "Default Phoenix Style Machine".</para>
        /// </summary>
        protected override IEnumerable<string> XFV
        {
            get
            {
                // These names must match the names given to EGO in XRO, or the defaults become
                // editable.
                yield return DefaultItemName;
                yield return ZTET;
            }
        }

        /// <summary>
        /// <para>
        /// Gets the name of the database file.  It is "ManufacturingMachines".</para>
        /// </summary>
        public override string Name
        {
            get
            {
                // Name of the database file; changing it points the class at a different file.
                return "ManufacturingMachines";
            }
        }

        /// <summary>
        /// <para>
        /// Gets a nice name for the database.</para>
        /// </summary>
        public override string ReadableName
        {
            get
            {
                return "Bevel Gear Manufacturing Machine Database";
            }
        }

        /// <summary>
        /// <para>
        /// Gets the category of the database.</para>
        /// </summary>
        public override DatabaseCategory DatabaseCategory
        {
            get
            {
                return DatabaseCategory.Bevel;
            }
        }



        /// <summary>
        /// Gets an instance of the database.  This is a singleton class.
        /// </summary>
        public static HED Instance
        {
            get
            {
                // Every call goes through XGW.OT.GT, so callers share whatever instance it
                // returns.
                return XGW.OT.GT<HED>();
            }
        }


    }
}
