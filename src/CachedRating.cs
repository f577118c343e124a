using CALLEMEX.Utility;

namespace CALLEMEX
{
    // A rating kept in the rating cache: its worked-out values are cleared when the rating
    // settings change.
    public abstract class CachedRating : DynamicReportablePropertyCached
    {
    }
}
