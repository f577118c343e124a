using System;

namespace CALLEMEX
{
    /// <summary>
    /// Flank points in the axial section of the gear.
    /// </summary>
    public static class CNM
    {
        // The point's axial position and its distance from the gear axis.
        public static UZP P(KNM point) => new UZP(point.UM.QOA, Math.Sqrt(point.UM.ROA * point.UM.ROA + point.UM.IOA * point.UM.IOA));
    }
}
