namespace CALLEMEX
{
    // Marks an object whose property sheet shows some properties read-only (its readOnlyProperties).
    public interface IHaveReadOnlyAdditionalProperties
    {
    }
}
