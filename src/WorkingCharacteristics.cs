using System.ComponentModel;

namespace CALLEMEX
{
    // The working characteristics of a driving or driven machine, as the application factor tables take them.
    [Description("Working Characteristics")]
    public enum WorkingCharacteristics
    {
        [Description("Uniform")]
        Uniform,

        [Description("Light Shocks")]
        LightShocks,

        [Description("Moderate Shocks")]
        ModerateShocks,

        [Description("Heavy Shocks")]
        HeavyShocks
    }
}
