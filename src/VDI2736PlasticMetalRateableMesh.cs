/*
 * Mirror of the metal-plastic mesh with the sides swapped: WAGT is an LYG and YAGT a
 * VDI2736MetalGear, both created with this mesh in the constructor.
 */
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
  using System.ComponentModel;

  using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
  using CALLEMEX.Utility.Property;

  [Description("VDI 2736 Plastic Metal Rateable Mesh")]
  public class VDI2736PlasticMetalRateableMesh : XYG
  {
    public VDI2736PlasticMetalRateableMesh()
      : base()
    {
      this.WAGT = new LYG(this);
      this.YAGT = new VDI2736MetalGear(this);
    }

    public new LYG WAGT { get => (LYG)base.WAGT; set => base.WAGT = value; }
    /// <summary>
    /// If base.YAGT is set to another type, this getter throws InvalidCastException.
    /// </summary>
    public new VDI2736MetalGear YAGT { get => (VDI2736MetalGear)base.YAGT; set => base.YAGT = value; }
  }
}
