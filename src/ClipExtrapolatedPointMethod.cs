/*
 * Two choices, None (0) and ClipToDataRange (1), for extrapolated points.
 */
namespace CALLEMEX
{
    public enum ClipExtrapolatedPointMethod
    {
        None,
        ClipToDataRange
    }
}
