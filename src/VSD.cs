using CALLEMEX.Gears.LTCA;

namespace CALLEMEX
{
    /// <summary>
    /// A loaded contact point under the names its subclasses use.
    /// </summary>
    public class VSD : GearMeshLoadedContactPoint
    {
        public VSD(int index, ATU contactLine) : base(index, contactLine)
        {
        }

        public ATU NKQT => ContactLine;

        public int ZKQT => Index;

        // Normal force per unit length at the point.
        protected double OKQT => ForcePerUnitLength;

        // Length of the strip that the point stands for.
        protected double VKQT => StripLength;

        // Peak Hertzian pressure at the point.
        protected double UCQT() => ContactPressure;

        public virtual double SOV(ContactResultType P) => GetContactResult(P);
    }
}
