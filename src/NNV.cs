/*
 * Abstract EOV<string> base for string-valued changes, forwarding the target and the old and new
 * values to EOV.
 */
namespace CALLEMEX
{
    public abstract class NNV : EOV<string>
    {
        protected NNV()
        {
        }

        protected NNV(DDL target, string oldValue, string newValue)
            : base(target, oldValue, newValue)
        {
        }
    }
}
