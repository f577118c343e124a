using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    /// <summary>
    /// Bevel Gear Set Design under the names that the readable set design uses.
    /// </summary>
    public abstract class BevelGearSetDesign : JVU
    {
        protected BevelGearSetDesign(int pType, params int[] otherParallelSpecificationTypes) : base(pType, otherParallelSpecificationTypes)
        {
        }

        protected BevelGearSetDesign(XmlElement xmlElement) : base(xmlElement)
        {
        }

        protected BevelGearSetDesign(XElement xelement, AGMAGleasonConicalGearGeometryMethods gearDesignMethod) : base(xelement, gearDesignMethod)
        {
        }

        public abstract Overridable<double> IdealCircularThicknessFactor { get; set; }

        public abstract bool IsGleasonRating { get; }

        public abstract bool IsISORating { get; }

        public abstract bool IsAGMARating { get; }

        public bool IsGleason => IsGleasonCAGELink;

        public bool IsHypoid => ZFCT;

        public bool UsesImportedXmlData => IsKimosOrGEMS;

        public bool UsesAGMARating => IsAGMARating;

        public bool HasRatingResults => SBRT();

        public double MeanConeDistance => UXCT;

        public double OuterConeDistance => GXCT;

        public double CutterRadius => VQL;

        /// <summary>
        /// The wheel, which is also the reference gear of a bevel set.
        /// </summary>
        public RNU Wheel => DAGT;

        public RNU ReferenceGear => DAGT;

        public List<CCU> MeshList => WheelPairs;

        public CCU FirstMesh => WheelPairs.FirstOrDefault();

        /// <summary>
        /// The gears and meshes whose calculated values follow the CAGE data.
        /// </summary>
        public IEnumerable<object> GetGearValuesForRefresh()
        {
            foreach (JCU gear in Gears)
            {
                yield return gear;
            }

            foreach (CCU mesh in WheelPairs)
            {
                yield return mesh;
            }
        }

        public virtual UndoableChange CreateUndoAction(PropertyChange change, object newValue) => null;
    }
}
