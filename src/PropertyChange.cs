/*
 * A PropertyChangeRequest built from a target object and a property, adding nothing.
 */
using System.Reflection;

namespace CALLEMEX
{
    public class PropertyChange : PropertyChangeRequest
    {
        public PropertyChange(object target, PropertyInfo property)
            : base(target, property)
        {
        }
    }
}
