namespace CALLEMEX
{
    // A curve segment in space: its first and last point and its point at a parameter in [0, 1].
    public interface IOM
    {
        QZP CT();

        QZP KT();

        QZP LQ(double P);
    }
}
