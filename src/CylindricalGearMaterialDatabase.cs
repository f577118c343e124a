/*
 * Base class for gear-material databases, generic over the stored unit type. It fixes the new-item
 * and default-item names, the database category and a single custom unit, and it takes its button
 * method from a GUI editor type found by reflection. It also exposes its items through the
 * non-generic ICylindricalGearMaterialDatabase, so callers such as MaterialDatabaseAccess can look
 * up and enumerate materials without knowing TMaterial.
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility.Databases;
    using System;
    using System.Collections.Generic;

    [System.ComponentModel.Description("Cylindrical Gear Material Database")]
    public abstract class CylindricalGearMaterialDatabase<TMaterial> : Database<TMaterial>, ICylindricalGearMaterialDatabase where TMaterial : MaterialDatabaseUnit, new()
    {
        protected CylindricalGearMaterialDatabase()
        {
        }

        /// <summary>
        /// Copy constructor: all copying is left to the base Database constructor, since this class
        /// declares no instance fields of its own.
        /// </summary>
        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected CylindricalGearMaterialDatabase(CylindricalGearMaterialDatabase<TMaterial> other) : base(other)
        {
        }

        /// <summary>
        /// Static fields are not shared between different closed generic types, so each TMaterial
        /// gets its own helper; the helper is asked for the method every time OperateButtonMethod
        /// is read.
        /// </summary>
        private static readonly ButtonReflectionHelper MaterialEditorButton = new ButtonReflectionHelper(CALLEMEX.Utility.Reflection.CallemexAssembly.GearsGUI, "CALLEMEX.GearsGUI.GearMaterialEditor");
        public override string NewItemName => "New Material";
        public override string DefaultItemName => DefaultMaterialNames.TWO_STEP;
        public override NamedMethodInfo OperateButtonMethod => MaterialEditorButton.GetMethodInfo();

        /// <summary>
        /// Non-generic view of the base indexer, so a caller without TMaterial can still look up a
        /// material by name.
        /// </summary>
        MaterialDatabaseUnit ICylindricalGearMaterialDatabase.this[string name] => (MaterialDatabaseUnit)this[name];
        IEnumerable<MaterialDatabaseUnit> ICylindricalGearMaterialDatabase.Materials
        {
            // Iterator: Items is read only when the caller starts enumerating, and each unit is
            // upcast as it is yielded.
            get
            {
                foreach (var unit in Items)
                    yield return unit;
            }
        }

        protected override IEnumerable<DatabaseCustomUnit> GetCustomUnits()
        {
            yield return MaterialDatabaseCustomUnit.Instance;
        }

        public override DatabaseCategory DatabaseCategory => DatabaseCategory.GearMaterials;
    }
}
