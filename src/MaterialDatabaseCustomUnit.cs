/*
 * One shared DatabaseCustomUnit instance that passes "Material" to the base. The private
 * constructor stops any other instance from being made.
 */
namespace CALLEMEX
{
    public sealed class MaterialDatabaseCustomUnit : DatabaseCustomUnit
    {
        public static MaterialDatabaseCustomUnit Instance { get; } = new MaterialDatabaseCustomUnit();

        private MaterialDatabaseCustomUnit() : base("Material") { }
    }
}
