/*
 * Holds whether something is ready and a reason text, both fixed when constructed.
 */
namespace CALLEMEX
{
    public sealed class ELV
    {
        public ELV(bool isReady, string reason)
        {
            IsReady = isReady;
            Reason = reason;
        }

        public bool IsReady { get; }

        public string Reason { get; }
    }
}
