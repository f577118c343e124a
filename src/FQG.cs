using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    // The finite element models and the calculation a gear set design is analysed in: the design
    // it is active for, the order of its gears and meshes, and the required safety factors.
    public interface FQG
    {
        DCU CSO { get; }

        // The designs held beside CSO, and the adding of one (a copy taken from a candidate).
        IEnumerable<DCU> DHV { get; }

        void GHV(DCU P);

        // Takes a rating copy (a candidate of a search) into the models and calculation, so that it
        // is analysed with them.
        void UHV(YRG P);

        // The gears by ID, with the ID of the gear each is mounted on, -1 for none.
        List<Tuple<int, int>> FHV { get; }

        List<BEG> XHV { get; }

        // The name the models and calculation are shown under.
        string CHV { get; }

        // The configuration item of a design, gear or mesh.
        JNV KHV(KNV P);

        // The mounting details of a gear.
        NJG MHV(JCU P);

        double EHV { get; }
        double JHV { get; }
        double QHV { get; }
        double RHV { get; }
    }
}
