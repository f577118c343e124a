/*
 * Mesh whose WAGT side is a VDI2736MetalGear and whose YAGT side is an LYG; the constructor
 * creates both and passes this mesh to them.
 */
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
  using System.ComponentModel;

  using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
  using CALLEMEX.Utility.Property;

  [Description("VDI 2736 Metal Plastic Rateable Mesh")]
  public class VDI2736MetalPlasticRateableMesh : XYG
  {
    public VDI2736MetalPlasticRateableMesh()
      : base()
    {
      this.WAGT = new VDI2736MetalGear(this);
      this.YAGT = new LYG(this);
    }

    /// <summary>
    /// If base.WAGT is set to another type, this getter throws InvalidCastException.
    /// </summary>
    public new VDI2736MetalGear WAGT { get => (VDI2736MetalGear)base.WAGT; set => base.WAGT = value; }
    public new LYG YAGT { get => (LYG)base.YAGT; set => base.YAGT = value; }
  }
}
