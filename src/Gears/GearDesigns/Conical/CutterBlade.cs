/*
 * Stores one blade's parameters as private fields, each tagged with BJV. HRV.SavedMembers finds
 * members by that attribute, and HRV.UG then loads each field from the XML attribute or child
 * element named in its tag. The public properties only read and write those fields, so any value
 * is accepted unchecked, including negative or zero lengths.
 */
namespace CALLEMEX.Gears.GearDesigns.Conical
{
    /// <summary>
    /// One blade of a conical gear cutter: its pressure (blade) angle, edge and tip radii,
    /// toprem and parabolic profile modification. Lengths in metres, angles in radians.
    /// </summary>
    public abstract class CutterBlade
    {
        /// <summary>
        /// The BJV names are the names the data is stored under, so renaming one stops this field
        /// from loading from data saved under the old name.
        /// </summary>
        [BJV("BladeAngle")]
        private double bladeAngle;

        [BJV("EdgeRadius")]
        private double edgeRadius;

        [BJV("TipRadius")]
        private double tipRadius;

        [BJV("RollingTipRadius")]
        private double rollingTipRadius;

        [BJV("TopremLetter")]
        private TopremLetter topremLetter;

        [BJV("TopremLength")]
        private double topremLength;

        [BJV("TopremAngle")]
        private double topremAngle;

        [BJV("ParabolicCoefficient")]
        private double parabolicCoefficient;

        [BJV("ParabolicApexLocation")]
        private double parabolicApexLocation;

        /// <summary>
        /// The properties carry no BJV tag, so SavedMembers picks up only the fields, and each
        /// value is read from XML exactly once.
        /// </summary>
        public double BladeAngle { get => bladeAngle; set => bladeAngle = value; }

        public double EdgeRadius { get => edgeRadius; set => edgeRadius = value; }

        public double TipRadius { get => tipRadius; set => tipRadius = value; }

        public double RollingTipRadius { get => rollingTipRadius; set => rollingTipRadius = value; }

        public TopremLetter TopremLetter { get => topremLetter; set => topremLetter = value; }

        public double TopremLength { get => topremLength; set => topremLength = value; }

        public double TopremAngle { get => topremAngle; set => topremAngle = value; }

        public double ParabolicCoefficient { get => parabolicCoefficient; set => parabolicCoefficient = value; }

        public double ParabolicApexLocation { get => parabolicApexLocation; set => parabolicApexLocation = value; }
    }
}
