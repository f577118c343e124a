using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // The backlash limits of a cylindrical mesh, between the thickness specifications of its two
    // gears. A thicker tooth on either gear leaves less backlash, so each backlash limit follows
    // from the opposite metal limit of both thicknesses.
    public sealed class CylindricalBacklashInputOptions : GJG, IInputOptions
    {
        private bool recommendationActive = true;

        public CylindricalBacklashInputOptions(JQG P, JQG TT) : base(P, TT)
        {
            YIY = "Backlash";
        }

        // While no backlash type gives the minimum, the recommended minimum backlash stands for it.
        public bool IsRecommendationActive
        {
            get => recommendationActive;
            set
            {
                recommendationActive = value;
                RLTT();
            }
        }

        // Works out the derived limits once the options are attached to their gear set.
        public void Initialise() => RLTT();

        public void ResetToAutomatic()
        {
            foreach (RelativeMeasurements measurement in MMG.Where(m => this[m] != BacklashTypes.Unspecified))
                this[measurement] = BacklashTypes.Unspecified;
            IsRecommendationActive = true;
        }

        protected override ToleranceMeasurement CZO(RelativeMeasurements P, bool TT) => OppositeMetal(P);

        protected override ToleranceMeasurement FZO(RelativeMeasurements P, bool TT) => OppositeMetal(P);

        private static ToleranceMeasurement OppositeMetal(RelativeMeasurements P)
        {
            switch (P)
            {
                case RelativeMeasurements.Minimum: return ToleranceMeasurement.MaximumMetal;
                case RelativeMeasurements.Maximum: return ToleranceMeasurement.MinimumMetal;
                case RelativeMeasurements.Average: return ToleranceMeasurement.MeanMetal;
                case RelativeMeasurements.Range: return ToleranceMeasurement.Tolerance;
                default: return ToleranceMeasurement.Unspecified;
            }
        }

        // The recommended minimum (BacklashSpecification.MinimumAllowableCircumferentialBacklash) is a
        // circumferential backlash: while it stands for the minimum, the minimum is given that way,
        // as the finish stock's recommended value is (CZU.AZO).
        internal override BacklashTypes AZO(RelativeMeasurements P) =>
            P == RelativeMeasurements.Minimum && IsRecommendationActive && CWTT(P) ? BacklashTypes.CircumferentialBacklash : base.AZO(P);

        // The recommended minimum counts as a given minimum when none is specified.
        protected override bool XZO(bool P) =>
            IsRecommendationActive && this[RelativeMeasurements.Minimum] == BacklashTypes.Unspecified && VLTT(RelativeMeasurements.Minimum, P);
    }
}
