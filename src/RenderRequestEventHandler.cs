/*
 * Handler signature for events that pass RenderRequestEventArgs with the requesting component.
 */
namespace CALLEMEX
{
    public delegate void RenderRequestEventHandler(object sender, RenderRequestEventArgs e);
}
