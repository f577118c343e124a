namespace CALLEMEX
{
    /// <summary>
    /// An optimiser input: the property path (NORT) of the value it sets.
    /// </summary>
    public class QGN
    {
        public QGN(ATL P)
        {
            NORT = P;
        }

        public ATL NORT { get; }
    }
}
