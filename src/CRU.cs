using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.FEModel.Conical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [ReadStateLoad(typeof(XmlElement), typeof(LNU))]
    [Description("Conical Gear Set FE Model")]
    public sealed class CRU : WQU
    {
        [BJV("FlankDataSource")]
        private FlankDataSource flankDataSource;

        [BJV("ManufacturingConfiguration")]
        private string configurationName = "";

        private bool manufacturingChecksOff;

        public CRU(LNU design) : base(design) { }

        public CRU(XmlElement element, LNU design) : base(element, design) { }

        public new LNU MFW => (LNU)base.MFW;

        [SFL("Flank Data Source")]
        public FlankDataSource CPRT
        {
            get => flankDataSource;
            set
            {
                flankDataSource = value;
                LTV();
            }
        }

        // When set, the model is meshed without checking the manufacturing configuration.
        public bool NPRT
        {
            get => manufacturingChecksOff;
            set => manufacturingChecksOff = value;
        }

        /// <summary>
        /// The selected manufacturing configuration: the one of the design's configurations named
        /// as stored, else null.
        /// </summary>
        [SFL("Manufacturing Configuration")]
        public QMD IPRT
        {
            get => KSV.OfType<QMD>().FirstOrDefault(c => c.Name == configurationName);
            set
            {
                configurationName = value?.Name ?? "";
                LTV();
            }
        }

        public override List<CKG> KSV => MFW.FXCT.Cast<CKG>().ToList();

        public override IEnumerable<UVL> TSV
        {
            get { yield return UVL.Conical; }
        }

        public override IEnumerable<UVL> GSV
        {
            get
            {
                yield return UVL.Conical;
                if (CPRT == FlankDataSource.Manufacturing)
                    yield return UVL.ConicalManufacturingConfigs;
            }
        }

        public override NRG HTV(JCU gear) => new SQU((RNU)gear, this);

        public override ORG HTV(CCU mesh) => new ERU((WIU)mesh, this);

        protected override NRG TTV(XmlElement element, JCU gear) => new SQU(element, (RNU)gear, this);

        protected override ORG GTV(XmlElement element, CCU mesh) => new ERU(element, (WIU)mesh, this);
    }
}
