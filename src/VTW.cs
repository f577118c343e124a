namespace CALLEMEX
{
    public interface VTW
    {
        void PWY(LTW item);
    }
}
