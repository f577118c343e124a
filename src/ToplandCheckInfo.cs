using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// What the topland report of a conical mesh can show: whether the toplands of pinion and
    /// wheel could be worked out, and the pinion's root space at its sections where it could.
    /// </summary>
    public sealed class ToplandCheckInfo
    {
        public bool PinionOK { get; set; }

        public bool WheelOK { get; set; }

        public bool PinionRootSpaceOK => PinionRootSpaceDataCollection.Count > 0;

        public List<RootSpaceData> PinionRootSpaceDataCollection { get; } = new List<RootSpaceData>();

        // The pinion's root space at one section, in the normal and the transverse section.
        public sealed class RootSpaceData
        {
            public string ColumnTitle { get; set; }

            public double NormalRS { get; set; }

            public double TransverseRS { get; set; }
        }
    }
}
