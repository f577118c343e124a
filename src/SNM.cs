namespace CALLEMEX
{
    // A cylinder along Z from 0 to the length, hollow when the inner diameter is above zero.
    public class SNM : COM
    {
        public SNM(double diameter, double length)
            : this(diameter, 0.0, length, true)
        {
        }

        public SNM(double outerDiameter, double innerDiameter, double length, bool capped)
        {
            OuterDiameter = outerDiameter;
            InnerDiameter = innerDiameter;
            Length = length;
            Capped = capped;
        }

        public double OuterDiameter { get; }

        public double InnerDiameter { get; }

        public double Length { get; }

        public bool Capped { get; }
    }
}
