/*
 * Enum of licence modules, holding a single member.
 */
namespace CALLEMEX
{
    public enum LicenceModule
    {
        ShaperCutterShaving
    }
}
