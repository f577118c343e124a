/*
 * Declares the assembly-level info attribute, applied here with a string that its constructor
 * ignores, and two marker attributes that carry no data.
 */
using System;

#pragma warning disable 1699

[assembly: CALLEMEX.AssemblyInfo("EXPORTANDIMPORT")]

#pragma warning restore 1699

namespace CALLEMEX
{
  [Marker]
  internal sealed class MarkerAttribute : Attribute
  {
    public MarkerAttribute()
    {
    }
  }

  internal class AssemblyInfoAttribute : Attribute
  {
    public AssemblyInfoAttribute(string str)
    {
    }
  }

  [Marker]
  internal sealed class ImmutableAttribute : Attribute
  {
    public ImmutableAttribute()
    {
    }
  }
}
