/*
 * Forms the template for one virtual cylindrical gear. It stores the mesh and two flags, picks the
 * gear's own data set, and exposes helix angle, base helix angle and the reference and tip
 * diameters through abstract members that subclasses implement. Nothing is cached, so every public
 * read re-runs the subclass calculation.
 */
namespace CALLEMEX
{
    using System.ComponentModel;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    /// <summary>
    /// Provides pitch cylindrical shaped teeth for spiral bevel or hypoid gear pairs
    /// </summary>
    [Description("Virtual Cylindrical Gear Basic")]
    public abstract class TPG : OEV
    {
        #region Data

        private readonly WIU OVG;
        private readonly bool VVG;
        private readonly bool LVG;

        protected abstract double AMV();

        #endregion Data

        #region Properties

        #region Categories

        #region Gear Data

        #region Geomtery

        #region Gear Data

        #region Dimensions

        protected abstract double TEV { get; }

        [SFL("Name")]
        public abstract string Name { get; }

        #endregion Dimensions

        public WIU KSGT => OVG;

        /// <summary>
        /// NAGT true selects the mesh's GAGT data; false selects its DAGT data.
        /// </summary>
        public RNU CSGT => NAGT ? KSGT.GAGT : KSGT.DAGT;

        public bool NAGT => VVG;

        public bool FSGT => LVG;

        [LHV("ISO 10300-1:2014", "B 13")]
        [LHV("ISO 10300-1:2014", "A 8")]
        [LHV("ISO 10300-1:2014", "B 12")]
        [SFL("Helix Angle of Virtual Cylindrical Gears", "β<sub>v</sub>", MeasurementType.Angle)]
        public double MBO => AMV();

        [SFL("Normal Module", "m<sub>n</sub>", MeasurementType.DefaultLinear)]
        public double UBO => KSGT.QTGT.MML;

        [LHV("ISO 10300-1:2014", "A 16")]
        [LHV("ISO 10300-1:2014", "B 15")]
        [SFL("Helix Angle At Base Circle of Virtual Cylindrical Gears", "β<sub>vb</sub>", MeasurementType.Angle)]
        public double XSGT => DEV;

        [LHV("ISO 10300-1:2014", "B 9")]
        [SFL("Tip Diameter of Virtual Cylindrical Gear", "d<sub>va</sub>", MeasurementType.DefaultLinear)]
        [LHV("ISO 10300-1:2014", "A 6")]
        public double HWO => YDL + 2d * TEV;

        [SFL("Tip Radius of Virtual Cylindrical Gear", "r<sub>va</sub>", MeasurementType.DefaultLinear)]
        public double ASGT => HWO / 2d;

        [LHV("ISO 10300-1:2014", "A 1")]
        [SFL("Reference Diameter Of Virtual Cylindrical Gear", "d<sub>v</sub>", MeasurementType.DefaultLinear)]
        public double YDL => GEV;

        #endregion Gear Data

        protected abstract double GEV { get; }
        protected abstract double DEV { get; }
        #endregion Geomtery

        #endregion Gear Data

        #endregion Categories

        /// <summary>
        /// The second argument (TT) is stored for FSGT and the third (GT) for NAGT, so callers must
        /// keep that order.
        /// </summary>
        protected TPG(WIU P, bool TT, bool GT)
        {
            OVG = P;
            LVG = TT;
            VVG = GT;
        }

        #endregion Properties
    }
}
