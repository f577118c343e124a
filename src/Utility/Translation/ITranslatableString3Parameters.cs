/*
 * A message formatted into a string with three parameter values.
 */
namespace CALLEMEX.Utility.Translation
{
    public interface ITranslatableString3Parameters
    {
        string Format(object parameter0, object parameter1, object parameter2);
    }
}
