/*
 * Holds the options a bevel gear set design is made with and copies them onto a design. The fields
 * are read-only and set once by a constructor. Derived classes override CopyTo and CopyToRedesign
 * to copy more, using Cast to check the target type.
 */
using System;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// The options a bevel gear set design type is made with, copied onto a design.
    /// </summary>
    public abstract class BevelGearSetOptionArgs
    {
        [SerializationName("DesignType")]
        private readonly DesignType designType;

        [SerializationName("ToothThicknessSpecMethod")]
        private readonly EnumWithSelectedValue<ToothThicknessSpecificationMethod> toothThicknessSpecMethod;

        [SerializationName("GearToothThicknessSpecMethod")]
        private readonly EnumWithSelectedValue<ToothThicknessSpecificationMethod> gearToothThicknessSpecMethod;

        /// <summary>
        /// Leaves the tooth thickness options null, so the base CopyTo then changes nothing.
        /// </summary>
        protected BevelGearSetOptionArgs()
        {
        }

        protected BevelGearSetOptionArgs(DesignType designType,
                                         EnumWithSelectedValue<ToothThicknessSpecificationMethod> toothThicknessSpecMethod,
                                         EnumWithSelectedValue<ToothThicknessSpecificationMethod> gearToothThicknessSpecMethod)
        {
            this.designType = designType;
            this.toothThicknessSpecMethod = toothThicknessSpecMethod;
            this.gearToothThicknessSpecMethod = gearToothThicknessSpecMethod;
        }

        public DesignType DesignType => designType;

        public EnumWithSelectedValue<ToothThicknessSpecificationMethod> ToothThicknessSpecMethod => toothThicknessSpecMethod;

        public EnumWithSelectedValue<ToothThicknessSpecificationMethod> GearToothThicknessSpecMethod => gearToothThicknessSpecMethod;

        /// <summary>
        /// Puts the tooth thickness specification method onto the design.
        /// </summary>
        public virtual void CopyTo(object obj)
        {
            BevelGearSetDesign design = Cast<BevelGearSetDesign>(obj);
            // A null option leaves the design's current selection in place.
            if (toothThicknessSpecMethod != null)
            {
                // Only toothThicknessSpecMethod is copied here; the other two options are only
                // exposed through properties.
                design.ToothThicknessSpecificationMethodSelection = toothThicknessSpecMethod;
            }
        }

        /// <summary>
        /// As <see cref="CopyTo"/>; a redesign differs only in what derived arguments copy.
        /// </summary>
        public virtual void CopyToRedesign(object obj) => CopyTo(obj);

        /// <summary>
        /// A target of the wrong type, or null, throws an ArgumentException naming the expected
        /// type instead of failing later with a null reference.
        /// </summary>
        protected T Cast<T>(object obj) where T : class =>
            obj as T ?? throw new ArgumentException("The arguments can only be copied to a " + typeof(T).Name + ".", nameof(obj));
    }
}
