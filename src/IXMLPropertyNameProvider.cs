namespace CALLEMEX
{
    // Gives the name a property is saved under in XML.
    public interface IXMLPropertyNameProvider
    {
        string GetXMLPropertyName(PName name);
    }
}
