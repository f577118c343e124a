using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The offset manufacture error of a hob: an angle offset for each tooth (gash), the offset
    // angle of the tool and the gash angle.
    [Description("Hob Offset Manufacture Error")]
    public sealed class IND : CallemexNotifiableObject
    {
        private readonly VYD hob;
        private BCV angleVariation;
        private double toolOffset;
        private double gashAngle;

        public IND(VYD hob)
        {
            this.hob = hob;
        }

        // Sized to the hob's number of gashes each time it is read.
        [DisplayNameWithUnit("Tooth Angle Offset")]
        public BCV AngleVariation
        {
            get
            {
                if (angleVariation == null)
                    angleVariation = new BCV(SCV.TT, "Tooth Angle Offset");
                angleVariation.LYOT(hob.BAJT);
                return angleVariation;
            }
            set
            {
                angleVariation = value;
                onPropertyChanged();
            }
        }

        // The angle offset of each tooth.
        public List<double> KTJT => AngleVariation.JCIT.ToList();

        [SFL("Tool Offset Angle", MeasurementType.Angle)]
        public double DTJT
        {
            get => toolOffset;
            set { toolOffset = value; onPropertyChanged(); }
        }

        [SFL("Gash Angle", MeasurementType.Angle)]
        public double RTJT
        {
            get => gashAngle;
            set { gashAngle = value; onPropertyChanged(); }
        }

        // Whether there is any error.
        public bool CTJT => DTJT != 0 || RTJT != 0 || KTJT.Any(a => a != 0);

        public override string Name => "Hob Offset Manufacture Error";
    }
}
