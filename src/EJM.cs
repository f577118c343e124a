namespace CALLEMEX
{
    // A row of a profile deviation table: the deviation and its limits at a roll distance on the
    // profile of a flank.
    public abstract class EJM : ReliefWithDeviation
    {
        protected EJM(string name, double position, YJM job) : base(name, position, job)
        {
        }

        // The row's place on the profile, as a diameter of the gear.
        public STM RGAT
        {
            get
            {
                EYM gear = (EYM)Job.RIV.MFW;
                return STM.EGO(gear, gear.DD(CXL));
            }
        }
    }
}
