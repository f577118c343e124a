namespace CALLEMEX.UtilityGUI.Charts
{
    public class Chart3dDefinition
    {
    }
}
