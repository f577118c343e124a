namespace CALLEMEX
{
    /// <summary>
    /// A node of a solver's model: its position (ET) and its number, counted from one (JT).
    /// </summary>
    public class SIO
    {
        public SIO(int P, QZP TT)
        {
            JT = P;
            ET = TT;
        }

        /// <summary>The node's number, counted from one.</summary>
        public int JT { get; }

        /// <summary>The node's position.</summary>
        public QZP ET { get; }
    }
}
