using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Mesh alignment of two gears in mesh.
    /// </summary>
    [Description("Mesh Alignment")]
    public class MeshAlignment
    {
        /// <summary>
        /// Both gears are fixed at construction; only time, rotation and flank assignments can
        /// change afterwards.
        /// </summary>
        private readonly BEM gearA;
        private readonly BEM gearB;

        private double time;

        private double rotation;

        private int flankAssignments;

        /// <param name="gearA">The first gear in mesh</param>
        /// <param name="gearB">The second gear in mesh</param>
        public MeshAlignment(BEM gearA, BEM gearB)
        {
            this.gearA = gearA;
            this.gearB = gearB;
        }

        /// <summary>
        /// The first gear in mesh
        /// </summary>
        public BEM GearA => gearA;

        /// <summary>
        /// The second gear in mesh
        /// </summary>
        public BEM GearB => gearB;

        /// <summary>
        /// The mesh alignment time
        /// </summary>
        public double Time { get => time; set => time = value; }

        /// <summary>
        /// The mesh alignment rotation
        /// </summary>
        public double Rotation { get => rotation; set => rotation = value; }

        /// <summary>
        /// Stored as given; nothing in this class checks or interprets its value.
        /// </summary>
        public int FlankAssignments { get => flankAssignments; set => flankAssignments = value; }

        /// <summary>
        /// Rotation and time are formatted through their own unit converters, so the text follows
        /// the current unit settings.
        /// </summary>
        public override string ToString() => $"Rotation = {((GFV)SCV.TT).TEQG(Rotation, true)}, Time = {((GFV)SCV.XU).TEQG(Time, true)}, Gear A = {{{GearA.ToString()}}}, Gear B = {{{GearB.ToString()}}}";
    }
}
