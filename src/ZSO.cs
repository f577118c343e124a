namespace CALLEMEX
{
    /// <summary>
    /// An object that is told when something it watches has changed.
    /// </summary>
    public interface ZSO
    {
        void CallBack(object sender);
    }
}
