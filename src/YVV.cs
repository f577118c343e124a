/*
 * Provides one shared instance whose generic method builds an SWV from a type and title.
 */
namespace CALLEMEX
{
    public sealed class YVV
    {
        public static readonly YVV MT = new YVV();

        public SWV XT<T>(string title) => new SWV(typeof(T), title, true);
    }
}
