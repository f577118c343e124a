/*
 * Holds micro geometry for one face gear, typed as EIU within a ZAU set, and draws that gear with
 * OpenGL. The typed MFW and QTGT properties recast the base values. SVMT and PWKT both reach the
 * owning set through QTGT, and HYTT serves as this gear's index into set-wide data.
 */
using OpenTK.Graphics.OpenGL;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Face gear micro geometry modifications.
    /// </summary>
    [Description("Face Gear Micro Geometry")]
    public sealed class BAU : TKG
    {
        /// <summary>
        /// Create a gear micro geometry
        /// </summary>
        public BAU(EIU P, ZAU TT) : base(P, TT)
        {
        }

        /// <summary>
        /// Load a gear micro geometry.
        /// </summary>
        public BAU(System.Xml.XmlElement P, EIU TT, ZAU GT) : base(TT, GT)
        {
            // WHV receives the XML element only after the base constructor has run with the gear
            // and the set.
            WHV(P);
        }

        [System.ComponentModel.Browsable(false)]
        [ExpandableProperty("Face Gear")]
        public new EIU MFW   //this face gear
        {
            get
            {
                // The explicit cast throws InvalidCastException if the base holds anything other
                // than an EIU.
                return (EIU)base.MFW;
            }
        }

        public new ZAU QTGT      //the face gear set micro geometry that this gear belongs to.
        {
            get
            {
                return (ZAU)base.QTGT;
            }
        }

        public void SVMT(YAU P, bool TT, bool GT, GRM DT)
        {
            using (new QVM.GVM())
            {
                int i = P.MFW.UTGT(HYTT);

                // The placement of this gear is looked up in the set's MFW.LVRT, and only the LJIT
                // translation part of it is applied below.
                QLP VMatrix = QTGT.MFW.LVRT.RZO(MFW);

                GL.Translate(VMatrix.LJIT.IOA, VMatrix.LJIT.ROA, VMatrix.LJIT.QOA);

                // When MFW.VRL is false, the gear is also turned about the X axis by
                // QTGT.MFW.DWET, converted to degrees because GL.Rotate takes degrees.
                if (!MFW.VRL)
                {
                    GL.Rotate((float)UnitConversions.ToDegrees(QTGT.MFW.DWET), new OpenTK.Vector3(1.0F, 0.0F, 0.0f));
                }

                // Drawing happens only when both flags are set. The colour keeps gold's RGB but
                // takes its alpha from DT.BFAT, which must lie between 0 and 255 or FromArgb
                // throws.
                if ((TT && GT))
                {
                    var c = System.Drawing.Color.FromArgb(DT.BFAT, System.Drawing.Color.Gold);
                    QVM.OG(c, true);
                    MFW.VFV.DKL();
                }
            }
        }

        [ExpandableProperty("Micro Geometry",Promotable =true)]
        public new JQM PWKT
        {
            get
            {
                // Indexes the set's NTGT list by HYTT, and an index outside that list throws.
                return QTGT.PWKT.NTGT[HYTT];
            }
        }
    }
}
