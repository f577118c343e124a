using System;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    // A point of the tool's edge radius (fillet), at edge angle DX, for a section of the face.
    public sealed class EJD : RJD
    {
        public EJD(BMD setting, ActiveConicalFlank flank, Sections section, double edgeAngle, double edgeRadius) : base(setting, flank)
        {
            Section = section;
            DX = edgeAngle;
            GX = edgeRadius;
        }

        public EJD(BMD setting, ActiveConicalFlank flank, Sections section, double axialPosition, double edgeAngle, double edgeRadius)
            : this(setting, flank, section, edgeAngle, edgeRadius)
        {
            AxialPosition = axialPosition;
        }

        public Sections Section { get; }
        public double AxialPosition { get; } = double.NaN;
        public double DX { get; }
        public double GX { get; }

        protected override void KU() => PJ.DU(this);
    }
}
