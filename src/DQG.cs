/*
 * Declares a contract for objects that supply two MQG values through separate methods.
 */
namespace CALLEMEX
{
    public interface DQG
    {
        MQG LSO();

        MQG WSO();
    }
}
