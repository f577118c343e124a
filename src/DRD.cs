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
    }
}
