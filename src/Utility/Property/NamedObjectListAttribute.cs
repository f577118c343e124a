/*
 * An SFL built either from a name with optional restrictions and UVL features, or from a name with
 * handlers. Interleave and DoNotInspectDerivedPropertyReturnTypes are false unless set.
 */
namespace CALLEMEX.Utility.Property
{
    public sealed class NamedObjectListAttribute : CALLEMEX.SFL
    {
        public NamedObjectListAttribute(string name, params UVL[] features)
            : base(name, features)
        {
        }

        public NamedObjectListAttribute(string name, PropertyRestrictions restrictions, params UVL[] features)
            : base(name, restrictions, features)
        {
        }

        public NamedObjectListAttribute(string name, NamedObjectHandlerAttribute[] handlers)
            : base(name)
        {
            Handlers = handlers;
        }

        /// <summary>
        /// Starts empty, so the constructors without handlers leave a non-null array.
        /// </summary>
        public NamedObjectHandlerAttribute[] Handlers { get; } = new NamedObjectHandlerAttribute[0];

        public bool Interleave { get; set; }

        public bool DoNotInspectDerivedPropertyReturnTypes { get; set; }
    }
}
