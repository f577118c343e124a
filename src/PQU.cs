using System;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// The FE model of one gear of a gear set FE model (QTGT), from which its bending and
    /// contact stiffness elements are built.
    /// </summary>
    public abstract class PQU : BRG
    {
        protected PQU(JCU gear, WQU gearSetModel) : base(gear, gearSetModel) { }

        protected PQU(XmlElement element, JCU gear, WQU gearSetModel) : base(gear, gearSetModel) { }

        public new WQU QTGT => (WQU)base.QTGT;

        /// <summary>Where the tooth is grounded when the local displacements are taken out of the
        /// bending compliance (compliance minus the compliance with that place grounded).</summary>
        public enum GroundingLocationForComplianceMinusComplianceWithGrounded
        {
            CentreLine,
            OppositeFlank,
            HalfwayFromCentreLineToActiveFlank,
            HalfwayFromCentreLineToOppositeFlank,
        }

        public static readonly TranslatableString1Parameter HUM = "The specified inner radius must not be greater than {0}.";

        /// <summary>The gear design the model is of.</summary>
        public JCU Gear => MFW;

        /// <summary>The prefix of the names of this gear's node groups.</summary>
        public string GXRT => MFW.Name;

        /// <summary>The name of the node group of the given flank.</summary>
        public virtual string AZV(GearFlanks P) => GXRT + P.ToString();

        /// <summary>Whether the model has a web; only gears that have one say so.</summary>
        public virtual bool BZV => false;

        /// <summary>Whether the rim is left out of the model; only gears that can leave it out say so.</summary>
        public virtual bool HSV => false;

        /// <summary>Number of radial elements in the web; none without a web.</summary>
        public virtual int SZV() => 0;

        /// <summary>Number of radial elements in the transition from the rim to the web; none without a web.</summary>
        public virtual int ZZV() => 0;

        /// <summary>Weight of a stiffness node; all nodes count fully unless a gear tapers them.</summary>
        protected virtual double LZV(FHU P) => 1;

        /// <summary>
        /// Checks a specified inner radius of the model before it is used (negative for an internal
        /// gear); the base refuses one that is not a finite length.
        /// </summary>
        protected virtual void EZV(double P)
        {
            if (double.IsNaN(P) || double.IsInfinity(P))
                throw new ArgumentException("The inner radius must be a finite length.");
        }

        /// <summary>Tells the gear set FE model that this gear's model has to be built again.</summary>
        public void LTV() => QTGT.LTV();

        /// <summary>Element order, as the gear set FE model sets it.</summary>
        public ElementOrder QSV => QTGT.QSV;

        [BJV("RootElementLayers")]
        private int rootLayers;

        [BJV("ConvexFlankElementRows")]
        private int convexFlankRows;

        [BJV("TipElementLayers")]
        private int tipLayers;

        /// <summary>Number of element layers in the root.</summary>
        public virtual int UZV { get => rootLayers; set => rootLayers = value; }

        /// <summary>Number of element rows in the convex flank.</summary>
        public virtual int DZV { get => convexFlankRows; set => convexFlankRows = value; }

        /// <summary>Number of element layers in the tip.</summary>
        public virtual int MZV { get => tipLayers; set => tipLayers = value; }

        public CALLEMEXDevTools.VfxTools.VfxEnums.AnalyticSingularityMethod XXRT { get; set; }

        /// <summary>
        /// Whether the flanks come from manufacturing data, which IZV then checks too.
        /// </summary>
        public virtual bool YZV => false;

        /// <summary>
        /// Checks that the model can be built: the gear design must be free of errors.
        /// </summary>
        public virtual void IZV()
        {
            if (MFW.Status.EHGT)
                throw new GearAnalysisException(MFW.Name + " has errors, so its FE model cannot be built.");
        }

        public abstract RHU GZV(XmlElement element);

        public abstract RHU GZV(KFV coordinates, KFV gearCoordinates, TaskProgress progress);

        public abstract void VZV(GearFlanks flank, TaskProgress progress);

        public abstract EZP JZV(double facePosition, double radius, GearFlanks flank);

        public abstract double QZV();

        protected abstract QQU[] RZV();

        /// <summary>The teeth of the model, in the order RZV makes them (tooth ids centred on zero).</summary>
        public QQU[] VFRT => Cache.LT("Teeth", RZV);

        /// <summary>The teeth of the model as a list.</summary>
        public System.Collections.Generic.IReadOnlyList<QQU> HXRT => VFRT;

        /// <summary>The first (left-most) tooth of the model, whose outer flank bounds it.</summary>
        public QQU LFRT => VFRT[0];

        /// <summary>The last (right-most) tooth of the model, whose outer flank bounds it.</summary>
        public QQU WFRT => VFRT[VFRT.Length - 1];

        /// <summary>The central tooth of the model, the one of id 0.</summary>
        public QQU BFRT => Array.Find(VFRT, tooth => tooth.RT == 0);

        /// <summary>The nodes of the bore, where the model is grounded.</summary>
        protected abstract NNN XZV();

        /// <summary>The 2D mesh of the central tooth.</summary>
        protected abstract HPN KZV(TaskProgress P, bool TT);

        /// <summary>The nodes of the bore, where the model is grounded (XZV, worked out once).</summary>
        public NNN IXRT => Cache.LT("BoreNodes", XZV);

        /// <summary>
        /// The nodes grounded when the local displacements are taken out of the bending compliance
        /// with the centre line grounded; a model without a centre line is grounded at its bore
        /// alone, as in the default reduction.
        /// </summary>
        public virtual NNN PZV => IXRT;

        public abstract int NZV(int index);

        public abstract PNM OZV { get; }
    }
}
