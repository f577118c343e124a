/*
 * Maps each GearSetModes value to the mode object types it supports, and tests a type against
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears;

namespace CALLEMEX
{
  public static class GearSetModesExtensions
  {
    public static bool SupportsType(this GearSetModes mode, Type type)
    {
      // True if the type is, derives from or implements any supported type; for example,
      // MicroGeometry accepts a subclass of CylindricalAnalysisModeObject.
      return mode.SupportedTypes().Any(supportedType => supportedType.IsAssignableFrom(type));
    }

    /// <summary>
    /// Because this is an iterator, an unhandled mode throws only when the result is enumerated,
    /// not when the method is called.
    /// </summary>
    public static IEnumerable<Type> SupportedTypes(this GearSetModes mode)
    {
      switch (mode)
      {
        case GearSetModes.MicroGeometry:
        case GearSetModes.MicroGeometryAdvancedLTCA:
          yield return typeof(MicroGeometryModeObject);
          yield return typeof(CylindricalAnalysisModeObject);
          break;
        case GearSetModes.CylindricalManufacturingPowerFlow:
        case GearSetModes.CylindricalManufacturingStaticAnalysis:
          yield return typeof(CylindricalAnalysisModeObject);
          break;
        case GearSetModes.BevelManufacturing:
        case GearSetModes.BevelLTCA:
          yield return typeof(BevelModeObject);
          break;
        case GearSetModes.Design:
          yield return typeof(DesignModeObject);
          break;
        default:
          throw EnumUtility.UnhandledValue(mode);
      }
    }
  }
}
