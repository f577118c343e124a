namespace CALLEMEX {
  /// <summary>
  /// Klingelnberg Cyclo-Palloid Spiral Bevel Matching Set To Blank Design
  /// </summary>
  public sealed class MXU : LKU {
  }
}
