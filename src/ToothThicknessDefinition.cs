namespace CALLEMEX
{
    // An equivalent gear together with its normal tooth thickness at the reference circle.
    public interface ToothThicknessDefinition : EquivalentSpurMeshComponent
    {
        double NormalThickness { get; }
    }
}
