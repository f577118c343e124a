/*
 * An SFL taking a name, optional PropertyRestrictions and UVL features. It adds two settable
 * flags, Promotable and DoNotInspectDerivedPropertyReturnTypes, both false unless set.
 */
namespace CALLEMEX.Utility.Property
{
    public sealed class ExpandablePropertyAttribute : CALLEMEX.SFL
    {
        public ExpandablePropertyAttribute(string name, params UVL[] features)
            : base(name, features)
        {
        }

        public ExpandablePropertyAttribute(string name, PropertyRestrictions restrictions, params UVL[] features)
            : base(name, restrictions, features)
        {
        }

        public bool Promotable { get; set; }

        public bool DoNotInspectDerivedPropertyReturnTypes { get; set; }
    }
}
