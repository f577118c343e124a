/*
 * A contract of four read-only properties and one method, NT.
 */
namespace CALLEMEX
{
    public interface CRM
    {
        YHE XT { get; }
        double AT { get; }
        GSM IT { get; }
        bool PT { get; }
        double NT();
    }
}
