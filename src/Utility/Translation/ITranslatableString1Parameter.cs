/*
 * A message formatted into a string with one parameter value.
 */
namespace CALLEMEX.Utility.Translation
{
    public interface ITranslatableString1Parameter
    {
        string Format(object parameter);
    }
}
