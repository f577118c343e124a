namespace CALLEMEX
{
    /// <summary>
    /// An optimiser input: the property path (NORT) of the value it sets.
    /// </summary>
    public class QGN : TUN
    {
        public QGN(ATL P)
        {
            NORT = P;
        }

        public ATL NORT { get; }
    }
}
