/*
 * A message formatted into a string with two parameter values.
 */
namespace CALLEMEX.Utility.Translation
{
    public interface ITranslatableString2Parameters
    {
        string Format(object parameter0, object parameter1);
    }
}
