namespace CALLEMEX
{
    public static class Constants
    {
        public const double Pi = XBP.FT;
    }
}
