using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public abstract partial class ManufacturedGear
    {
        // The simulation of one flank of a manufactured gear: the gear and which flank it is.
        public sealed class SimulationStatus
        {
            public SimulationStatus(ManufacturedGear P, bool TT)
            {
                Gear = P;
                IsLeftFlank = TT;
            }

            public ManufacturedGear Gear { get; }

            public bool IsLeftFlank { get; }
        }

        // The plane of a path drawn in the normal section of a helix of the angle (from the axis,
        // right hand when positive) placed in space: the section through the radial (y) axis, its
        // across-the-tooth direction turned by the helix angle out of the transverse plane, so
        // that winding each point back along the helix brings it into the axial plane.
        private static KGE AxialPlaneTransform(ETE path, double angle, double offset)
        {
            EZP radial = new EZP(0.0, 1.0, 0.0);
            return new WTE(new OOP(ref radial, -angle));
        }
    }
}
