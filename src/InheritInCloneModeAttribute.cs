using System;

namespace CALLEMEX
{
    // Marks a property that a clone takes from the object it was cloned from.
    [AttributeUsage(AttributeTargets.Property)]
    public class InheritInCloneModeAttribute : Attribute
    {
    }
}
