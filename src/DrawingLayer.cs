/*
 * Two drawing layers to choose between: primary and secondary.
 */
namespace CALLEMEX
{
    public enum DrawingLayer
    {
        Primary,
        Secondary
    }
}
