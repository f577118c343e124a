using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Describes the arguments used in the DesignType of bevel gears
    /// </summary>
    [Description( "Bevel Gear Set Tooth Thickness Args" )]
    public sealed class BevelGearSetToothThicknessArgs : BevelGearSetOptionArgs
    {
        /// <summary>
        /// Serialized under this fixed name, so renaming the field leaves stored data readable;
        /// renaming the attribute value breaks it.
        /// </summary>
        [SerializationName( "OldIdealCircularThicknessFactor" )]
        private readonly Overridable<double> oldIdealCircularThicknessFactor;

        [SerializationName( "NewIdealCircularThicknessFactor" )]
        private readonly Overridable<double> newIdealCircularThicknessFactor;

        /// <summary>
        /// Instantiates a BevelGearSetToothThicknessArgs object
        /// </summary>
        public BevelGearSetToothThicknessArgs()
        {
        }

        /// <summary>
        /// Instantiates a BevelGearSetToothThicknessArgs object
        /// </summary>
        /// <param name="designType">The design type</param>
        /// <param name="ToothThicknessSpecMethod">The pinion specification method</param>
        /// <param name="GearToothThicknessSpecMethod">The gear specification method</param>
        /// <param name="oldIdealCircularThicknessFactor">The initial factor applied to ideal tooth thickness</param>
        /// <param name="newIdealCircularThicknessFactor">The subsequent factor applied to ideal tooth thickness. 
        /// This will change from the initial during a redesign.</param>
        public BevelGearSetToothThicknessArgs( DesignType designType,
                                               EnumWithSelectedValue<ToothThicknessSpecificationMethod> ToothThicknessSpecMethod, 
                                               EnumWithSelectedValue<ToothThicknessSpecificationMethod> GearToothThicknessSpecMethod,
                                               Overridable<double> oldIdealCircularThicknessFactor,
                                               Overridable<double> newIdealCircularThicknessFactor )
            : base( designType, ToothThicknessSpecMethod, GearToothThicknessSpecMethod )
        {
            // Both factors are kept as given; the old one serves plain copies, the new one serves
            // redesigns.
            this.oldIdealCircularThicknessFactor = oldIdealCircularThicknessFactor;
            this.newIdealCircularThicknessFactor = newIdealCircularThicknessFactor;
        }

        /// <summary>
        /// Method for generating a clone as an object
        /// </summary>
        /// <param name="obj">The object to clone to</param>
        public override void CopyTo( object obj )
        {
            // The base copies the design type and both specification methods first; only the
            // thickness factor is set here.
            base.CopyTo( obj );
            // Throws or fails through Cast if the target is not a BevelGearSetDesign, so only gear
            // set designs are valid targets.
            BevelGearSetDesign bgsd = this.Cast<BevelGearSetDesign>( obj );
            // A plain copy restores the initial factor, so the target matches the design before
            // any redesign.
            bgsd.IdealCircularThicknessFactor = this.oldIdealCircularThicknessFactor;
        }

        /// <summary>
        /// Method for generating a redesign clone as an object
        /// </summary>
        /// <param name="obj">The object to clone to</param>
        public override void CopyToRedesign( object obj )
        {
            base.CopyToRedesign( obj );
            BevelGearSetDesign bgsd = this.Cast<BevelGearSetDesign>( obj );
            // A redesign takes the subsequent factor instead, which is the only difference from
            // CopyTo.
            bgsd.IdealCircularThicknessFactor = this.newIdealCircularThicknessFactor;
        }
    }
}
