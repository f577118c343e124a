using System;

namespace CALLEMEX
{
    public sealed class RWV : Attribute
    {
    }
}
