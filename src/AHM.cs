/*
 * Presents one cylindrical gear as it runs in one mesh. Each property asks the gear for a value
 * given the mesh, or asks the mesh for a value given the gear, so the pair of references is the
 * only state held. The specific sliding chart, the name and the diameter wrappers are built anew
 * on every read from those two references.
 */
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using System;
using EYM = CALLEMEX.Gears.GearDesigns.Cylindrical.Gear;
using ComponentModel = System.ComponentModel;
using XmlElement = System.Xml.XmlElement;
using XmlDocument = System.Xml.XmlDocument;
namespace CALLEMEX
{
    [ComponentModel.Description("Cylindrical Meshed Gear")]
	public sealed class AHM : HDV
	{
		readonly DZU gear;
		readonly QYU mesh;
        /// <summary>
        /// Both references are kept as given and never replaced. Every property goes back to them
        /// on each call, so no result is cached here.
        /// </summary>
        public AHM(DZU gear, QYU mesh)
        {
            this.gear = gear;
            this.mesh = mesh;
        }
		[ComponentModel.Description("The ratio of sliding velocity at the active tip diameter to the velocity of the pitch circles. This is calculated according to equation 111 of ISO 21771:2007.")]
        public double GZFT => gear.GZFT(mesh);
        public double IMUT => gear.IMUT(mesh);
        [RWV]
        public CALLEMEX.UtilityGUI.Charts.Chart2dDefinition CAFT
        {
            get
            {
                // The chart is rebuilt on every read. The gear's sliding curve for this mesh is
                // sampled at 100 points. Each point's x value is mapped by ConvertSlidingPoint
                // before plotting, and its y value is kept as given.
                var chart = new UtilityGUI.Charts.Chart2dDefinition("Specific Sliding for " + Name);
                chart.AddSeriesData(gear.Name,
                    gear.ZLFT(mesh, 100).Select(ConvertSlidingPoint));
                chart.XAxis.Measurement = YDM.LYY.MWXT.Type;
                chart.YAxis.Measurement = MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless;
                chart.XAxis.Title = YDM.LYY.GWXT + " on " + gear.Name;
                chart.YAxis.Title = "Specific Sliding";
                chart.FillWidth = true;
                return chart;
            }
        }

        public double ZDL => mesh.QAFT(gear);
        /// <summary>
        /// Divides the gear's JRV by the ZDL that the mesh gives for this gear. Under double
        /// division a ZDL of zero gives infinity, or NaN when JRV is also zero.
        /// </summary>
        public double WQXT => gear.JRV / ZDL;
        public double YQXT => mesh.UVGT / gear.YDL;

        [ComponentModel.Description("ISO 21771:2007 Equation 60 divided by Normal Module")]
        public double BQXT => mesh.JAFT(gear);
        /// <summary>
        /// Half of the value that the gear reports for this mesh.
        /// </summary>
        public double TRXT => gear.VLFT(mesh) / 2;

        [ComponentModel.Description("Curvature radius at active tip diameter")]
        public double GVFT => gear.GVFT(mesh);

        [ComponentModel.Description(
             "The profile line length of the active tooth flank is calculated according to VDI 2736 Part 2. An approximated value of (2 x normal module) may be chosen instead from the settings.")]
        [ComponentModel.Category("Frictional Wear for Plastic Gear")]
        [SFL(
             "Profile Line Length of The Active Tooth Flank",
             "l<sub>Fl</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double BYUT => mesh.RXFT(gear);

        /// <summary>
        /// Joins the gear and mesh names. For example, gear "Pinion" in mesh "Mesh 1" gives "Pinion
        /// in mesh Mesh 1", which also ends the chart title.
        /// </summary>
        public override string Name => gear.Name + " in mesh " + mesh.Name;
        [ComponentModel.Browsable(false)]
        public STM WSFT
        {
            get
            {
                // The gear's diameter for this mesh passes through CGM.DD before STM.EGO wraps it
                // with the gear. YSFT follows the same steps with FBFT in place of KBFT.
                var diameter = CGM.DD(gear, gear.KBFT(mesh));
                return STM.EGO(gear, diameter);
            }
        }
        [ComponentModel.Browsable(false)]
        public STM YSFT
        {
            get
            {
                var diameter = CGM.DD(gear, gear.FBFT(mesh));
                return STM.EGO(gear, diameter);
            }
        }
        
        [ComponentModel.Browsable(false)]
        [ComponentModel.Description("This is the greatest of the root form diameter and the diameter at which the mating gears tip form diameter would mesh with this gear.")]
        public STM GRXT=> gear.VBFT(mesh);
        [ComponentModel.Browsable(false)]
        [ComponentModel.Description("This is the least of the tip form diameter and the diameter at which the mating gear's root form diameter would mesh with this gear.")]
        public STM DRXT => gear.LBFT(mesh);

        UZP ConvertSlidingPoint(UZP point)
        {
            // Only the x value is mapped, first through CGM.MD and then through CGM.PD, both with
            // this gear. The sliding value ROA passes through unchanged.
            return new UZP(CGM.PD(gear, CGM.MD(gear, point.QOA)), point.ROA);
        }

        /// <summary>
        /// Adds BYUT to the invalid properties when the gear's VHUT flag is set. The base class
        /// entries are always yielded first.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
	        get
	        {
		        foreach (var item in base.invalidReportableProperties)
		             yield return item;

	             if (gear.VHUT)
	            {
		            yield return () => BYUT;
	            }
	        }
        }
    }
}
