namespace CALLEMEX
{
    // The inputs of a gear to be manufactured: the gear design they belong to.
    public class ManufacturedGearInputs
    {
        public ManufacturedGearInputs(CylindricalGearDesign gearDesign)
        {
            GearDesign = gearDesign;
        }

        public CylindricalGearDesign GearDesign { get; }
    }
}
