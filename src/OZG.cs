/*
 * Exposes a quality grade and four further values, all read-only.
 */
using CALLEMEX.Materials;

namespace CALLEMEX
{
    public interface OZG
    {
        QualityGrade ACV { get; }

        double ICV { get; }

        double NCV { get; }

        double OCV { get; }

        double PCV { get; }
    }
}
