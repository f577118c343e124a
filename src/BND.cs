/*
 * Axial shaver redressing on the NOD base. The constructor passes all seven arguments through
 * unchanged, LIV builds SND calculations from six of them, and Name returns a fixed label.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Gears;

namespace CALLEMEX
{
  /// <summary>
  ///   Axial Shaver Redressing
  /// </summary>
  [System.ComponentModel.Description("Axial Shaver Redressing")]
  public sealed class BND : NOD<SND>
  {
    public BND(CSD P, GBD TT, double GT, double DT, double UT, double MT, double ET) : base(P, TT, GT, DT, UT, MT, ET) { }

    protected override SND LIV(CSD P, GBD TT, double GT, double DT, bool UT, string MT)
    {
      return new SND(P, TT, GT, DT, UT, MT);
    }

    public override string Name
    {
      get { return "Axial Shaver Redressing"; }
    }
  }
}
