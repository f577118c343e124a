/*
 * Abstract base for profile relief rows. The constructor converts the roll distance into an STM
 * location on the owner's RIV.MFW profile, which the report tables read as four location columns.
 */
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Profile Relief With Deviation")]
    public abstract class ProfileReliefWithDeviation : EJM
    {
        private readonly STM relief;

        protected ProfileReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
            // This runs before any derived constructor body, so Relief is set by the time
            // subclasses assign depth and deviations.
            relief = STM.EGO(Owner.RIV.MFW, CGM.DD(Owner.RIV.MFW, RollDistance));
        }

        [SFL("Roll Distance", MeasurementType.Face, new UVL[] { })]
        public override double RollDistance => base.RollDistance;

        public STM Relief => relief;

        public override double Depth
        {
            get => base.Depth;
            protected set => base.Depth = value;
        }
    }

}
