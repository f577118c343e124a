/*
 * A sealed LKU subclass that adds only a public parameterless constructor.
 */
namespace CALLEMEX
{
    public sealed class ROU : LKU { public ROU() { } }
}
