using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel Differential Gear Mesh Design: a bevel mesh inside a differential (the straight bevel
    /// differential mesh), its gears, meshed gears and set under the first commit's names.
    /// </summary>
    public abstract class BevelDifferentialGearMeshDesign : XOU
    {
        protected BevelDifferentialGearMeshDesign(JCU gearA, JCU gearB, int gearAIndex, int gearBIndex) : base(gearA, gearB, gearAIndex, gearBIndex)
        {
        }

        protected BevelDifferentialGearMeshDesign(DCU gearSet) : base(gearSet)
        {
        }

        public IReadOnlyList<JCU> Gears => NTGT;

        public AGMAGleasonConicalGearSetDesign GearSet => QTGT;

        public JCU GearA => ITGT;

        public JCU GearB => PTGT;

        protected BNU meshedGearA { get => CCM; set => CCM = value; }

        protected BNU meshedGearB { get => FCM; set => FCM = value; }

        protected override void WDL() => CreateMeshedGears();

        protected abstract void CreateMeshedGears();

        /// <summary>
        /// Whether the gears' ratio lies within the design guidelines for a differential.
        /// </summary>
        public abstract bool IsGearRatioWithinGuidelines { get; }

        protected void MarkChanged() => LTGT();
    }
}
