namespace CALLEMEX
{
    /// <summary>
    /// Node of a conical gear contact stiffness element, under the names the conical mesh rotation uses.
    /// </summary>
    public sealed partial class ConicalGearContactStiffnessNode
    {
        /// <summary>The index of the contact line (tooth pair) the node lies on.</summary>
        public int GXQT
        {
            get { return ToothIndex; }
            set { ToothIndex = value; }
        }

        /// <summary>The index of the node along its contact line.</summary>
        public int DXQT
        {
            get { return LineIndex; }
            set { LineIndex = value; }
        }

        /// <summary>The contact line segment of the node.</summary>
        public XGU ULQT
        {
            get { return ContactLine; }
            set { ContactLine = value; }
        }
    }
}
