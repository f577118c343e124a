namespace CALLEMEX
{
    /// <summary>
    /// The imperial gear material database, as registered by the program.
    /// </summary>
    public static class ImperialAccess
    {
        public static ICylindricalGearMaterialDatabase Instance { get; set; }
    }
}
