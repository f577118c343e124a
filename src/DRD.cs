using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
using System.Linq;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// The micro geometry of one flank (left or right) of a cylindrical gear (VUET) and the way it is defined
    /// (QUET).
    /// </summary>
    public class DRD : CALLEMEXObjectBase
    {
        private MicroGeometryDefinitionType definitionType;
        private MicroGeometryDefinitionMethod leadMethod;
        private MicroGeometryDefinitionMethod profileMethod;

        public DRD(bool leftFlank, KGM gear)
        {
            VUET = gear;
        }

        public KGM VUET { get; }

        public MicroGeometryDefinitionType QUET
        {
            get => definitionType;
            set { definitionType = value; OnChanged(); }
        }

        /// <summary>How the lead modification is measured: normal to the involute or as an arc length.</summary>
        public MicroGeometryDefinitionMethod RUET
        {
            get => leadMethod;
            set { leadMethod = value; OnChanged(); }
        }

        /// <summary>How the profile modification is measured: normal to the involute or as an arc length.</summary>
        public MicroGeometryDefinitionMethod KUET
        {
            get => profileMethod;
            set { profileMethod = value; OnChanged(); }
        }

        /// <summary>Drops what was worked out for the flank, after the face width of the gear has changed.</summary>
        public void ZUET() => IOO();

        /// <summary>
        /// The lead relief of the flank against the face width position (the face centre at zero).
        /// </summary>
        public CEN IUET { get; } = new CEN();

        /// <summary>
        /// The profile relief of the flank against the doubled roll angle, the scale on which the
        /// tooth angles (YHE.CI) are taken.
        /// </summary>
        public CEN YUET { get; } = new CEN();

        /// <summary>
        /// The profile relief at a face width position and a doubled roll angle. The profile relief
        /// is the same across the face; the lead relief is added apart (IUET).
        /// </summary>
        public double BNUT(double facePosition, double rollAngle) => YUET.MUET(rollAngle);

        /// <summary>
        /// The total relief over the flank for a 3D chart: a line across the profile (roll angles
        /// from half of QWO to half of LOV, as the tooth surface takes them) at each face width
        /// position, each point at (face position, roll angle, relief).
        /// </summary>
        public FYP PUET()
        {
            var faceWidths = new MathUtility.DoubleRange(-VUET.JRV / 2, VUET.JRV / 2);
            var rollAngles = new MathUtility.DoubleRange(VUET.QWO / 2, VUET.LOV / 2);
            return new FYP(faceWidths.GriddedValues(UWD.LYY.DKJT, false).Select(face =>
                rollAngles.GriddedValues(UWD.LYY.EKJT, false)
                    .Select(roll => new QZP(face, roll, IUET.MUET(face) + BNUT(face, 2 * roll)))
                    .ToList()));
        }
    }
}
