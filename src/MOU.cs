using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// A concept gear: a gear of a concept set known by its number of teeth and face width only,
    /// with no tooth form, so its diameters and pressure angle are not defined.
    /// </summary>
    [Description("Concept Gear Design")]
    public sealed class MOU : JCU
    {
        public MOU(QOU P, XmlElement TT) : base(P, TT)
        {
        }

        public new QOU QTGT => (QOU)base.QTGT;

        /// <summary>
        /// Concept gears are not graded by the accuracy standards of cylindrical gears.
        /// </summary>
        public override FEG STL => null;

        public override string CGV(GearFlanks P)
        {
            if (P == GearFlanks.FlankA)
            {
                return "Left";
            }
            if (P == GearFlanks.FlankB)
            {
                return "Right";
            }
            return "Worst";
        }

        /// <summary>
        /// Start of the tooth of clone P: the clone's centre, at the near end of the face width,
        /// which is centred on the origin.
        /// </summary>
        public override QZP HGL(int P) => INFT(P).WOIT(-JRV / 2.0);

        /// <summary>
        /// A concept gear has no tooth form: its base, bore and outer diameters, its module and its
        /// pressure angle are not defined.
        /// </summary>
        public override double UGL => double.NaN;

        public override double MGL => double.NaN;

        protected override double EGL => double.NaN;

        protected override double JGL => double.NaN;

        public override double KGL => double.NaN;

        public override IEnumerable<TKG> QGL => Enumerable.Empty<TKG>();

        public override double RGL => JRV;

        /// <summary>
        /// The second flank is seen from the other side, so its face width axis runs the other way.
        /// </summary>
        public override bool XGL(GearFlanks P) => P == GearFlanks.FlankB;

        /// <summary>
        /// The wheel of a mesh is seen from the other side, so its profile axis runs the other way.
        /// </summary>
        public override bool AGL(CCU P) => P != null && P.PTGT == this;
    }
}
