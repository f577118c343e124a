namespace CALLEMEX.UtilityGUI.Charts
{
    public class Chart2dDefinition
    {
    }
}
