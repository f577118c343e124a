using System;

namespace CALLEMEX
{
    /// <summary>
    /// Stand-in for the outside program that calculates the transmission error of a gear pair
    /// (a design's TransmissionErrorCalculation, linked like the Gleason CAGE calculation): that
    /// program is not here. Nothing has been calculated, so its status holds no problem, and it
    /// has no flank data to give.
    /// </summary>
    public sealed class ExternalTransmissionErrorCalculation : QUE
    {
        public override TUE TZIT(int uPoints, int vPoints)
        {
            throw new NotSupportedException("The transmission error calculation program is not available.");
        }
    }
}
