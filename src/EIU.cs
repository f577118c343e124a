using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Face Gear Design.
    /// </summary>
    public abstract class EIU : JCU
    {
        protected EIU(DCU P) : base(P)
        {
        }

        protected EIU(DCU P, XmlElement TT) : base(P, TT)
        {
        }

        public double GQL { get; set; }
        public double ZDL { get; set; }
        public bool VRL { get; set; }
        public COM VFV { get; set; }

        public new TIU QTGT => (TIU)base.QTGT;

        private const string MaterialAttribute = "ISOMaterialName";

        private AHD material;

        /// <summary>ISO material</summary>
        public AHD FYUT
        {
            get => material ?? (material = VHD.Instance.AFV);
            set
            {
                material = value;
                onPropertyChanged();
            }
        }

        /// <summary>Reads the material that NTL writes.</summary>
        protected void LoadMaterial(XmlElement P)
        {
            string name = HRV.ReadAttribute<string>(P, MaterialAttribute);
            material = name == null ? null : VHD.Instance.FCV(name);
        }

        /// <summary>Writes the kind of face gear (which TIU.AHL reads back) and the material.</summary>
        public override void NTL(XmlElement P)
        {
            base.NTL(P);
            HRV.NT(P, "FaceGearType", VRL ? "Pinion" : "Wheel");
            HRV.NT(P, MaterialAttribute, FYUT.Name);
        }

        public override string RLO => "FaceGearDesign";

        /// <summary>Face gears are not graded by the accuracy standards of cylindrical gears.</summary>
        public override FEG STL => null;

        public override string CGV(CALLEMEX.Gears.GearFlanks P)
        {
            if (P == CALLEMEX.Gears.GearFlanks.FlankA)
            {
                return "Left";
            }
            if (P == CALLEMEX.Gears.GearFlanks.FlankB)
            {
                return "Right";
            }
            return "Worst";
        }

        public override QZP HGL(int P) => INFT(P).WOIT(-JRV / 2.0);

        /// <summary>Transverse module: the set's module, as the teeth are straight.</summary>
        protected override double EGL => QTGT.GBO;

        public override System.Collections.Generic.IEnumerable<TKG> QGL
        {
            get
            {
                if (QTGT.YWKT)
                {
                    yield return (TKG)QTGT.IKL.PCW(this, -1);
                }
            }
        }

        public override double RGL => JRV;

        public override double KGL => MGL;

        /// <summary>The second flank is seen from the other side, so its face width axis runs the other way.</summary>
        public override bool XGL(CALLEMEX.Gears.GearFlanks P) => P == CALLEMEX.Gears.GearFlanks.FlankB;

        /// <summary>The wheel of a mesh is seen from the other side, so its profile axis runs the other way.</summary>
        public override bool AGL(CCU P) => P != null && P.PTGT == this;

        /// <summary>
        /// Besides forgetting the calculated values, takes the reference diameter (module times
        /// teeth) and the pressure angle anew, as they follow the set's module and angles.
        /// </summary>
        public override void IOO()
        {
            base.IOO();
            ZDL = QTGT.GBO * SYO;
            GQL = JGL;
        }
    }
}
