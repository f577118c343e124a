using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.NodalAnalysis;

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

        public abstract int NZV(int index);

        public abstract PNM OZV { get; }
    }
}
