namespace CALLEMEX.Serialisation
{
    // A member saved in the child element of the given name.
    public class PropertyElement : BJV
    {
        public PropertyElement(string name) : base(name)
        {
        }
    }
}
