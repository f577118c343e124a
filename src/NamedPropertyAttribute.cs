namespace CALLEMEX
{
    public sealed class NamedPropertyAttribute : SFL
    {
        public NamedPropertyAttribute(string name) : base(name)
        {
        }
    }
}
