namespace CALLEMEX
{
    /// <summary>
    /// A circle.
    /// </summary>
    public class BYM : WYM
    {
        public BYM(UZP P, double TT)
        {
            Centre = P;
            Radius = TT;
        }

        public UZP Centre { get; }

        public double Radius { get; }
    }
}
