/*
 * Gives a conical gear set design, built on LNU, plainer names for base members: the constructors
 * pass their arguments straight to the base, and the properties and methods read, set or forward
 * to base fields and methods without adding logic of their own.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears.GearDesigns.Bevel;

namespace CALLEMEX
{
    public abstract class ConicalGearSetDesign : LNU
    {
        protected ConicalGearSetDesign(int P, params int[] TT) : base(P, TT)
        {
        }

        protected ConicalGearSetDesign(XmlElement P) : base(P)
        {
        }

        protected ConicalGearSetDesign(XElement P, AGMAGleasonConicalGearGeometryMethods TT) : base(P, TT)
        {
        }

        public static XElement GearElement(bool findWheel, XElement xElement) => FFCT(findWheel, xElement);

        public bool IsGleasonGems => IsGleasonGEMS;

        /// <summary>
        /// The setter writes NQL directly and raises no change notice of its own.
        /// </summary>
        public double WheelPitchDiameter
        {
            get { return NQL; }
            set { NQL = value; }
        }

        /// <summary>
        /// Set when the user has turned the rating of this set off.
        /// </summary>
        public bool IsRatingSuppressed { get; set; }

        protected void NotifyPropertyChanged() => OnChanged();

        public IReadOnlyList<T> GetMeshes<T>() where T : CCU => getMeshes<T>();
    }
}
