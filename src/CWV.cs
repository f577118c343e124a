/*
 * An attribute without members, allowed on properties, methods and fields.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field)]
    public sealed class CWV : Attribute
    {
    }
}
