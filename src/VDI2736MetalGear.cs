/*
 * Gear that either VDI 2736 mesh arrangement can construct, passing itself in, and that carries
 * two rating objects, of types JHD and AHD, which stay null until assigned.
 */
namespace CALLEMEX
{
  using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
  using CALLEMEX.Utility.Property;

  public class VDI2736MetalGear : HZG
  {
    private JHD primaryRating;
    private AHD secondaryRating;
    public VDI2736MetalGear(VDI2736MetalPlasticRateableMesh mesh) : base(mesh) { }

    public VDI2736MetalGear(VDI2736PlasticMetalRateableMesh mesh) : base(mesh) { }

    public JHD PrimaryRating { get => this.primaryRating; set => this.primaryRating = value; }
    public AHD SecondaryRating { get => this.secondaryRating; set => this.secondaryRating = value; }
  }
}
