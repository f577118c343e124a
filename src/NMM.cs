using CALLEMEX.Gears;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Contains the information needed to undo and redo a change of centre distance in a gear set.
    /// </summary>
    [Description("Centre Distance Changed Args")]
    public sealed class NMM : VNV
    {
        /// <summary>The Id referring to the gear in the gear set</summary>
        [BJV("GearIdsInGearSet")]
        private readonly List<int> gearIds;

        /// <summary>The collection of gears used in the gear mesh</summary>
        [BJV("GearAIdsForEachMesh")]
        private readonly List<int> gearAIds;

        /// <summary>The collection of gear clones used in the gear mesh</summary>
        [BJV("GearACloneIdsForEachMesh")]
        private readonly List<int> gearACloneIds;

        /// <summary>The collection of gears used in the gear mesh</summary>
        [BJV("GearBIdsForEachMesh")]
        private readonly List<int> gearBIds;

        /// <summary>The collection of gear clones used in the gear mesh</summary>
        [BJV("GearBCloneIdsForEachMesh")]
        private readonly List<int> gearBCloneIds;

        /// <summary>The collection of gear positions prior to the gear change</summary>
        [BJV("OldGearPositionsInGearSet")]
        private readonly List<VMM> oldGearPositions;

        /// <summary>The collection of gear positions after to the gear change</summary>
        [BJV("NewGearPositionsInGearSet")]
        private readonly List<VMM> newGearPositions;

        /// <summary>The collection of gear ids for fixed gear teeth before the gear change</summary>
        [BJV("OldFixedGearIdsForEachMesh")]
        private readonly List<int> oldFixedGearIds;

        /// <summary>The collection of gear ids for fixed gear teeth after the gear change</summary>
        [BJV("NewFixedGearIdsForEachMesh")]
        private readonly List<int> newFixedGearIds;

        /// <summary>The collection of gear clone ids for fixed gears before the gear change</summary>
        [BJV("OldFixedGearCloneIdsForEachMesh")]
        private readonly List<int> oldFixedGearCloneIds;

        /// <summary>The collection of gear clone ids for fixed gears after the gear change</summary>
        [BJV("NewFixedGearCloneIdsForEachMesh")]
        private readonly List<int> newFixedGearCloneIds;

        /// <summary>The old tooth number for the fixed gear</summary>
        [BJV("OldNumberOfTeeth")]
        private readonly List<int> oldNumberOfTeeth;

        /// <summary>The new tooth number for the fixed gear</summary>
        [BJV("NewNumberOfTeeth")]
        private readonly List<int> newNumberOfTeeth;

        /// <summary>Initializes a new instance of the <see cref="NMM"/> class.</summary>
        public NMM()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="NMM"/> class.</summary>
        /// <param name="P">The gear set which this event originates from</param>
        /// <param name="DT">The gear mesh</param>
        /// <param name="UT">The gear positions before the change</param>
        /// <param name="MT">The gear positions after the change</param>
        /// <param name="ET">The fixed gears and clone ids before the change</param>
        /// <param name="JT">The fixed gears and clone ids after the change</param>
        /// <param name="QT">The numbers of teeth before the change</param>
        /// <param name="RT">The numbers of teeth after the change</param>
        public NMM(DDL P, double TT, double GT, QYU DT, List<VMM> UT, List<VMM> MT, List<Tuple<DZU, int>> ET, List<Tuple<DZU, int>> JT, List<int> QT, List<int> RT) : base(P, TT, GT)
        {
            // Only ids are kept, not gear objects, so restoring looks the gears up again through
            // GWRT on whatever gear set is current.
            gearIds = DT.QTGT.NTGT.Select(gear => gear.HYTT).ToList();
            List<QYU> meshes = DT.QTGT.JTGT;
            // gearAIds, gearBIds and both clone lists are index-aligned, one entry per mesh in the
            // same order.
            gearAIds = meshes.Select(mesh => mesh.ITGT.HYTT).ToList();
            gearBIds = meshes.Select(mesh => mesh.PTGT.HYTT).ToList();
            gearACloneIds = meshes.Select(mesh => mesh.FTGT).ToList();
            gearBCloneIds = meshes.Select(mesh => mesh.XTGT).ToList();
            // The position lists are kept by reference, not copied, so later changes to the
            // caller's lists change what undo and redo restore.
            oldGearPositions = UT;
            newGearPositions = MT;
            // The fixed gear ids and clone ids are split from the same pairs, so index i of each
            // list belongs to the same pair.
            oldFixedGearIds = ET.Select(pair => pair.Item1.HYTT).ToList();
            oldFixedGearCloneIds = ET.Select(pair => pair.Item2).ToList();
            newFixedGearIds = JT.Select(pair => pair.Item1.HYTT).ToList();
            newFixedGearCloneIds = JT.Select(pair => pair.Item2).ToList();
            oldNumberOfTeeth = QT;
            newNumberOfTeeth = RT;
        }

        /// <summary>Call back when the model is being restored to a previous commit.</summary>
        /// <param name="P">The Gear set restoring</param>
        public override void LOO(object P)
        {
            // The gear set is restored before the base handling runs.
            RestoreGearSet(P, oldGearPositions, oldFixedGearIds, oldFixedGearCloneIds, oldNumberOfTeeth);
            base.LOO(P);
        }

        /// <summary>Call back when the model is being restored to a later commit.</summary>
        /// <param name="P">The Gear set restoring</param>
        public override void VOO(object P)
        {
            RestoreGearSet(P, newGearPositions, newFixedGearIds, newFixedGearCloneIds, newNumberOfTeeth);
            base.VOO(P);
        }

        /// <summary>Restores the gear mesh</summary>
        /// <param name="P">The Gear set restoring</param>
        /// <param name="TT">The gear positions to restore</param>
        /// <param name="GT">The fixed gear identification IDs</param>
        /// <param name="DT">The fixed gear clone identification IDs</param>
        /// <param name="UT">The number of teeth for each gear</param>
        private void RestoreGearSet(object P, List<VMM> TT, List<int> GT, List<int> DT, List<int> UT)
        {
            // The gear set is reached through the mesh resolved from P.
            QYU mesh = base.HLQG<QYU>(P);
            PWU gearSet = mesh.QTGT;
            for (int i = 0; i < gearIds.Count; i++)
            {
                DZU gear = gearSet.GWRT(gearIds[i]);
                // j starts at -1 and TT[i] is read at j + 1, so each gear's position list must
                // hold EBRT + 1 entries.
                for (int j = -1; j < gear.EBRT; j++)
                {
                    gear.PNFT(j, TT[i][j + 1]);
                }
                // UT must hold one tooth count per entry in gearIds, in the same order.
                gear.SYO = UT[i];
            }
            for (int i = 0; i < gearAIds.Count; i++)
            {
                // When a clone id list is null, -1 is passed for every mesh.
                int gearACloneId = (gearACloneIds == null) ? -1 : gearACloneIds[i];
                int gearBCloneId = (gearBCloneIds == null) ? -1 : gearBCloneIds[i];
                QYU gearMesh = gearSet.FGGT(gearAIds[i], gearBIds[i], gearACloneId, gearBCloneId);
                // Every mesh receives the same fixed gear set, built by combining GT with DT
                // through LG and resolving each id with GWRT.
                gearMesh.XCFT = GT.LG(DT).Select(ids => new Tuple<DZU, int>(gearSet.GWRT(ids.Item1), ids.Item2));
            }
        }
    }
}
