using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary> 
    /// Ratio methodology As Gleason Ver 1.
    /// </summary>
    public sealed class RUD : JUD
    {
        public RUD(RNU input, HNU output)
            : base(input, output) { }

        /// <summary>
        /// Computes nothing; results keep whatever values they held before the call.
        /// </summary>
        public override void QT() { }
    }
}
