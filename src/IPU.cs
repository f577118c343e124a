using System;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// The manufactured tooth geometry of a conical gear, drawn as a 3D object: the points of its
    /// two flanks (UKL, MKL) across the face, and the solid built from them for every tooth (TKL).
    /// </summary>
    public abstract class IPU : COM
    {
        private readonly RNU design;

        protected IPU(RNU P)
        {
            design = P;
        }

        // A copy of the geometry of the same gear.
        protected IPU(IPU P)
        {
            design = P.design;
        }

        // The gear whose teeth these are.
        public ConicalGearDesign GXM => (ConicalGearDesign)design;

        // The flank points of the first and of the second flank, profile by face position.
        protected abstract QZP[,] UKL { get; }

        protected abstract QZP[,] MKL { get; }

        // The solid of all the teeth.
        protected abstract PGE TKL(TaskProgress P);

        // A copy of this geometry, for a manufactured gear to hold as its own.
        public IPU AFL() => (IPU)HKL();

        // The angular position of tooth P about the gear axis: P angular pitches.
        public double EUCT(int P) => 2.0 * Math.PI * P / GXM.SYO;
    }
}
