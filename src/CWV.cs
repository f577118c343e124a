using System;

namespace CALLEMEX
{
    public sealed class CWV : Attribute
    {
    }
}
