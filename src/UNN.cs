using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A vector made of equal blocks, one block a node with one entry a degree of freedom, such
    /// as the loads of the nodes of a stiffness model.
    /// </summary>
    public sealed class UNN
    {
        private readonly double[][] blocks;

        public UNN(int blockCount, int blockSize)
        {
            blocks = new double[blockCount][];
            for (int i = 0; i < blockCount; i++) blocks[i] = new double[blockSize];
            BlockSize = blockSize;
        }

        public int BlockSize { get; }

        public int Count => blocks.Length;

        public double[] this[int block] => blocks[block];

        /// <summary>
        /// The blocks one after the other as a single vector.
        /// </summary>
        public VectorND OMMG()
        {
            var result = new double[blocks.Length * BlockSize];
            for (int i = 0; i < blocks.Length; i++) blocks[i].CopyTo(result, i * BlockSize);
            return new VectorND(result, false);
        }
    }
}
