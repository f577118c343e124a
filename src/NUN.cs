namespace CALLEMEX
{
    /// <summary>
    /// A message logged by an optimiser run, with its level.
    /// </summary>
    public sealed class NUN
    {
        public NUN(BRE message, ROP level)
        {
            Message = message;
            Level = level;
        }

        public BRE Message { get; }

        public ROP Level { get; }
    }
}
