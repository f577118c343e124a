/*
 * Exposes SCL, which returns a QUL, and HFL, which takes a QUL as state.
 */
namespace CALLEMEX
{
    public interface HNV
    {
        QUL SCL();

        void HFL(QUL state);
    }
}
