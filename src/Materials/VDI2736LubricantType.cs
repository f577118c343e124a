/*
 * Enum of lubricant types: unspecified, dry running, grease, oil and three named oil grades.
 */
namespace CALLEMEX.Materials
{
    public enum VDI2736LubricantType
    {
        Unspecified,
        Dry_Running,
        Grease,
        Oil,
        ISO_VG_68,
        ISO_VG_150,
        ISO_VG_320
    }
}
