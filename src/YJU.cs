/*
 * Table filter that limits one property of an NMU owner to a numeric range, stored in SI units and
 * shown in the property's current unit. Changes to the property or range, and removal through the
 * Remove action, all go through onPropertyChanged, which also calls owner.Cache.AT().
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Table Filter")]
    [ZSL(typeof(YJU<PFG,CEU>))]
    public sealed class YJU<P,TT> : HDV
        where P : YRG 
        where TT : OMU<P,TT>
    {
        private ATL property;
        private readonly NMU<P,TT> owner;
        /// <summary>
        /// The range starts unbounded, from negative to positive infinity, and is kept in SI units.
        /// </summary>
        private DoubleRange range=new DoubleRange(double.NegativeInfinity,double.PositiveInfinity);

        public YJU(ATL property,NMU<P,TT> owner)
        {
            this.property=property;
            this.owner=owner;
        }

        [SFL("Property")]
        public ATL KBV
        {
            get => property;
            set
            {
                property=value;
                onPropertyChanged();
            }
        }

        [SFL("Range")]
        public DoubleRange KQRT
        {
            // When RIY returns null, the stored SI range is returned unconverted.
            get => property.RIY()==null ? range : range.FromSIUnitsToCurrentUnitFor(property.RIY());
            set
            {
                range=value.ToSIUnitsFromCurrentUnitFor(property.RIY());
                onPropertyChanged();
            }
        }

        protected override void onPropertyChanged()
        {
            base.onPropertyChanged();
            owner.Cache.AT();
        }

        [SFL("Unit")]
        public string RKRT
        {
            get
            {
                var unitSource=property.RIY();
                if(unitSource==null) return string.Empty;
                return unitSource.QMQG.SymbolWithBrackets;
            }
        }

        [SFL("Remove Filter")]
        public FOV KKRT => new FOV(RemoveFilter,"Remove");

        public override string Name => "Table Filter";

        private void RemoveFilter()
        {
            // The filter is removed from the owner first, so the change notification and
            // owner.Cache.AT() run after removal.
            owner.EURT(this);
            onPropertyChanged();
        }
    }
}
