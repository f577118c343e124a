/*
 * Delegate for handlers that receive a sender and a GRG argument.
 */
namespace CALLEMEX
{
    public delegate void TRG(object sender, GRG e);
}
