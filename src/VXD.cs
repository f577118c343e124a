/*
 * Holds the settings for a shaft-mark calculation (a shaft diameter, a profile band count and a
 * transverse plane count) and passes them to the KAD base. The shaft diameter is halved before it
 * goes to the base helpers BVET and YVET. Each setter stores its value, then calls CIV or ZVET,
 * then raises onPropertyChanged. RVET builds a 3D chart and fills it from SHU, and BAV runs the
 * base steps in a fixed order.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.UtilityGUI.Charts;

    [Description("Worm Grinding Process Mark On Shaft")]
    public sealed class VXD : KAD
    {
        /// <summary>
        /// Zero here means "not set yet": the getter swaps it for YAET.BNL.YDL on first read, and
        /// the setter rejects zero and negatives.
        /// </summary>
        private double shaftDiameter = 0;
        /// <summary>
        /// Defaults of 15 bands and 5 planes; the setters store any int, including zero or
        /// negatives, unchanged.
        /// </summary>
        private int profileBandCount = 15;
        private int transversePlaneCount = 5;

        public VXD(JID data) : base(data)
        {
        }

        [SFL("Shaft Diameter", MeasurementType.esmtLength)]
        public double EVET
        {
            get
            {
                // The default is copied in only once. Later reads return the stored copy even if
                // YAET.BNL.YDL changes afterwards.
                if (shaftDiameter <= 0)
                {
                    shaftDiameter = YAET.BNL.YDL;
                }

                return shaftDiameter;
            }

            set
            {
                // Zero and negative diameters throw. The message text comes from SCV.SD.TEQG and
                // is not built here.
                if (value <= 0)
                {
                    throw new ArgumentException("Shaft Diameter must bigger than " + SCV.SD.TEQG(0, true));
                }

                this.shaftDiameter = value;
                // CIV runs after the field is stored and before listeners are notified, so
                // handlers see the state after CIV.
                CIV();
                onPropertyChanged();
            }
        }

        [SFL("Number of Profile Bands")]
        public int JVET
        {
            get
            {
                return profileBandCount;
            }
            set
            {
                profileBandCount = value;
                // The band and plane counts both call ZVET rather than CIV, which the diameter
                // setter calls.
                ZVET();
                onPropertyChanged();
            }
        }

        [SFL("Number of Transverse Plane")]
        public int QVET
        {
            get
            {
                return transversePlaneCount;
            }
            set
            {
                this.transversePlaneCount = value;
                ZVET();
                onPropertyChanged();
            }
        }

        [SFL("Shaft Mark Chart"), RWV]
        public Chart3dDefinition RVET
        {
            get
            {
                // A new chart definition is built on every read, so each access takes whatever SHU
                // holds at that moment.
                var chart = CreateShaftMarkChart();
                chart.Data = VUV.CT<FYP>(SHU);
                return chart;
            }
        }

        public override FYP WAV(TaskProgress progress)
        {
            // Half the diameter is passed. For example, a diameter of 40 sends 20, and reading
            // EVET here may fill in the lazy default.
            return BVET(progress, EVET / 2, JVET, QVET);
        }

        protected override double YAV(TaskProgress progress)
        {
            return YVET(progress, EVET / 2);
        }

        public override void BAV(TaskProgress progress)
        {
            // The four steps run in this order, and only the last one receives the progress
            // object.
            HIV();
            CVET();
            GIV();
            GLET(progress);
        }

        private Chart3dDefinition CreateShaftMarkChart()
        {
            var chart = new Chart3dDefinition("Shaft Mark Chart");
            chart.ChartLegendDefinition.EWQG = true;
            chart.RainbowColours = true;
            chart.XAxis.Title = "Face Width";
            chart.XAxis.Measurement = MeasurementType.esmtLength;
            chart.YAxis.Title = "X";
            chart.YAxis.Measurement = MeasurementType.esmtLength;
            chart.ZAxis.Title = "Y";
            chart.ZAxis.Measurement = MeasurementType.esmtLength;
            return chart;
        }

        /// <summary>
        /// The per-flank point list does not apply to the shaft mark, as for the hobbing mark.
        /// </summary>
        protected override List<UZP> ZAV(bool leftFlank, TaskProgress progress)
        {
            throw new NotSupportedException();
        }

        protected override FYP SAV(bool flag, TaskProgress progress)
        {
            // Returns an empty FYP whatever the flag is.
            return new FYP();
        }

        public override string Name
        {
            get { return "Worm Grinding Process Simulation Mark On Shaft"; }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var e in base.invalidReportableProperties)
                {
                    yield return e;
                }

                // The chart is reported as invalid unless both RIV and SHU are non-null; yield
                // break then stops after the base entries.
                if (RIV != null && SHU != null)
                {
                    yield break;
                }

                yield return () => RVET;
            }
        }
    }
}
