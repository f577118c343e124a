namespace CALLEMEX
{
    // One main profile relief given under each micro geometry convention.
    public class CylindricalGearMicroGeometryMainProfileReliefExhaustiveDataModel
    {
        public double Materialκα { get; set; }

        public double LDPKHAα { get; set; }

        public double ISOKHVα { get; set; }

        public double VDMKHAα { get; set; }
    }
}
