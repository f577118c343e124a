/*
 * Hardness scales; HB and Rockwell are aliases of Brinell and Rockwell C.
 */
namespace CALLEMEX
{
    public enum HardnessType
    {
        Brinell,
        RockwellB,
        RockwellC,
        VickersHardnessHV,
        HB = Brinell,
        Rockwell = RockwellC,
    }
}
