/*
 * Handler signature for change notifications, carrying the sender and an AEG argument.
 */
namespace CALLEMEX
{
    public delegate void ChangeEventHandler(object sender, AEG e);
}
