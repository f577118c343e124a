/*
 * A marker attribute for properties that carries no data.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TJL : Attribute
    {
    }
}
