using System.ComponentModel;
using CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The input of the hobbing process simulation: which process is simulated and the
    // manufacturing errors of its hob.
    [Description("Hobbing Process Simulation Input")]
    public sealed class TND : GXD
    {
        [BJV("ActiveProcessMethod")]
        private ActiveProcessMethod activeProcess = ActiveProcessMethod.RoughProcessSimulation;
        private CND helixError;
        private IND offsetError;

        public TND(JKD gear) : base(gear)
        {
        }

        [SFL("Active Process Method")]
        public ActiveProcessMethod KHJT
        {
            get => activeProcess;
            set
            {
                if (activeProcess == value)
                    return;
                activeProcess = value;
                FIV();
                onPropertyChanged();
            }
        }

        // The hob of the simulated process.
        public VYD VHJT => KHJT == ActiveProcessMethod.RoughProcessSimulation ? YAET.EJET : YAET.CJET;

        [ExpandableProperty("Hob Helix Manufacture Error")]
        public CND FHJT => helixError;

        [ExpandableProperty("Hob Offset Manufacture Error")]
        public IND XHJT => offsetError;

        protected override bool XIV => false;

        protected override AnalysisMethod AIV => AnalysisMethod.HeuristicSearch;

        public override string Name => "Hobbing Process Simulation Input";

        // Makes new error objects for the hob of the simulated process and passes their changes on.
        protected override void FIV()
        {
            if (!(helixError is null))
                helixError.Changed -= OnErrorChanged;
            if (!(offsetError is null))
                offsetError.Changed -= OnErrorChanged;
            VYD hob = VHJT;
            helixError = new CND(hob);
            offsetError = new IND(hob);
            helixError.Changed += OnErrorChanged;
            offsetError.Changed += OnErrorChanged;
        }

        private void OnErrorChanged(object sender, System.EventArgs e) => onPropertyChanged();
    }
}
