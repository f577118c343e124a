using CALLEMEX.GleasonCALLEMEXLink;

namespace CALLEMEX
{
    /// <summary>
    /// Undoes a change of an AGMA Gleason set's manufacturing method: the method before it, and the
    /// wheel cutter radius and blade groups that a change to face hobbing overwrites.
    /// </summary>
    public sealed class ManufacturingMethodUndoCommand : UndoableChange
    {
        private readonly AGMAGleasonConicalGearSetDesign design;
        private readonly CutterMethod oldMethod;
        private readonly CutterMethod newMethod;
        private readonly double oldCutterRadius;
        private readonly int oldNumberOfBladeGroups;

        public ManufacturingMethodUndoCommand(PropertyChangeDescription change, CutterMethod oldMethod, double oldCutterRadius, int oldNumberOfBladeGroups)
        {
            design = (AGMAGleasonConicalGearSetDesign)change.Request.Target;
            this.oldMethod = oldMethod;
            newMethod = design.ManufacturingMethod;
            this.oldCutterRadius = oldCutterRadius;
            this.oldNumberOfBladeGroups = oldNumberOfBladeGroups;
        }

        public override void Undo()
        {
            design.ManufacturingMethod = oldMethod;
            design.Wheel.Cutter.Radius = oldCutterRadius;
            if (design.Wheel.Cutter is FaceHobbingCutterDesign cutter)
            {
                cutter.NumberOfBladeGroups = oldNumberOfBladeGroups;
            }
        }

        public override void Redo() => design.ManufacturingMethod = newMethod;
    }
}
