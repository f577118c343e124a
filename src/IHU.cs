/*
 * Re-exposes base node members under other names: read-only aliases, read-write aliases for the
 * tooth and line indices, and a forward to AssembleBendingCoupling.
 */
namespace CALLEMEX
{
    /// <summary>
    /// Node of a gear contact stiffness element, under the names its subclasses use.
    /// </summary>
    public abstract class IHU : GearContactStiffnessNode, OTU
    {
        protected double DYU;

        protected bool MYU;

        protected EBM EYU;

        protected IHU(MPN stiffness, in QZP position) : base(stiffness, in position)
        {
        }

        protected HGV CMG => Cache;

        public JCU RIV => Gear;

        public PQU LVQT => StiffnessMesh;

        public double OXV => Radius;

        public int FYET => ToothIndex;

        /// <summary>
        /// GXQT writes the same ToothIndex that FYET reads, so setting one changes the other.
        /// </summary>
        public int GXQT
        {
            get { return ToothIndex; }
            set { ToothIndex = value; }
        }

        public int DXQT
        {
            get { return LineIndex; }
            set { LineIndex = value; }
        }

        public void UXQT(RHU P) => AssembleBendingCoupling(P);
    }
}
