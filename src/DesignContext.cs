namespace CALLEMEX
{
    public enum DesignContext
    {
        ConicalGearSetFE
    }
}
