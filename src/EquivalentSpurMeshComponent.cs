using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    /// <summary>
    /// The geometry of a gear as its equivalent spur or helical gear in a mesh.
    /// </summary>
    public interface EquivalentSpurMeshComponent
    {
        double UnsignedNumberOfTeeth { get; }

        bool IsLeftHanded { get; }

        InternalExternalType InternalExternalType { get; }

        double NormalPressureAngle { get; }

        double NormalModule { get; }

        double HelixAngle { get; }
    }
}
