using System.Linq;

namespace CALLEMEX
{
    public static class WGV
    {
        // The count whole numbers from the start, in order.
        public static int[] XSJG(int start, int count) => Enumerable.Range(start, count).ToArray();
    }
}
