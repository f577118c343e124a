/*
 * Declares no members; implementing it only marks a type.
 */
namespace CALLEMEX
{
    public interface IPrintableReport
    {
    }
}
