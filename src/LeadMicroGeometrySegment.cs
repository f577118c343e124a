namespace CALLEMEX
{
    // A segment of the lead micro geometry input of a gear, positioned across its face width.
    public sealed class LeadMicroGeometrySegment : MicroGeometrySegment
    {
        public LeadMicroGeometrySegment(double startPosition, double modification, double slope, CylindricalGearDesign gear)
            : base(startPosition, slope, modification)
        {
            Gear = gear;
        }

        public CylindricalGearDesign Gear { get; }
    }
}
