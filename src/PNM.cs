namespace CALLEMEX
{
    /// <summary>
    /// The box a model is scaled into: its origin and its extent along each axis.
    /// </summary>
    public sealed class PNM
    {
        public PNM(QZP origin, EZP size) : this(ref origin, ref size) { }

        public PNM(ref QZP origin, ref EZP size)
        {
            Origin = origin;
            Size = size;
        }

        public QZP Origin { get; }

        public EZP Size { get; }
    }
}
