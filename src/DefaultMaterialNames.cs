/*
 * Holds a constant material name string that other code can refer to.
 */
namespace CALLEMEX
{
    public static class DefaultMaterialNames
    {
        public const string TWO_STEP = "Two Step";
    }
}
