namespace CALLEMEX
{
    /// <summary>
    /// The metric gear material database, as registered by the program.
    /// </summary>
    public static class MetricAccess
    {
        public static ICylindricalGearMaterialDatabase Instance { get; set; }
    }
}
