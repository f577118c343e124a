using CALLEMEX.Utility;

namespace CALLEMEX
{
    public static class DHV
    {
        // Whether the object is missing or its status holds errors.
        public static bool GT(object P) => P == null || (P is CALLEMEXObjectBase item && item.Status != null && item.Status.EHGT);
    }
}
