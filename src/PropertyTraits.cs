/*
 * Flag values for properties, with NeverShow on the lowest bit.
 */
using System;

namespace CALLEMEX
{
    [Flags]
    public enum PropertyTraits
    {
        None = 0,
        NeverShow = 1
    }
}
