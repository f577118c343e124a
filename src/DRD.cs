using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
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
    }
}
