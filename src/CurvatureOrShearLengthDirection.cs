/*
 * Chooses the section, normal or transverse, for curvature or shear length, or ReplicateLdp.
 */
namespace CALLEMEX
{
    using System.ComponentModel;

    public enum CurvatureOrShearLengthDirection
    {
        [Description("Normal")]
        Normal,
        [Description("Transverse")]
        Transverse,
        [Description("Replicate LDP")]
        ReplicateLdp
    }
}
