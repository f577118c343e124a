namespace CALLEMEX
{
    // A tooth thickness definition as settable values, starting from another definition.
    public sealed class ToothThicknessDefinitionProperties : EquivalentBevelMeshComponent, ToothThicknessDefinition
    {
        public ToothThicknessDefinitionProperties(ToothThicknessDefinition definition)
            : base(definition, definition.NormalThickness)
        {
        }
    }
}
