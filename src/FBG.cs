using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// A metal cylindrical gear rated to a standard: the values of HZG with its material (SDV)
    /// and the material of its surface layer (SBUT).
    /// </summary>
    [Description("Cylindrical Gear Standard Rateable Gear")]
    public class FBG : HZG
    {
        public FBG(XBG rateableMesh) : base(rateableMesh) { }

        public AHD SDV { get; set; }

        public ETM SBUT { get; set; }
    }
}
