namespace CALLEMEX
{
    // Program-wide settings of the status that objects give of themselves.
    public sealed class PKU
    {
        public static PKU LYY { get; } = new PKU();

        // Checks added to objects' own status checks.
        public AddedStatusChecks TVRT { get; } = new AddedStatusChecks();
    }
}
