global using GearDesign = CALLEMEX.EYM;

using System;
using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    // The reference circle of a cylindrical gear design (GearDesign) as the tooth form's rack
    // pitch takes it.
    public static class GearDesignGeometry
    {
        extension(EYM design)
        {
            public InternalExternalType InternalExternal => design.QBO;
        }

        public static double ReferenceRadius(EYM design) => Math.Abs(design.RT()) / 2.0;

        // The polar angle from the tooth's centre line to its flank at the reference circle: half
        // the transverse thickness of the normal thickness over the reference radius.
        public static double ReferenceHeight(EYM design, double normalThickness) => design.RU(normalThickness) / Math.Abs(design.RT());

        // The transverse pressure angle at the reference circle.
        public static double ReferenceAngle(EYM design) => design.UT();
    }
}
