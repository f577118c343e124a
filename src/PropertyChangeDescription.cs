/*
 * An immutable pairing of a property change request with a text describing it; both values are
 * stored as given, null included.
 */
namespace CALLEMEX
{
    public sealed class PropertyChangeDescription
    {
        public PropertyChangeDescription(PropertyChangeRequest request, string description)
        {
            Request = request;
            Description = description;
        }

        public PropertyChangeRequest Request { get; }

        public string Description { get; }
    }
}
