/*
 * Plunge-shaver outputs for a real shaver. The shaver is held for the object's lifetime and serves
 * as both Shaver and the base's macro geometry. Each Changed event from the shaver calls DPV and
 * then onPropertyChanged. The shaved gear comes from solving ALD.ShavedGear over crossedAxisModel
 * and the result of TPV.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    [Description("Real Plunge Shaver Outputs")]
    public sealed class LLD : IVD
    {
        private readonly GBD shaver;

        public LLD(PlungeShaverViewModel viewModel, GBD shaver) : base(viewModel)
        {
            this.shaver = shaver;
            // The handler is attached once and never detached, so this object stays reachable for
            // as long as the shaver is.
            shaver.Changed += (sender, e) =>
            {
                DPV();
                onPropertyChanged();
            };
        }

        public override ShaverDefinitionType ShaverType => ShaverDefinitionType.Real;

        [Utility.Property.ExpandableProperty("Shaver")]
        public GBD Shaver => shaver;

        protected override GBD shaverMacroGeometry => shaver;

        /// <summary>
        /// A CYD shaver supplies its own VXJT, while any other shaver is wrapped in a new UGM.
        /// </summary>
        protected override XDM TPV(TaskProgress progress) => shaver is CYD plungeShaver ? plungeShaver.VXJT : new UGM(shaver);

        protected internal override ALD UPV(TaskProgress progress) =>
            new ALD(crossedAxisModel, new UGM(PlungeShaverInputs.IKL.YBET, PlungeShaverInputs.IKL.BBET));

        protected internal override PTM MPV() => new PTM(PlungeShaverInputs.KEJT, shaver);

        // The gear as the real shaver leaves it; the back-again results read it from CRU.
        protected override List<FYP> GPV(TaskProgress progress)
        {
            // Each call solves again and replaces CRU, so CRU holds the solve from the latest
            // completed call.
            CRU = ALD.ShavedGear(crossedAxisModel, TPV(progress)).getSolvedPlungeShaver(progress);
            return new List<FYP> { CRU.ZVXT(), CRU.SVXT() };
        }
    }
}
