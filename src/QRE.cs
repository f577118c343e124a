namespace CALLEMEX
{
    // A command that a property offers as a button (FOV, JOV).
    public interface QRE
    {
    }
}
