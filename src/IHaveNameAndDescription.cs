/*
 * Another member-free extension of OEV, serving only to tag types.
 */
namespace CALLEMEX
{
    public interface IHaveNameAndDescription : OEV
    {
    }
}
