/*
 * Update event arguments that add one boolean, fixed at construction and exposed read-only through
 * Flag.
 */
using CALLEMEX.Utility;

namespace CALLEMEX
{
  public sealed class FlaggedUpdateEventArgs : UpdateEventArgs
  {
    private readonly bool _flag;

    public FlaggedUpdateEventArgs(UpdateRequirements requirements, bool flag)
      : base(requirements)
    {
      _flag = flag;
    }

    public bool Flag
    {
      get { return _flag; }
    }
  }
}
