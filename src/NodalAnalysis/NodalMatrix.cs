using CALLEMEX.MathUtility;

namespace CALLEMEX.NodalAnalysis
{
    /// <summary>
    /// A square matrix over a number of nodes with six degrees of freedom each (three
    /// translations, three rotations), addressed by node pair and degree-of-freedom pair.
    /// </summary>
    public class NodalMatrix : IAN
    {
        public const int DegreesOfFreedomPerNode = 6;

        private readonly double[,] values;

        public NodalMatrix(int numberOfNodes)
        {
            WOW = numberOfNodes;
            values = new double[numberOfNodes * DegreesOfFreedomPerNode, numberOfNodes * DegreesOfFreedomPerNode];
        }

        public int WOW { get; }

        public double this[int nodeI, int nodeJ, int freedomI, int freedomJ]
        {
            get { return values[nodeI * DegreesOfFreedomPerNode + freedomI, nodeJ * DegreesOfFreedomPerNode + freedomJ]; }
            set { values[nodeI * DegreesOfFreedomPerNode + freedomI, nodeJ * DegreesOfFreedomPerNode + freedomJ] = value; }
        }

        public MatrixMxN DenseMatrix => new MatrixMxN((double[,])values.Clone());

        public int ZYUG(ENN P, int TT) => P.HOO * DegreesOfFreedomPerNode + TT;
    }
}
