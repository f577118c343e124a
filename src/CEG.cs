/*
 * Declares a marker attribute with no members, for parameters, structs, return values and fields.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Struct | AttributeTargets.ReturnValue | AttributeTargets.Field)]
    public sealed class CEG : Attribute
    {
    }
}
