using System.ComponentModel;

namespace CALLEMEX
{
    // One gear's part of a gear set's manufacturing configuration setup.
    [Description("Gear Manufacturing Configuration Setup")]
    public sealed class OYU : OEV
    {
        public OYU(DZU gear, ICylindricalManufacturingSetupOptions setup)
        {
            Gear = gear;
            Setup = setup;
        }

        public DZU Gear { get; }

        public ICylindricalManufacturingSetupOptions Setup { get; }

        public string Name => Gear.Name;
    }
}
