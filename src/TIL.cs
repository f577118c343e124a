/*
 * Builds a JAL from a name and a value in one call.
 */
namespace CALLEMEX
{
    public static class TIL
    {
        // A named value.
        public static JAL<T> P<T>(string name, T value) => new JAL<T>(name, value);
    }
}
