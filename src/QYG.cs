/*
 * A VDI2736MetalGear whose JIUT and FYUT read and write the base PrimaryRating and
 * SecondaryRating.
 */
namespace CALLEMEX
{
    public class QYG : VDI2736MetalGear
    {
        public QYG(EYG rateableMesh) : base(rateableMesh)
        {
        }

        public QYG(JYG rateableMesh) : base(rateableMesh)
        {
        }

        public JHD JIUT { get => PrimaryRating; set => PrimaryRating = value; }

        public AHD FYUT { get => SecondaryRating; set => SecondaryRating = value; }
    }
}
