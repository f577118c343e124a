using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The micro pitting results of a mesh (MicroPittingResults) under the names the rating uses:
    /// a row (CVG) for each point of the mesh.
    /// </summary>
    public sealed class GLG : MicroPittingResults
    {
        public void MT(CVG P) => AddRow(P);

        // Puts the rows in order along the profile (by pinion roll angle).
        public void ET() => SortRows();

        public List<CVG> TT => Rows;
    }
}
