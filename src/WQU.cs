using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.FEModel;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    /// <summary>
    /// FE model of a gear set: one FE mesh model (RQU) per mesh of the design, with the element
    /// order, the number of coupled teeth either side and the usage the model is built for.
    /// </summary>
    [Description("Gear Set FE Model")]
    public abstract class WQU : CKG, LTW
    {
        /// <summary>
        /// Number of coupled teeth either side; -1 until it is set or first read.
        /// </summary>
        [BJV("NumberOfCoupledTeethEitherSide")]
        protected int OUM = -1;

        [BJV("ElementOrder")]
        private ElementOrder elementOrder;

        private FEModelUsage usage;

        protected WQU(XmlElement element, DCU design) : base(element, design) { }

        protected WQU(DCU design) : base(design, false) { }

        protected WQU(DCU design, bool flag) : base(design, flag) { }

        protected WQU(DCU design, ElementOrder elementOrder) : this(design)
        {
            this.elementOrder = elementOrder;
        }

        /// <summary>
        /// Whether this is the model the design currently uses.
        /// </summary>
        public bool DIRT { get; set; }

        public virtual int JSV
        {
            get
            {
                if (OUM == -1) OUM = 0;
                return OUM;
            }
            set { OUM = value; }
        }

        /// <summary>
        /// Sets the number of coupled teeth as given, without the -1 to 0 step of JSV.
        /// </summary>
        public void HIRT(int value) => OUM = value;

        /// <summary>
        /// Element order; only an advanced LTCA model uses the stored order, every other usage is
        /// linear.
        /// </summary>
        public virtual ElementOrder QSV
        {
            get => NSV == FEModelUsage.AdvancedLtca ? elementOrder : ElementOrder.Linear;
            set => elementOrder = value;
        }

        public virtual FEModelUsage NSV => usage;

        public virtual void PSV(FEModelUsage usage) => this.usage = usage;

        /// <summary>
        /// The message that says why a saved model cannot be used, or an empty string.
        /// </summary>
        public virtual string MSV(XmlElement element) => "";

        public virtual bool USV
        {
            get { return false; }
            set { }
        }

        public abstract IEnumerable<UVL> TSV { get; }

        public abstract IEnumerable<UVL> GSV { get; }

        public abstract List<CKG> KSV { get; }

        /// <summary>
        /// The FE model database of the design this model belongs in: the TIFF one for a TIFF
        /// model, else the LTCA one; null while the design has none.
        /// </summary>
        private GearSetFEModelDatabase Database => NSV == FEModelUsage.AdvancedLtca
            ? MFW.getFeModelDataBaseCreateOnDemand(false)
            : MFW.getTiffFeModelDataBaseCreateOnDemand(false);

        /// <summary>The models its name must differ from: those of its database.</summary>
        public override IEnumerable<CKG> ITV => (IEnumerable<WQU>)Database ?? Enumerable.Empty<WQU>();

        protected override RKG PTV(LDU P, CALLEMEX.Gears.GearSetModes TT) =>
            throw new InvalidOperationException("An FE model has no load case analysis of its own.");

        protected override KKG NTV(string P) =>
            throw new InvalidOperationException("An FE model has no duty cycles of its own.");

        /// <summary>A copy of the model for the same design, made through its saved form.</summary>
        public override CKG OTV()
        {
            var document = new XmlDocument();
            ZHV(document);
            WQU copy = MFW.BSV(document.DocumentElement);
            copy.PSV(NSV);
            return copy;
        }

        /// <summary>A copy of the model under a name of its own, added to the model's database.</summary>
        public override CKG VTV()
        {
            var copy = (WQU)OTV();
            copy.Name = LJV.CU(copy.Name, ITV, ' ', StringComparison.CurrentCulture);
            (NSV == FEModelUsage.AdvancedLtca
                ? MFW.getFeModelDataBaseCreateOnDemand(true)
                : MFW.getTiffFeModelDataBaseCreateOnDemand(true)).FGO(copy);
            return copy;
        }

        /// <summary>
        /// The FE models of the meshes.
        /// </summary>
        public List<RQU> JTGT => Meshes.Cast<RQU>().ToList();

        public List<ORG> MeshFEModels => Meshes;

        // The options the decks of the model are written with.
        public HIN GIRT { get; } = new HIN();

        /// <summary>
        /// Discards what the mesh models have calculated, after a change that makes it stale.
        /// </summary>
        public virtual void LTV()
        {
            foreach (RQU mesh in JTGT) mesh.IOO();
        }
    }
}
