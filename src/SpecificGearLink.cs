namespace CALLEMEX
{
    /// <summary>
    /// A gear that a tool is made for (VYD.SpecificGears), with the status of its design.
    /// </summary>
    public sealed class SpecificGearLink
    {
        public SpecificGearLink(DZU gear)
        {
            Gear = gear;
        }

        public DZU Gear { get; }

        public HAL Status => Gear.Status;
    }
}
