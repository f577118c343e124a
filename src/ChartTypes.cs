/*
 * Chart kinds; Surface is its only value, numbered zero.
 */
namespace CALLEMEX
{
    public enum ChartTypes
    {
        Surface
    }
}
