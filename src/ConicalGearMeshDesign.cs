using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
    public abstract class ConicalGearMeshDesign : WIU
    {
        private double totalBacklash;

        protected ConicalGearMeshDesign(DCU P) : base(P)
        {
        }

        protected ConicalGearMeshDesign(JCU P, JCU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }

        public override void WHV(XmlElement P, DCU TT)
        {
            base.WHV(P, TT);
            ReadXml(P, null);
        }

        /// <summary>
        /// Further reading of a mesh from its element, after its saved members are read.
        /// </summary>
        public virtual void ReadXml(XmlElement node, IStatusCallBack statusBar)
        {
        }

        public ConicalGearDesign Pinion => (ConicalGearDesign)GAGT;

        public ConicalGearDesign Wheel => (ConicalGearDesign)DAGT;

        public IReadOnlyList<JCU> AllLevelGears => NTGT;

        public IReadOnlyList<BNU> MeshedGears => SZRT;

        public BNU MeshedGearFor(ConicalGearDesign gear) => SZRT.First(m => m.RIV == gear);

        public BNU PinionMeshedGear => MeshedGearFor(Pinion);

        public BNU WheelMeshedGear => MeshedGearFor(Wheel);

        public ConicalGearSetDesign DesignSettings => (ConicalGearSetDesign)QTGT;

        /// <summary>
        /// The face width that pinion and wheel have in common, along the pitch cones from their
        /// common apex: each gear spans its outer cone distance less its face width.
        /// </summary>
        public virtual double NetFacewidth
        {
            get
            {
                RNU pinion = GAGT, wheel = DAGT;
                double pinionOuter = pinion.JEL / (2.0 * Math.Sin(pinion.GQL));
                double wheelOuter = wheel.JEL / (2.0 * Math.Sin(wheel.GQL));
                return Math.Min(pinionOuter, wheelOuter) - Math.Max(pinionOuter - pinion.JRV, wheelOuter - wheel.JRV);
            }
        }

        /// <summary>
        /// The mean sliding velocity along the pitch line for a pitch line velocity factor. The
        /// pitch cones of bevel gears roll on each other without sliding, so it is zero here;
        /// offset (hypoid) meshes give their own.
        /// </summary>
        public virtual double SlidingVelocityPitchLineAvg(double PITCHD) => 0.0;

        /// <summary>
        /// The hypoid offset of the set; zero for a bevel set.
        /// </summary>
        public double Offset => QTGT.LJL;

        /// <summary>
        /// The right-hand mesh whose geometry stands for this left-hand one, if any.
        /// </summary>
        public ConicalGearMeshDesign MirroredRight { get; set; }

        public bool LeftHandGeometry => MirroredRight != null;

        /// <summary>
        /// Whether the total backlash was last set automatically, and the value it had before.
        /// </summary>
        public bool NewAutomaticTotalBacklash_ { get; set; }

        public double PreviousTotalBacklash_ { get; set; }

        public double TotalBacklash
        {
            get { return totalBacklash; }
            set
            {
                if (totalBacklash != value)
                {
                    NewAutomaticTotalBacklash_ = NewAutomaticTotalBacklash_ && value == PreviousTotalBacklash_;
                    totalBacklash = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// The design is still valid but its results are out of date.
        /// </summary>
        protected void SetValid_NotOutputed() => OnChanged();

        /// <summary>
        /// The properties that a redesign of the mesh sets.
        /// </summary>
        protected virtual IEnumerable<Expression<GXL>> redesignProperties => Enumerable.Empty<Expression<GXL>>();
    }
}
