namespace CALLEMEX
{
    /// <summary>
    /// The tags (ENN.REMG) of the nodes of a gear section's mesh on its flanks, as the central
    /// tooth numbers its flanks (PRU.ED).
    /// </summary>
    public static class NodeType
    {
        /// <summary>Nodes of the left flank.</summary>
        public static int InnerFlankContact => PRU.JD;

        /// <summary>Nodes of the right flank.</summary>
        public static int OuterFlankContact => PRU.QD;
    }
}
