using System;
using System.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// A cutter of the cylindrical gear database: its module and pressure angle, edge radius and
    /// tolerances, the drawings of its shape, and the checks and adjustments made when it cuts a
    /// gear.
    /// </summary>
    public abstract class IYD : WGW
    {
        // The preferred normal modules of ISO 54 (series I and II), in metres.
        public static readonly double[] BFU =
        {
            0.001, 0.001125, 0.00125, 0.001375, 0.0015, 0.00175, 0.002, 0.00225, 0.0025, 0.00275, 0.003, 0.0035,
            0.004, 0.0045, 0.005, 0.0055, 0.006, 0.007, 0.008, 0.009, 0.01, 0.011, 0.012, 0.014, 0.016, 0.018,
            0.02, 0.022, 0.025, 0.028, 0.032, 0.036, 0.04, 0.045, 0.05,
        };

        [BJV("NormalModule")]
        private double normalModule;

        [BJV("NormalPressureAngle")]
        private double normalPressureAngle;

        [BJV("EdgeRadius")]
        private double edgeRadius;

        [BJV("HasTolerances")]
        private bool hasTolerances;

        protected IYD() { }

        protected IYD(IYD source) : base(source)
        {
            normalModule = source.normalModule;
            normalPressureAngle = source.normalPressureAngle;
            edgeRadius = source.edgeRadius;
            hasTolerances = source.hasTolerances;
        }

        /// <summary>Normal module.</summary>
        public double UBO
        {
            get => normalModule;
            set { normalModule = value; OnChanged(); }
        }

        /// <summary>Normal pressure angle.</summary>
        public double JBO
        {
            get => normalPressureAngle;
            set { normalPressureAngle = value; OnChanged(); }
        }

        /// <summary>Edge radius.</summary>
        public virtual double KPV
        {
            get => edgeRadius;
            set { edgeRadius = value; OnChanged(); }
        }

        [SFL("Has Tolerances?")]
        public virtual bool QNV
        {
            get => hasTolerances;
            set { hasTolerances = value; OnChanged(); }
        }

        /// <summary>
        /// Reference point of the cutter profile: half the gap at the reference line, which for a
        /// tooth of half the pitch is a quarter of the pitch.
        /// </summary>
        public virtual UZP APV => new UZP(XBP.FT * UBO / 4, 0);

        // The edge curves of a cutter defined by its own curves; the cutter is defined so when it has any.
        public IWD CAJT { get; set; }

        public bool KAJT => CAJT != null && CAJT.Any();

        // The numbers of points the main blade and the fillet of the cutter shape are drawn with.
        public Overridable<int> EAJT { get; set; } = new Overridable<int>(KRM.AT);

        public Overridable<int> UAJT { get; set; } = new Overridable<int>(KRM.NT);

        // The base pitch.
        public double GAJT => XBP.FT * UBO * Math.Cos(JBO);

        // The design the highest start of active profile is cut with.
        public virtual XBD RNV => UNV;

        /// <summary>Name of the kind of cutter.</summary>
        public abstract TranslatableString0Parameters JNV { get; }

        public abstract XBD FPV { get; }

        public abstract XBD MNV { get; }

        public abstract XBD UNV { get; }

        /// <summary>The values an optimiser may vary.</summary>
        public abstract IUN[] TNV { get; }

        public abstract void GNV();

        /// <summary>
        /// Adjusts the cutter to the gear it cuts; by default it needs no adjustment.
        /// </summary>
        public virtual void ENV(KGM gear, EZD constraints, XWD limits, SBD rim, FWD rolledLength = null) { }

        /// <summary>
        /// Checks the cutter against the gear and adds what it finds to the status; true when the
        /// cutter can cut the gear. By default nothing is checked.
        /// </summary>
        protected virtual bool FNV(FZD gear, bool check, string name, HAL status)
        {
            // The normal base pitches, pi m_n cos(alpha_n), must match within 0.001 m_n of the cutter
            // (any module and pressure angle with the gear's base pitch mesh with it).
            double tolerance = UBO * 0.001;
            if (!(Math.Abs(CGM.BT(gear) - Math.PI * UBO * Math.Cos(JBO)) <= tolerance))
                PXL.ET(status, check ? CompatibleErrorWords : NormalErrorWords, name, (tolerance * 1000).ToString("0.######") + " mm");
            return !status.EHGT;
        }

        [ParameterDescription("gear name", "accuracy required")]
        public static readonly TranslatableString2Parameters CompatibleErrorWords = "Selected cutter of {0} is not compatible (Rough cutter normal base pitch does not match rough design. The accuracy required is {1}).";
        [ParameterDescription("gear name", "accuracy required")]
        public static readonly TranslatableString2Parameters NormalErrorWords = "Selected cutter of {0} is not compatible (Normal base pitches are not compatible. The accuracy required is {1}).";

        /// <summary>
        /// The tip transition curve of the cutter at a point; a cutter whose tip has no
        /// transition curve gives null.
        /// </summary>
        protected virtual LZM CNV(UZP point) => null;

        /// <summary>
        /// The status of the cutter for the gear.
        /// </summary>
        public HAL FAJT(FZD gear, bool check, string name)
        {
            var status = new HAL(name);
            FNV(gear, check, name, status);
            return status;
        }
    }
}
