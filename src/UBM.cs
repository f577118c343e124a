namespace CALLEMEX
{
    public interface UBM
    {
        VYM EOV(params string[] options);
    }
}
