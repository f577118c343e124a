namespace CALLEMEX
{
    public interface VTW
    {
        void PWY(LTW item);

        LTW PBW(string name, LTW item);
    }
}
