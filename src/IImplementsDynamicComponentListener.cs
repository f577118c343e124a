/*
 * Empty interface; implementing it only marks a type and adds no behaviour.
 */
namespace CALLEMEX
{
    public interface IImplementsDynamicComponentListener
    {
    }
}
