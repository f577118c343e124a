using System.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// A request to set a property of an object.
    /// </summary>
    public class PropertyChangeRequest
    {
        public PropertyChangeRequest(object target, PropertyInfo property)
        {
            Target = target;
            Property = property;
        }

        public object Target { get; }

        public PropertyInfo Property { get; }
    }
}
