namespace CALLEMEX.Gears.Manufacturing.Cylindrical
{
    /// <summary>
    /// An instantiable version of the abstract class to avoid null references
    /// </summary>
    [System.ComponentModel.Description("Gear Manufacturing Configuration View Model Placeholder")]
    public class GearConfigViewModelNullObject : GearConfigViewModel
    {
    }
}
