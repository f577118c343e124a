namespace CALLEMEX
{
    /// <summary>
    /// Where a long operation such as reading a file reports its progress.
    /// </summary>
    public interface IStatusCallBack
    {
    }
}
