/*
 * A message that formats to a string without any parameters.
 */
namespace CALLEMEX.Utility.Translation
{
    public interface ITranslatableString0Parameters
    {
        string Format();
    }
}
