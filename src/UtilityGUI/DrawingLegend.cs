using System;

namespace CALLEMEX.UtilityGUI
{
    /// <summary>
    /// The legend drawn beside a 3D view. Its drawing size is set by its size adjustor; the view
    /// redraws it when told that the size is adjusted.
    /// </summary>
    public sealed class DrawingLegend : IDrawingLegend
    {
        public EventHandler onDrawingSizeAdjusted;

        public DrawingLegendSizeAdjustor SizeAdjustor { get; } = new DrawingLegendSizeAdjustor();

        public bool IsSizeAdjustorInitialized => SizeAdjustor.IsAssigned;

        public void NotifyDrawingSizeIsAdjusted() => onDrawingSizeAdjusted?.Raise(this);
    }
}
