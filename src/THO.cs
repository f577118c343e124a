namespace CALLEMEX
{
    /// <summary>
    /// The FE model of a gear: its 3D mesh and the stiffness assembled from it.
    /// </summary>
    public sealed class THO
    {
        private readonly BIN mesh;
        private BOO stiffness;

        public THO(BIN P)
        {
            mesh = P;
        }

        /// <summary>The stiffness of the model over the translations of its nodes, assembled once.</summary>
        public BOO LTYT => stiffness ?? (stiffness = mesh.UT());

        /// <summary>The number of nodes of the model.</summary>
        public int WOW => mesh.AT.Count;
    }
}
