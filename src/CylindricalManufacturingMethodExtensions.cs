/*
 * Maps cylindrical manufacturing enums to licence checks and simple ordering rules. Finishing and
 * roughing methods each report whether the process and the design of its tool are licensed.
 * Simulation types report whether they are virtual. Flank sections step one place along
 * RootCircle, FilletProfile, TransitionLine, MainProfile, ChamferProfile, TipCircle. Any value not
 * named in a switch, such as an integer cast to the enum, throws through JMV.EG.
 */
using System.ComponentModel;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
    public static class CylindricalMftFinishingMethodsExtensions
    {
        public static bool IsLicensed(this CylindricalMftFinishingMethods method)
        {
            switch (method)
            {
                case CylindricalMftFinishingMethods.Hobbing:
                    return Licence.IsLicensed(LicenceFeature.CylindricalHobbing);
                case CylindricalMftFinishingMethods.Shaping:
                    return Licence.IsLicensed(LicenceFeature.CylindricalShaping);
                case CylindricalMftFinishingMethods.WormGrinding:
                    // Worm grinding, like form wheel grinding and shaving below, has no feature of
                    // its own here and is licensed when either hobbing or shaping is.
                    return Licence.Features(LicenceFeature.CylindricalHobbing, LicenceFeature.CylindricalShaping).AnyLicensed();
                case CylindricalMftFinishingMethods.FormWheelGrinding:
                    return Licence.Features(LicenceFeature.CylindricalHobbing, LicenceFeature.CylindricalShaping).AnyLicensed();
                case CylindricalMftFinishingMethods.Shaving:
                    return Licence.Features(LicenceFeature.CylindricalHobbing, LicenceFeature.CylindricalShaping).AnyLicensed();
                // None is allowed without any licence check.
                case CylindricalMftFinishingMethods.None:
                    return true;
                case CylindricalMftFinishingMethods.PlungeShaving:
                    // Plunge shaving is checked against its own PlungeShaving feature rather than
                    // the hobbing or shaping features.
                    return Licence.IsLicensed(LicenceFeature.PlungeShaving);
                default:
                    // Reached only by values outside the listed members, for example an integer
                    // cast to the enum.
                    throw JMV.EG<CylindricalMftFinishingMethods>(method);
            }
        }

        /// <summary>
        /// Tool design rights are separate features per method, so a method may be licensed to run
        /// while its tool design is not.
        /// </summary>
        public static bool IsToolDesignLicensed(this CylindricalMftFinishingMethods method)
        {
            switch (method)
            {
                case CylindricalMftFinishingMethods.Hobbing:
                    return Licence.IsLicensed(LicenceFeature.HobDesign);
                case CylindricalMftFinishingMethods.Shaping:
                    return Licence.IsLicensed(LicenceFeature.ShaperCutterDesign);
                case CylindricalMftFinishingMethods.FormWheelGrinding:
                    return Licence.IsLicensed(LicenceFeature.FormWheelGrinderDesign);
                case CylindricalMftFinishingMethods.WormGrinding:
                    return Licence.IsLicensed(LicenceFeature.WormGrinderDesign);
                case CylindricalMftFinishingMethods.Shaving:
                    return Licence.IsLicensed(LicenceFeature.ShaverDesign);
                case CylindricalMftFinishingMethods.None:
                    // None passes, while plunge shaving always reports false here even when
                    // IsLicensed allows the method itself.
                    return true;
                case CylindricalMftFinishingMethods.PlungeShaving:
                    return false;
                default:
                    throw JMV.EG<CylindricalMftFinishingMethods>(method);
            }
        }
    }

    /// <summary>
    /// Only hobbing and shaping are handled, using the same features as the finishing cases of the
    /// same name; every other value throws.
    /// </summary>
    public static class CylindricalMftRoughingMethodsExtensions
    {
        public static bool IsLicensed(this CylindricalMftRoughingMethods method)
        {
            switch (method)
            {
                case CylindricalMftRoughingMethods.Hobbing:
                    return Licence.IsLicensed(LicenceFeature.CylindricalHobbing);
                case CylindricalMftRoughingMethods.Shaping:
                    return Licence.IsLicensed(LicenceFeature.CylindricalShaping);
                default:
                    throw JMV.EG<CylindricalMftRoughingMethods>(method);
            }
        }

        public static bool IsToolDesignLicensed(this CylindricalMftRoughingMethods method)
        {
            switch (method)
            {
                case CylindricalMftRoughingMethods.Hobbing:
                    return Licence.IsLicensed(LicenceFeature.HobDesign);
                case CylindricalMftRoughingMethods.Shaping:
                    return Licence.IsLicensed(LicenceFeature.ShaperCutterDesign);
                default:
                    throw JMV.EG<CylindricalMftRoughingMethods>(method);
            }
        }
    }

    public static class CylindricalManufacturingEnumExtensions
    {
        public static bool IsVirtual(this SimulationTypes simulationType)
        {
            switch (simulationType)
            {
                // MinimumActiveProfile counts as non-virtual alongside the three plain thickness
                // cases; only the three Virtual thickness types return true.
                case SimulationTypes.MinThickness:
                case SimulationTypes.MidThickness:
                case SimulationTypes.MaxThickness:
                case SimulationTypes.MinimumActiveProfile:
                    return false;
                case SimulationTypes.VirtualMinThickness:
                case SimulationTypes.VirtualMidThickness:
                case SimulationTypes.VirtualMaxThickness:
                    return true;
                default:
                    throw JMV.EG<SimulationTypes>(simulationType);
            }
        }

        public static FlankSections NextTowardsTip(this FlankSections section)
        {
            // Example: NextTowardsTip(MainProfile) gives ChamferProfile, and
            // NextTowardsRoot(ChamferProfile) gives MainProfile back; the two methods are exact
            // inverses on the five sections each accepts.
            switch (section)
            {
                case FlankSections.ChamferProfile:
                    return FlankSections.TipCircle;
                case FlankSections.MainProfile:
                    return FlankSections.ChamferProfile;
                case FlankSections.TransitionLine:
                    return FlankSections.MainProfile;
                case FlankSections.FilletProfile:
                    return FlankSections.TransitionLine;
                case FlankSections.RootCircle:
                    return FlankSections.FilletProfile;
                case FlankSections.TipCircle:
                    // TipCircle is the outer end of the order, so a caller walking outward must
                    // stop before it; this throws InvalidEnumArgumentException rather than the
                    // JMV.EG error.
                    throw new InvalidEnumArgumentException("Cannot get the flank section beyond the tip.");
                default:
                    throw JMV.EG<FlankSections>(section);
            }
        }

        public static FlankSections NextTowardsRoot(this FlankSections section)
        {
            switch (section)
            {
                case FlankSections.TipCircle:
                    return FlankSections.ChamferProfile;
                case FlankSections.ChamferProfile:
                    return FlankSections.MainProfile;
                case FlankSections.MainProfile:
                    return FlankSections.TransitionLine;
                case FlankSections.TransitionLine:
                    return FlankSections.FilletProfile;
                case FlankSections.FilletProfile:
                    return FlankSections.RootCircle;
                case FlankSections.RootCircle:
                    // RootCircle is the inner end, and walking inward past it throws the same way.
                    throw new InvalidEnumArgumentException("Cannot get the flank section beyond the root.");
                default:
                    throw JMV.EG<FlankSections>(section);
            }
        }
    }
}
