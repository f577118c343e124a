namespace CALLEMEX
{
    [System.ComponentModel.DescriptionAttribute("Gear Stiffness")]
    public abstract class PTU : CALLEMEX.MPN
    {
        private PQU meshPair;

        // Constant
        private readonly int variablesPerNode = 5;

        protected PTU(PQU pair)
        {
            this.LVQT = pair;
        }

        /// <summary>
        /// The XML attributes are read before the pair is assigned, so LVQT is still null while
        /// HRV.UG and JQW run.
        /// </summary>
        protected PTU(PQU pair, System.Xml.XmlElement element)
        {
            HRV.UG<PTU>(element, this);
            JQW(element, CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);

            this.LVQT = pair;
        }


        #region Properties
        /// <summary>
        /// Compliance between the degrees of freedom of the element's nodes.
        /// </summary>
        public CALLEMEX.NodalAnalysis.NodalMatrix YSL { get; set; }

        /// <summary>
        /// The number of nodes of the element.
        /// </summary>
        public int WOW => DGMG.Count;

        /// <summary>
        /// Returns false since a Gear Stiffness Element connects 2 meshes
        /// </summary>
        public override bool UYV
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false since a Gear Stiffness Element can have NO sign reversal
        /// </summary>
        public override bool MYV
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Return Variables per node i.e. the number of Nodal DOF for the Stiffness element.
        /// </summary>
        public int VVQT
        {
            get
            {
                return variablesPerNode;
            }
        }

        /// <summary>
        /// Writes the element as a child of P named TT: its saved members, then what YGO adds.
        /// </summary>
        public System.Xml.XmlElement ZHV(System.Xml.XmlElement P, string TT, bool GT)
        {
            System.Xml.XmlElement element = KUL.MT(this, P, TT, null, GT);
            YGO(element, GT);
            return element;
        }

        /// <summary>
        /// Children are never created from XML for this element, so reaching this always throws.
        /// </summary>
        protected override JPN EYV(MPN parent, System.Xml.XmlElement element)
        {
            throw new System.InvalidOperationException("!");
        }


        /// <summary>
        /// Returns the parent gear of the meshes
        /// </summary>
        public JCU RIV
        {
            get
            {
                return LVQT.MFW;
            }
        }

        /// <summary>
        /// Gets the pair or mesh to which this applies to
        /// </summary>
        public PQU LVQT
        {
            get
            {
                return meshPair;
            }

            set
            {
                meshPair = value;
            }
        }

        /// <summary>
        /// Returns true since a Gear Stiffness Element has user defined Coordinate Systems.
        /// </summary>
        public override bool JYV
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
