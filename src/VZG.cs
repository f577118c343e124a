namespace CALLEMEX
{
    /// <summary>
    /// The allowable stress numbers of ISO 6336-5 for a material of an ISO material type.
    /// </summary>
    public sealed class VZG
    {
    }
}
