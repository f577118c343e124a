/*
 * Two command kinds: Primary, numbered 0, and Render, numbered 1.
 */
namespace CALLEMEX
{
    public enum CommandType
    {
        Primary,
        Render
    }
}
