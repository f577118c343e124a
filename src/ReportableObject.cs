/*
 * Abstract HDV subclass that declares no members of its own.
 */
namespace CALLEMEX
{
    public abstract class ReportableObject : HDV
    {
    }
}
