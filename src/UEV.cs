/*
 * A marker attribute for properties and fields that carries no data.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class UEV : Attribute
    {
    }
}
