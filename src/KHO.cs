using CALLEMEX.CALLEMEXDevTools.Enums;

namespace CALLEMEX
{
    /// <summary>
    /// A constraint equation of a solver's model: the sum of each coefficient (values) times the
    /// displacement of its node (itemIDs, counted from one) in its degree of freedom (dofs) equals
    /// the constant.
    /// </summary>
    public sealed class KHO
    {
        public KHO(int[] P, DegreeOfFreedomType[] TT, double[] GT, double DT)
        {
            Nodes = P;
            Freedoms = TT;
            Coefficients = GT;
            Constant = DT;
        }

        public int[] Nodes { get; }

        public DegreeOfFreedomType[] Freedoms { get; }

        public double[] Coefficients { get; }

        public double Constant { get; }
    }
}
