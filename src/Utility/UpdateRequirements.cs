using System;

namespace CALLEMEX.Utility
{
    /// <summary>
    /// What a change makes out of date, from the object itself up to the whole model.
    /// </summary>
    [Flags]
    public enum UpdateRequirements
    {
        None = 0,
        Self = 1,
        Calculation = 2,
        ReCalc = Calculation,
        ModelledGeometry = 4,
        GeometryAndCalculation = Calculation | ModelledGeometry,
        ReCalcAndMesh = Calculation | 8,
        DrawCheck = 16,
        ExternalCost = 32,
        FullRecalculation = Self | ReCalcAndMesh | ModelledGeometry,
        Rebuild = 64 | FullRecalculation,
        All = Rebuild | DrawCheck | ExternalCost
    }
}
