using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// A point of interest on a flank of a gear: its position along the face width (JRV), its
    /// radius (OXV) and the flank it lies on (ZRGT). A new point lies in the middle of the face,
    /// halfway between the root and the tip.
    /// </summary>
    public class HWD : CALLEMEXObjectBase
    {
        private double facePosition;
        private double radius;

        public HWD(KGM gear, DRD leftMicroGeometry, DRD rightMicroGeometry)
        {
            radius = (gear.QWO + gear.HWO) / 4;
            ZRGT = Flank.Left;
        }

        public HWD(DRD microGeometry, bool leftFlank)
        {
            ZRGT = leftFlank ? Flank.Left : Flank.Right;
        }

        [SFL("Face Width Position", MeasurementType.Length)]
        public double JRV
        {
            get => facePosition;
            set { facePosition = value; OnChanged(); }
        }

        [SFL("Radius", MeasurementType.Length)]
        public double OXV
        {
            get => radius;
            set { radius = value; OnChanged(); }
        }

        public Flank ZRGT { get; set; }
    }
}
