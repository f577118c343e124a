/*
 * A memberless attribute that marks properties.
 */
using System;

namespace CALLEMEX.Utility.Property
{
    /// <summary>
    /// Placing it on anything but a property fails to compile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ListWithSelectedItemAttribute : Attribute
    {
    }
}
