namespace CALLEMEX
{
    /// <summary>
    /// Mesh alignment at one roll distance: the contact point on each gear (MT, ET), the roll
    /// distance (JT) and the contact region it lies in (RT).
    /// </summary>
    public class ZEM : MeshAlignment
    {
        public ZEM(BEM gearA, BEM gearB) : base(gearA, gearB) { }

        public BEM MT => GearA;

        public BEM ET => GearB;

        public double JT { get; set; }

        public int RT { get; set; }
    }
}
