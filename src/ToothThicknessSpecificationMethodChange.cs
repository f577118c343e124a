/*
 * Records a bevel set design's tooth thickness specification method and ideal circular thickness
 * factor from before and after a change, and writes one pair or the other back. The design is
 * taken from the undo context's change target when the record is built, so that target must be a
 * BevelGearSetDesign. Undo and Redo both set the method first and the factor second.
 */
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Undoes a change of a bevel set's tooth thickness specification method, with the ideal
    /// circular thickness factor that the change replaces.
    /// </summary>
    public sealed class ToothThicknessSpecificationMethodChange : UndoableChange
    {
        private readonly BevelGearSetDesign design;
        private readonly EnumWithSelectedValue<ToothThicknessSpecificationMethod> oldMethod;
        private readonly EnumWithSelectedValue<ToothThicknessSpecificationMethod> newMethod;
        private readonly Overridable<double> oldFactor;
        private readonly Overridable<double> newFactor;

        /// <summary>
        /// Both old and new values come from the caller; nothing here reads the design's current
        /// state.
        /// </summary>
        public ToothThicknessSpecificationMethodChange(UndoContext context, EnumWithSelectedValue<ToothThicknessSpecificationMethod> oldMethod, EnumWithSelectedValue<ToothThicknessSpecificationMethod> newMethod, Overridable<double> oldFactor, Overridable<double> newFactor)
        {
            // The cast throws if the change target is of any other type.
            design = (BevelGearSetDesign)context.Change.Target;
            this.oldMethod = oldMethod;
            this.newMethod = newMethod;
            this.oldFactor = oldFactor;
            this.newFactor = newFactor;
        }

        public override void Undo()
        {
            design.ToothThicknessSpecificationMethodSelection = oldMethod;
            design.IdealCircularThicknessFactor = oldFactor;
        }

        public override void Redo()
        {
            design.ToothThicknessSpecificationMethodSelection = newMethod;
            design.IdealCircularThicknessFactor = newFactor;
        }
    }
}
