/*
 * Immutable pair of a blade module and the normal-module range it applies to.
 * CutterRange.GetBladeModuleRanges filters a static table of these by testing each range against
 * the incoming module multiplied by 1000.
 */
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public sealed class BladeModuleRange
    {
        private readonly double bladeModule;
        private readonly DoubleRange normalModuleRange;
        public BladeModuleRange(double bladeModule, DoubleRange normalModuleRange)
        {
            this.bladeModule = bladeModule;
            this.normalModuleRange = normalModuleRange;
        }
        public double BladeModule
        {
            get { return bladeModule; }
        }

        public DoubleRange NormalModuleRange { get { return normalModuleRange; } }

        public override string ToString()
        {
            return $"Blade module:{BladeModule}; Normal module range: {NormalModuleRange}";
        }
    }
}
