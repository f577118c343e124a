namespace CALLEMEX.UtilityGUI
{
    /// <summary>
    /// Sets the drawing size of a legend, as a fraction (0 to 1) of its largest size.
    /// </summary>
    public sealed class DrawingLegendSizeAdjustor
    {
        public double Value { get; private set; }

        /// <summary>True once a value is assigned.</summary>
        public bool IsAssigned { get; private set; }

        public void LoadAssignedValue(double value)
        {
            Value = value;
            IsAssigned = true;
        }
    }
}
