namespace CALLEMEX
{
    /// <summary>
    /// Names a field that is saved with its object and copied by PropertyCopier.
    /// </summary>
    public sealed class PropertyAttribute : BJV
    {
        public PropertyAttribute(string name) : base(name) { }
    }
}
