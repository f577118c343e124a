namespace CALLEMEX
{
    public class NAP
    {
        // The ISO 6336-5 material class of the material type.
        public Materials.ISOMaterialClasses XG { get; protected set; }
    }
}
