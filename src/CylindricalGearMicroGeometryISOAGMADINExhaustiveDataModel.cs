namespace CALLEMEX
{
    // One lead slope relief given under each micro geometry convention.
    public class CylindricalGearMicroGeometryISOAGMADINExhaustiveDataModel
    {
        public double Materialκβ { get; set; }

        public double LDPKHAβ { get; set; }

        public double ISOKHVβ { get; set; }
    }
}
