using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// The kind of bevel or hypoid gear set a design is made as.
    /// </summary>
    public enum DesignType
    {
        [Description("Spiral Bevel")]
        SpiralBevel,

        [Description("Zerol Bevel")]
        ZerolBevel,

        [Description("Straight Bevel")]
        StraightBevel,

        [Description("Straight Bevel Differential")]
        StraightBevelDifferential,

        [Description("Hypoid")]
        Hypoid
    }
}
