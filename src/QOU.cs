using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A concept gear set: concept gears (MOU) meshed by concept meshes (EOU), rated and loaded as a
    /// concept set. It has no tooth form, so it has no micro geometry, drawings, loaded tooth
    /// contact model or optimiser.
    /// </summary>
    [Description("Concept Gear Set Design")]
    public sealed class QOU : DCU
    {
        public QOU(XmlElement P) : base(P)
        {
        }

        [NamedObjectList("Concept Gears", Interleave = true)]
        public new IReadOnlyList<MOU> NTGT => base.NTGT.Cast<MOU>().ToList();

        [NamedObjectList("Concept Meshes", Interleave = true)]
        public IReadOnlyList<EOU> MWRT => EWRT<EOU>();

        /// <summary>
        /// A concept set has no loaded tooth contact model.
        /// </summary>
        public override WQU YSV()
        {
            throw new InvalidOperationException("A concept gear set has no loaded tooth contact model.");
        }

        public override WQU BSV(XmlElement P)
        {
            throw new InvalidOperationException("A concept gear set has no loaded tooth contact model.");
        }

        /// <summary>
        /// A concept set has no micro geometry in any mode.
        /// </summary>
        public override List<CKG> ZSV(GearSetModes P) => new List<CKG>();

        public override List<CKG> SSV(Type P) => new List<CKG>();

        public override CKG HHL(GearSetModes P)
        {
            throw JMV.EG(P);
        }

        public override void THL(GearSetModes P, CKG TT)
        {
            throw JMV.EG(P);
        }

        protected override void CHL(CKG P, GearSetModes TT)
        {
            throw JMV.EG(TT);
        }

        public override LDU GHL() => new XUU(this);

        public override LDU DHL(XmlElement P) => new XUU(P, this);

        public override CXG UHL(XmlElement P) => new LOG(P, this);

        public override CXG MHL(LDU P) => new LOG(this, P);

        public override UXG EHL(string P)
        {
            UXG rating = new VOG(this, P);
            // The duty cycle takes the design's name, as the other sets' duty cycles do.
            rating.Name = OYY;
            return rating;
        }

        public override JCU AHL(XmlElement P) => new MOU(this, P);

        protected override CCU IHL() => new EOU();

        protected override void IHL(JCU P, JCU TT, int GT, int DT)
        {
            new EOU(P, TT, GT, DT);
        }

        /// <summary>
        /// A concept set writes nothing of its own beyond the gears and meshes.
        /// </summary>
        protected override void PHL(XmlElement P)
        {
        }

        /// <summary>
        /// A concept set cannot be optimised.
        /// </summary>
        public override HRG ZHL(UXG P)
        {
            throw new InvalidOperationException("A concept gear set cannot be optimised.");
        }

        protected override JCU CTL() => NTGT.FirstOrDefault();

        /// <summary>
        /// A concept set has no rating method, so its ratings give no reliabilities, safety
        /// factors or damages.
        /// </summary>
        public override bool JHL => false;

        public override List<LYM> OptionsForDrawing(string drawing) => new List<LYM>();

        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions) => new VYM();

        public override List<string> AvailableDrawings => new List<string>();

        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing) => new List<LYM>();

        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions) => new VYM();

        public override List<string> AvailableContinuousAnimatableDrawings => new List<string>();
    }
}
