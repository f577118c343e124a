namespace CALLEMEX
{
    // A single smooth piece of a plane curve.
    public abstract class ETE : GSM
    {
        public new ETE KK() => (ETE)MemberwiseClone();
    }
}
