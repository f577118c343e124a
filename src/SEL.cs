/*
 * Marker attribute carrying no data, allowed on classes only.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SEL : Attribute
    {
    }
}
