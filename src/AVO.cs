using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The stresses at the nodes of a finite element model in one load state: six components a node.
    public sealed class AVO
    {
        private readonly double[][] values;
        private readonly DataType dataType;

        private AVO(int count, DataType type)
        {
            values = new double[count][];
            dataType = type;
        }

        public static AVO OJT(int P, DataType TT) => new AVO(P, TT);

        // The order of the nodes in the solver's matrix: PM[i] is the place of node i there.
        public int[] PM { get; set; }

        public int GQT => values.Length;

        // Sets the stresses of the node numbered P, counted from one.
        public void KQT(int P, double[] TT) => values[P - 1] = (double[])TT.Clone();

        // The stresses of the node at P, counted from zero; zero where none were set.
        public Vector6D SJT(int P) => values[P] == null ? new Vector6D() : new Vector6D(values[P]);

        // Adds the stresses of P, node by node.
        public void HRT(AVO P)
        {
            for (int i = 0; i < values.Length && i < P.values.Length; i++)
            {
                if (P.values[i] == null)
                    continue;
                if (values[i] == null)
                    values[i] = new double[P.values[i].Length];
                for (int j = 0; j < values[i].Length; j++)
                    values[i][j] += P.values[i][j];
            }
        }

        public AVO YJT()
        {
            var copy = new AVO(values.Length, dataType) { PM = PM };
            for (int i = 0; i < values.Length; i++)
                copy.values[i] = (double[])values[i]?.Clone();
            return copy;
        }

        // A copy with the nodes put in the solver's order.
        public AVO WUT()
        {
            if (PM == null)
                return YJT();
            var copy = new AVO(values.Length, dataType);
            for (int i = 0; i < values.Length && i < PM.Length; i++)
                copy.values[PM[i]] = (double[])values[i]?.Clone();
            return copy;
        }
    }
}
