/*
 * Checks a WSU rating's gear for a gap between two root diameter values read from its JSFT.WTXT.
 * When the gap exceeds five percent of UBO, it adds a status item of the chosen severity to the
 * given FXL, showing TWO and the RSFT-derived diameter, and can attach a fix that resets
 * JSFT.WNJT.COXT. It returns false only when it adds that item.
 */
using System;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
  public static class ELU
  {
    [ParameterDescription("specified root diameter", "generated root diameter")]
    public static readonly TranslatableString2Parameters P = (TranslatableString2Parameters)"The generated root diameter is significantly different to the specified (nominal) root diameter ({0}). The rating is using the generated root diameter ({1}). Care should be taken in interpreting bending strength rating results.";

    public static bool TT(this WSU rating, FXL statusItems, StatusItemSeverity severity = StatusItemSeverity.Warning)
    {
      DZU gear = rating.RIV;
      // A gear that fails either flag is skipped and counts as passing.
      if (!gear.UVFT || !gear.QTGT.QHL)
        return true;

      // Example: a UBO of 4 gives a tolerance of 0.2, so values of 100.0 and 100.3 are reported.
      double nominalRootDiameterTolerance = 0.05 * gear.UBO;
      bool rootDiameterDiffers = Math.Abs(OverridableBase<double>.TGUG(gear.JSFT.WTXT.JOXT) - OverridableBase<double>.TGUG(gear.JSFT.WTXT[QQG.TT(gear.UNFT)])) > nominalRootDiameterTolerance;

      if (!rootDiameterDiffers)
        return true;

      double finishedRootDiameter = gear.RSFT.ACL(gear.UNFT);

      var formatter = (GFV)SCV.SD;
      WXL statusItem = statusItems.HVY(severity, P.With(formatter.TEQG(gear.TWO, true), formatter.TEQG(finishedRootDiameter, true)));
      PropertyFixes rootDiameterProperty = PropertyFixes.VERG<DZU, Overridable<double>, Overridable<double>>(gear, x => x.JSFT.WNJT.COXT, new Overridable<double>(0, true, (string)null, (string)null));
      // The fix is attached only when VERG returns an object; the status item stays either way.
      if (rootDiameterProperty is object)
        statusItem.YBRG = () => new AOV[] { rootDiameterProperty };

      return false;
    }
  }
}
