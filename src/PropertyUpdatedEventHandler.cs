/*
 * The handler signature for events raised with PropertyUpdatedEventArgs.
 */
namespace CALLEMEX
{
    public delegate void PropertyUpdatedEventHandler(object sender, PropertyUpdatedEventArgs e);
}
