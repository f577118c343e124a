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


        /// <summary>
        /// Adds P nodes to the element, each made by EYV, numbered by their place in the element
        /// (RDMG) and in the global node order from GT on (JDMG); each node has TT degrees of
        /// freedom that the element couples.
        /// </summary>
        protected void CQW(int P, int TT, int GT)
        {
            coupledFreedoms = TT;
            for (int i = 0; i < P; i++)
            {
                JPN node = EYV(this);
                node.RDMG = DGMG.Count;
                node.JDMG = GT + i;
                DGMG.Add(node);
            }
        }

        private int coupledFreedoms = CALLEMEX.NodalAnalysis.NodalMatrix.DegreesOfFreedomPerNode;

        /// <summary>
        /// Number of degrees of freedom of each node that the element couples (three translations
        /// for a bending element, the normal for a contact element).
        /// </summary>
        public int PQW => coupledFreedoms;

        /// <summary>
        /// Sets up the compliance over the element's nodes: a rigid (zero) one when P is set, as a
        /// contact element starts before its contact compliances are added; none otherwise, until
        /// a reduction gives it.
        /// </summary>
        protected void CTV(bool P)
        {
            YSL = P ? new CALLEMEX.NodalAnalysis.NodalMatrix(DGMG.Count) : null;
        }

        /// <summary>
        /// Takes the compliance, worked out in the length unit P of the model, into SI: a
        /// translation over a force scales with the length, a rotation over a moment with its
        /// inverse, the cross terms not at all.
        /// </summary>
        protected void CGMG(KFV P)
        {
            if (YSL == null || P == null || P.Scale == 1.0)
                return;
            int freedoms = CALLEMEX.NodalAnalysis.NodalMatrix.DegreesOfFreedomPerNode;
            for (int i = 0; i < YSL.WOW; i++)
                for (int j = 0; j < YSL.WOW; j++)
                    for (int fi = 0; fi < freedoms; fi++)
                        for (int fj = 0; fj < freedoms; fj++)
                        {
                            if (fi < 3 && fj < 3)
                                YSL[i, j, fi, fj] *= P.Scale;
                            else if (fi >= 3 && fj >= 3)
                                YSL[i, j, fi, fj] /= P.Scale;
                        }
        }

        /// <summary>
        /// Takes the node positions from the length unit P of the gear's mesh into the length
        /// unit TT of the model.
        /// </summary>
        protected void FGMG(KFV P, KFV TT)
        {
            if (P == null || TT == null || P.Scale == TT.Scale)
                return;
            double factor = P.Scale / TT.Scale;
            foreach (JPN node in DGMG)
            {
                QZP position = node.LJIT;
                node.LJIT = new QZP(position.QOA * factor, position.ROA * factor, position.IOA * factor);
            }
        }

        /// <summary>
        /// Reads back what YGO writes: the nodes (each made by EYV and read in its own order) and
        /// the compliance between them.
        /// </summary>
        protected void JQW(System.Xml.XmlElement P, CALLEMEX.MastaAPIUtility.TaskProgress TT)
        {
            System.Xml.XmlElement nodes = P?["Nodes"];
            if (nodes != null && !string.IsNullOrEmpty(nodes.InnerText))
            {
                LBO version = new LBO(new System.Version(nodes.GetAttribute("Version").Length == 0 ? "0.0" : nodes.GetAttribute("Version")));
                coupledFreedoms = int.Parse(nodes.GetAttribute("Freedoms"), System.Globalization.CultureInfo.InvariantCulture);
                using (var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(System.Convert.FromBase64String(nodes.InnerText))))
                {
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count && !TT.IsAborting; i++)
                    {
                        JPN node = EYV(this);
                        node.MVV(reader, version);
                        DGMG.Add(node);
                    }
                }
            }
            System.Xml.XmlElement compliance = P?["Compliance"];
            if (compliance != null && !string.IsNullOrEmpty(compliance.InnerText))
            {
                using (var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(System.Convert.FromBase64String(compliance.InnerText))))
                {
                    int count = reader.ReadInt32();
                    int freedoms = CALLEMEX.NodalAnalysis.NodalMatrix.DegreesOfFreedomPerNode;
                    var matrix = new CALLEMEX.NodalAnalysis.NodalMatrix(count);
                    for (int i = 0; i < count; i++)
                        for (int j = 0; j < count; j++)
                            for (int fi = 0; fi < freedoms; fi++)
                                for (int fj = 0; fj < freedoms; fj++)
                                    matrix[i, j, fi, fj] = reader.ReadDouble();
                    YSL = matrix;
                }
            }
        }

        /// <summary>
        /// Writes the nodes and the compliance between them, as JQW reads them back.
        /// </summary>
        protected override void YGO(System.Xml.XmlElement P, bool TT)
        {
            base.YGO(P, TT);
            System.Xml.XmlElement nodes = HRV.WT(P, "Nodes");
            nodes.SetAttribute("Version", typeof(PTU).Assembly.GetName().Version.ToString());
            nodes.SetAttribute("Freedoms", coupledFreedoms.ToString(System.Globalization.CultureInfo.InvariantCulture));
            using (var stream = new System.IO.MemoryStream())
            {
                stream.Write(System.BitConverter.GetBytes(DGMG.Count), 0, 4);
                foreach (JPN node in DGMG)
                {
                    byte[] bytes = node.SVV();
                    stream.Write(bytes, 0, bytes.Length);
                }
                nodes.InnerText = System.Convert.ToBase64String(stream.ToArray());
            }
            if (YSL != null)
            {
                System.Xml.XmlElement compliance = HRV.WT(P, "Compliance");
                int freedoms = CALLEMEX.NodalAnalysis.NodalMatrix.DegreesOfFreedomPerNode;
                using (var stream = new System.IO.MemoryStream())
                using (var writer = new System.IO.BinaryWriter(stream))
                {
                    writer.Write(YSL.WOW);
                    for (int i = 0; i < YSL.WOW; i++)
                        for (int j = 0; j < YSL.WOW; j++)
                            for (int fi = 0; fi < freedoms; fi++)
                                for (int fj = 0; fj < freedoms; fj++)
                                    writer.Write(YSL[i, j, fi, fj]);
                    writer.Flush();
                    compliance.InnerText = System.Convert.ToBase64String(stream.ToArray());
                }
            }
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
