/*
 * JTV returns a UZV for a given custom reporter display type.
 */
using CALLEMEX.Utility.Report;

namespace CALLEMEX
{
    public interface CLV
    {
        UZV JTV(CustomReporterDisplayTypes type);
    }
}
