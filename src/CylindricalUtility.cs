namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical rating helpers that the single flank rating calls.
    /// </summary>
    public static class CylindricalUtility
    {
        /// <summary>
        /// Where the contact stresses come from: the contact pattern's source where the mesh has a
        /// significant one, else the given limit, else the mesh's face load source.
        /// </summary>
        public static string PrimarySourceToString(string limit, BLG mesh) =>
            mesh.HasPrimarySignificantContactPattern ? mesh.PrimaryStressSource : limit ?? mesh.TRV.ToString();
    }
}
