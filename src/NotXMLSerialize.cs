/*
 * An attribute for properties and fields that inherits all its behaviour from XMLIgnore and adds
 * nothing.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class NotXMLSerialize : XMLIgnore
    {
    }
}
