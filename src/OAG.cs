using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// A Klingelnberg cyclo-palloid mesh as its rating reads it: the values that the mesh rating
    /// copies in (see RAG.MPGT), and the data of its virtual cylindrical gear set (BPGT).
    /// </summary>
    [Description("Klingelnberg Cyclo-Palloid Rateable Mesh")]
    public class OAG : RXG
    {
        public OAG(RPG meshData)
        {
            BPGT = meshData;
            WAGT = new NAG(meshData.VirtualPinion);
            YAGT = new NAG(meshData.VirtualWheel);
        }

        public RPG BPGT { get; }

        public new NAG WAGT { get => (NAG)base.WAGT; set => base.WAGT = value; }

        public new NAG YAGT { get => (NAG)base.YAGT; set => base.YAGT = value; }

        public double UBO { get; set; }

        public double GVGT { get; set; }

        public BAP YUB { get; set; }

        public KlingelnbergFinishingMethods XVGT { get; set; }

        public double AVGT { get; set; }

        public double VXTT { get; set; }

        public double SPGT { get; set; }

        // The operating oil temperature: the sump temperature of the load case, which both gears carry.
        public double FVGT => WAGT.EQV;

        /// <summary>Effective face width.</summary>
        public double UVGT => BPGT.UVGT;

        /// <summary>Virtual gear ratio.</summary>
        public double EVGT => BPGT.EVGT;

        /// <summary>Mean spiral angle.</summary>
        public double JBO => BPGT.YHDT;

        /// <summary>Base helix angle of the virtual gears.</summary>
        public double CVGT => BPGT.BHDT;

        /// <summary>Transverse pressure angle of the virtual gears.</summary>
        public double DVGT => BPGT.VirtualPinion.DVGT;

        /// <summary>Transverse contact ratio.</summary>
        public double JVGT => BPGT.FYGT;

        /// <summary>Transverse contact ratio in the normal section.</summary>
        public double QVGT => BPGT.HTDT;

        /// <summary>Face contact ratio.</summary>
        public double RVGT => BPGT.ZHDT;

        /// <summary>Total contact ratio.</summary>
        public double KVGT => BPGT.JDDT;
    }
}
