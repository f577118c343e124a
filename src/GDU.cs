/*
 * Places one gear of a cylindrical gear mesh in a load distribution analysis and draws its
 * contacts with OpenTK. QVV turns a position along the mesh and a tooth offset into an angle, then
 * combines a transform at the gear's origin with one built from that angle. SVMT looks up the mesh
 * point for a position and applies QVV for each contact inside nested QVM.GVM scopes. It then
 * applies further GL rotations and a translation before the optional gold emphasis drawing.
 */
using System;
using System.Drawing;
using System.Xml;
using System.ComponentModel;


using System.Linq;

using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical gears load distribution analysis (mesh only).
    /// </summary>
    [DescriptionAttribute("Cylindrical Gear Load Distribution Analysis")]
    public sealed class GDU : PHU
    {
        /// <summary>
        /// Use this constructor for a new load distribution.
        /// </summary>
        public GDU(DZU gear, NDU settings) : base(gear, settings) { }

        /// <summary>
        /// Use this constructor for loading old analyses.
        /// </summary>
        public GDU(XmlElement element, JCU gear, NDU settings) : base(gear, settings) { WHV(element);}
        
        /// <summary>
        /// Narrows the base member to DZU; the explicit cast throws if the base holds any other
        /// type.
        /// </summary>
        public new DZU MFW {get { return (DZU)base.MFW; } }
        public new WRU UUGT { get { return (WRU)base.UUGT; } }
        public new NDU QTGT { get { return (NDU)base.QTGT; } }

        /// <summary>
        /// Not stored: each read passes this analysis to PCW on the settings' SAGT and casts the
        /// result to ALG.
        /// </summary>
        [ExpandableProperty("Rating")]
        public ALG SAGT { get { return (ALG)QTGT.SAGT.PCW(this); } }

        

        /// <summary>
        /// Half-way along the drawn tooth
        /// </summary>
        public override QZP JVV
        {
            get
            {
                // The start is the point MFW.HGL gives for UTGT; LQUG then moves it by half of
                // JRV.
                QZP point = MFW.HGL(UTGT);

                point = point.LQUG(MFW.JRV / 2);
                
                return point;
            }
        }

        public GCG NBQT { get { return (GCG)QTGT.NBQT.PCW(this); } }
        
        /// <summary>
        /// Height under sz(ii) at this particular location on the flank.
        /// </summary>
        public override BBP QVV
        (
            double position,
            GTU mesh,
            int toothOffset
        )
        {
            QZP origin = MFW.HGL(UTGT);
            BBP start = BBP.DEUG(ref origin);

            // The angle grows linearly with position, scaled by the QGRT ratio between the mesh's
            // DDGT and this one's; position 3 with ratio 0.5 adds 1.5 to the DYFT base angle.
            double angle = MFW.DYFT(0, UTGT) + position * mesh.DDGT.QGRT(DDGT);
            
            // +1 when mesh.XVV is zero and -1 otherwise, flipping the direction of the correction
            // below.
            int sign = mesh.XVV == 0 ? 1 : -1;
            
            // Only the gear that is the mesh's ITGT gets half of ZBV times CGM.CU at the mean of
            // LAFT.WTXT; the other gear keeps its angle.
            if (this == mesh.ITGT)
            {
                angle -= MFW.ZBV * sign
                    *
                    CGM.CU
                    (
                        MFW,
                        OverridableBase<double>.TGUG(((QYU)mesh.MFW).LAFT.WTXT.MeanAverage)
                    )
                    / 2;
            }

            if (MFW.AGY) angle -= MFW.WYRT;

            // Each tooth of offset adds one YYRT step, so offset 2 adds 2*YYRT and offset 0
            // changes nothing.
            angle += toothOffset * MFW.YYRT;
            
            BBP rotation = BBP.TEUG(angle);

            return BBP.SOIT(start, rotation);
        }
        
        public void SVMT
        (
            RDU mesh,
            TOM target,
            double position,
            bool selected,
            bool emphasised,
            GRM display
        )
        {
            // The cast throws if DIQT returns anything other than an FDU.
            FDU meshPoint = (FDU)mesh.DIQT(position);

            // From here on, the mesh point's KLV replaces the caller's position in every QVV call.
            position = meshPoint.KLV;

            // Each QVM.GVM scope is disposed when its using block ends, even on an exception, so
            // it brackets one contact's work or the whole drawing.
            using (new QVM.GVM())
            {
                foreach (PDU contact in meshPoint.SPQT.Cast<PDU>())
                {
                    using (new QVM.GVM())
                    {
                        // Height under sz(ii) at this particular location on the flank.
                        QVM.HG(QVV(position, mesh, contact.MWV(this))); 
                                                
                        // Unselected contacts are drawn, with NIQT output added when EFAT is set;
                        // a selected one draws PVQT only when emphasised, AXQT holds,
                        // UUGT.MFRT(MFW) holds and QLV is zero.
                        if (!selected)
                        {
                            contact.XVQT(this, display, target, selected, emphasised);
                            if (display.EFAT) 
                                QVM.BD(mesh.NIQT(this, display.OFAT));
                        }
                        else if (selected && emphasised && mesh.AXQT && mesh.UUGT.MFRT(MFW) && mesh.QLV == 0)
                            contact.PVQT(this, display);
                    }
                }

                // After the loop, the transform for tooth offset 0 is applied in the outer scope
                // for the drawing that follows.
                QVM.HG(QVV(position, mesh, 0));

                if (display.QFAT && !selected && mesh.CAQT(this))
                    JXQT(meshPoint, display);
                
                // GL.Rotate takes degrees, so the angles are converted; the rotations here and
                // below are about the z axis.
                if (MFW.AGY) OpenTK.Graphics.OpenGL.GL.Rotate(MFW.WYRT.ToDegrees(), 0, 0, 1);

                OpenTK.Graphics.OpenGL.GL.Rotate((-MFW.DYFT(0, UTGT)).ToDegrees(), 0, 0, 1);
                // Shifts by half of JRV along z.
                OpenTK.Graphics.OpenGL.GL.Translate(0, 0, MFW.JRV / 2);

                if (selected && emphasised)
                {
                    // The alpha comes from display.BFAT, which FromArgb requires to lie between 0
                    // and 255.
                    Color colour = Color.FromArgb(display.BFAT, Color.Gold);

                    QVM.OG(colour, true);

                    MFW.TZRT(false).DKL();
                }
            }
        }
    }
}
