using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// A backlash specification under the names the backlash code uses: the relative values
    /// specification RSU, whose members these stand for.
    /// </summary>
    public abstract class BacklashSpecification<T> : RSU<T> where T : RSU<T>
    {
        protected BacklashSpecification(KQG relationship) : base(relationship)
        {
        }

        protected abstract string InputOptionsPropertyName { get; }

        protected sealed override string BKL => InputOptionsPropertyName;

        internal abstract IInputOptions InputOptions { get; }

        internal sealed override GJG ZKL => (GJG)InputOptions;

        public abstract IBacklash<T> BacklashFor(BacklashTypes value);

        public sealed override QSU<T> YKL(BacklashTypes p0) => (QSU<T>)BacklashFor(p0);

        // The specified values; reading and writing both copy.
        public BHM CalculatedValues
        {
            get => OGXT;
            set => OGXT = value;
        }

        public virtual BHM WithRecommendedValues(BHM values) => base.GCL(values);

        public sealed override BHM GCL(BHM values) => WithRecommendedValues(values);

        public virtual string RecommendationFor(RelativeMeasurements measurement) => base.DCL(measurement);

        public sealed override string DCL(RelativeMeasurements measurement) => RecommendationFor(measurement);

        // Called once a value is stored: whatever was calculated from the old values is stale.
        internal virtual void ComputeCalculated() => InvalidateCalculated();

        internal sealed override void SKL() => ComputeCalculated();

        internal virtual void InvalidateCalculated()
        {
        }

        // Called when a measurement changes the backlash type that drives it.
        protected virtual void NotifyDriveChanged()
        {
        }

        protected sealed override void BCL() => NotifyDriveChanged();

        public virtual void ResetToAutomatic() => base.UCL();

        public sealed override void UCL() => ResetToAutomatic();

        protected void ReinitialiseFromXmlInput(XmlElement element) => JXGT(element);
    }
}
