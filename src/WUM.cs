using CALLEMEX.Gears;


namespace CALLEMEX
{
    /// <summary>
    /// A class used to calculate the points of tangency between the involute faces
    /// of two meshed gears and the path of contact.
    /// </summary>
    public sealed class WUM
    {
        private readonly BUM m_toothCombinations;
        private readonly LUM m_thirdIteration;
        private readonly QYU m_PairI;
        public WUM(QYU parent, CylindricalFlanks flanks, FTM feasibleRange)
            : this(parent, flanks, feasibleRange.ET, feasibleRange.QT, feasibleRange.RT)
        {
        }
        /// <summary>
        /// Bounds are swapped for LUM: secondRatio is its low bound and firstRatio its high bound.
        /// </summary>
        public WUM(QYU parent, CylindricalFlanks flanks, double firstRatio, double secondRatio, double ratio)
        {
            this.m_toothCombinations = new BUM(parent, firstRatio, secondRatio, ratio);
            this.m_thirdIteration = new LUM(parent, parent.ITGT, flanks, secondRatio, firstRatio);
            this.m_PairI = parent;
        }

        /// <summary>
        /// Calculates the points of tangency between the involute faces of two rigid body teeth that are in mesh.
        /// </summary>
        /// <param name="ratio">The ratio used to position the rigid teeth.</param>
        public BDM Calculate(double ratio)
        {
            BDM contact = new BDM(m_PairI, ratio);

            // The number of teeth to check depends on the ratio, as either the lower or upper
            // limit from BUM.
            int toothIndexCount = m_toothCombinations.CalculateNumberOfToothCombinations(ratio);

            for (int toothIndex = 0; toothIndex < toothIndexCount; toothIndex++)
            {
                // Null results from teeth outside the range are passed through to the contact set
                // as they are.
                contact.DT(m_thirdIteration.CalculateContactPoints(ratio, toothIndex));
            }

            return contact;
        }


    }
}
