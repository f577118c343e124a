/*
 * Abstract base holding a conical gear set's micro-geometry settings: compound layer thickness,
 * NURBS interpolation grid sizes, report grid sizes for flank and fillet, the bending-deflection
 * option, single tooth stiffness and contact chart output. Every property setter stores its value
 * and then calls OnChanged, and the short-named read-only properties forward to these same
 * settings. invalidReportableProperties hides settings that the current options make irrelevant.
 * updateStatus either marks the configuration as not needed in bevel manufacturing mode or merges
 * each gear configuration's status. PTV picks the analysis object to build from the gear set mode.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[Description("Conical Set Micro Geometry Config Base")]
	public abstract class OTD : CKG
	{
		/// <summary>
		/// Report grid sizes. The protected constructor writes these fields directly, while the
		/// public setters keep them within 5 to 100.
		/// </summary>
		[XmlForSerialisation("NumberOfRowsForGrid")]
		private int m_NumberOfRowsForFlankGrid;

		[XmlForSerialisation("NumberOfColsForGrid")]
		private int m_NumberOfColsForFlankGrid;

		[XmlForSerialisation("NumberOfRowsForFilletGrid")]
		private int m_NumberOfRowsForFilletGrid;

		[XmlForSerialisation("deflectionFromBendingOption")]
		private CALLEMEX.Gears.DeflectionFromBendingOption m_Def_From_Bending_Option;

		[XmlForSerialisation("writeContactChartToFileAfterSolve")]
		private bool m_Write_To_File_After_Solve;

		/// <summary>
		/// Default separation for TCA contact display, used until a setter or deserialisation
		/// replaces it.
		/// </summary>
		[XmlForSerialisation("CompoundLayerThickness")]
		private double m_Compound_Layer_Thickness = 1E-05;

		/// <summary>
		/// Field initialisers run before any constructor body, so 50 holds unless a constructor or
		/// deserialisation replaces it; VTD's grid constructor sets U to 9 and V to 5.
		/// </summary>
		[XmlForSerialisation("numberOfUPointsForInterpolatedSurface")]
		protected int m_Number_Of_U_Points_For_Interpolated_Surface = 50;

		[XmlForSerialisation("numberOfVPointsForInterpolatedSurface")]
		protected int m_Number_Of_V_Points_For_Interpolated_Surface = 50;

		[XmlForSerialisation("fileLocationForContactChart")]
		private string m_File_Location_For_Contact_Chart = "C:\\Temp";

		/// <summary>
		/// The default matches the described 14 N/µm per mm in SI units: 14 N/µm is 14e6 N/m, and
		/// dividing by 1e-3 m gives 1.4e10. Unlike the fields above, it carries no
		/// XmlForSerialisation attribute.
		/// </summary>
		private double m_Single_Tooth_Stiffness = 14E+09;

		/// <summary>
		/// Hides the base MFW with a typed view; the cast throws InvalidCastException if the owner
		/// is not an LNU.
		/// </summary>
		public new LNU MFW
		{
			get
			{
				return (LNU)base.MFW;
			}
		}

		/// <summary>
		/// The related configurations are those the owning set returns for bevel manufacturing
		/// mode.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<CKG> ITV
		{
			get
			{
				return MFW.ZSV(CALLEMEX.Gears.GearSetModes.BevelManufacturing);
			}
		}

		[Description("Sets the separation for which contact results are displayed in the TCA analysis results. This can be thought of as the thickness of the compound used to coat the gear teeth in an unloaded tooth contact patch test. This is also a control parameter in the calculation of machine settings using the CALLEMEX method.")]
		[Category("Analysis Settings (TCA)")]
		[Mast("Compound Layer Thickness", MeasurementType.Length)]
		public double Compound_Layer_Thickness
		{
			get
			{
				return this.m_Compound_Layer_Thickness;
			}
			// There is no range check here: any double, including zero or a negative value, is
			// stored and OnChanged is raised.
			set
			{
				this.m_Compound_Layer_Thickness = value;
				OnChanged();
			}
		}

		[Mast("Number of Points for Interpolated Surface U", MeasurementType.StringStringStringDictionary)]
		[Category("NURBS Surface Interpolation Grid")]
		[Description("Specifies the size of the grid which will be interpolated by the NURB. If using the CAGE Link this defines the number of points on the flank surface calculated using CAGE's calculation to construct the flank surface.")]
		public int NumberOfUPointsForSurfaceInterpolation
		{
			get
			{
				return this.m_Number_Of_U_Points_For_Interpolated_Surface;
			}
			set
			{
				this.m_Number_Of_U_Points_For_Interpolated_Surface = value;
				OnChanged();
			}
		}

		[Category("NURBS Surface Interpolation Grid")]
		[Mast("Number of Points for Interpolated Surface V", MeasurementType.StringStringStringDictionary)]
		[Description("Specifies the size of the grid which will be interpolated by the NURB. If using the CAGE Link this defines the number of points on the flank surface calculated using CAGE's calculation to construct the flank surface.")]
		public int NumberOfVPointsForSurfaceInterpolation
		{
			get
			{
				return this.m_Number_Of_V_Points_For_Interpolated_Surface;
			}
			set
			{
				this.m_Number_Of_V_Points_For_Interpolated_Surface = value;
				OnChanged();
			}
		}

		[Description("If this option is selected, the contact chart is written to the specified file location after solve. This is useful when running multiple analyses via the Parametric Study Tool or RUNNA.")]
		[Category("Analysis Settings (LTCA)")]
		[Mast("Write Contact Chart to File After Solve?")]
		public bool WriteContactChartToFileAfterSolve
		{
			get
			{
				return this.m_Write_To_File_After_Solve;
			}
			set
			{
				this.m_Write_To_File_After_Solve = value;
				OnChanged();
			}
		}

		[Category("Analysis Settings (LTCA)")]
		[Mast("File Location for Contact Chart")]
		public string FileLocationForContactChart
		{
			get
			{
				return this.m_File_Location_For_Contact_Chart;
			}
			set
			{
				this.m_File_Location_For_Contact_Chart = value;
				OnChanged();
			}
		}

		[Description("Specify how the deflection from bending is calculated in an LTCA analysis")]
		[Mast("Deflection From Bending Option", MeasurementType.StringStringStringDictionary)]
		[Category("Analysis Settings (LTCA)")]
		public CALLEMEX.Gears.DeflectionFromBendingOption Deflection_From_Bending_Option
		{
			get
			{
				return this.m_Def_From_Bending_Option;
			}
			set
			{
				this.m_Def_From_Bending_Option = value;
				OnChanged();
			}
		}

		[Category("Analysis Settings (LTCA)")]
		[Mast("Single Tooth Stiffness", MeasurementType.Density)]
		[Description("This is the stiffness used when the Deflection From Bending Option is set to Basic ISO. The default value is 14 N/um mm as suggested by ISO 10300.")]
		public double Single_Tooth_Stiffness
		{
			get
			{
				return this.m_Single_Tooth_Stiffness;
			}
			set
			{
				this.m_Single_Tooth_Stiffness = value;
				OnChanged();
			}
		}

		[Mast("Number of Rows for Flank Grid", MeasurementType.StringStringStringDictionary)]
		[Description("Number of rows of the tooth flank grid in the report. ")]
		[Category("Tooth Shape Reports")]
		public int FlankGridRows
		{
			get
			{
				return this.m_NumberOfRowsForFlankGrid;
			}
			set
			{
				// Inclusive range 5 to 100. For example, 4 and 101 throw, while 5 and 100 are
				// accepted. Because the throw comes before assignment, the old value stays and
				// OnChanged is not raised.
				if (value < 5)
				{
					throw new System.InvalidOperationException("Number of rows must be greater or equal to 5. ");
				}
				if (value > 100)
				{
					throw new System.InvalidOperationException("Number of rows cannot be greater than 100. ");
				}
				this.m_NumberOfRowsForFlankGrid = value;
				OnChanged();
			}
		}

		[Category("Tooth Shape Reports")]
		[Description("Number of columns of the tooth flank grid in the report. ")]
		[Mast("Number of Columns for Grid", MeasurementType.StringStringStringDictionary)]
		public int FlankGridColumns
		{
			get
			{
				return this.m_NumberOfColsForFlankGrid;
			}
			set
			{
				if (value < 5)
				{
					throw new System.InvalidOperationException("Number of columns must be greater or equal to 5. ");
				}
				if (value > 100)
				{
					throw new System.InvalidOperationException("Number of columns cannot be greater than 100. ");
				}
				this.m_NumberOfColsForFlankGrid = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Read-only aliases. Each one returns its public property at call time, so it reflects
		/// later setter changes.
		/// </summary>
		public double NIMT => Compound_Layer_Thickness;

		public int ZIMT => FlankGridColumns;

		public int BIMT => FlankGridRows;

		public int SIMT => FilletGridRows;

		public int VIMT => NumberOfUPointsForSurfaceInterpolation;

		public int OIMT => NumberOfVPointsForSurfaceInterpolation;

		public CALLEMEX.Gears.DeflectionFromBendingOption QLV => Deflection_From_Bending_Option;

		public double YIMT => Single_Tooth_Stiffness;

		public bool LIMT => WriteContactChartToFileAfterSolve;

		public string WIMT => FileLocationForContactChart;

		[Mast("Number of Rows for Fillet Grid", MeasurementType.StringStringStringDictionary)]
		[Category("Tooth Shape Reports")]
		[Description("Number of rows of the tooth fillet grid in the report. ")]
		public int FilletGridRows
		{
			get
			{
				return this.m_NumberOfRowsForFilletGrid;
			}
			set
			{
				if (value < 5)
				{
					throw new System.InvalidOperationException("Number of rows must be greater or equal to 5. ");
				}
				if (value > 100)
				{
					throw new System.InvalidOperationException("Number of rows cannot be greater than 100. ");
				}
				this.m_NumberOfRowsForFilletGrid = value;
				OnChanged();
			}
		}

		protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// A lazy iterator: the base entries come first, then Meshes every time, and the
				// two option checks below are evaluated only when a caller enumerates.
				foreach (Expression<GXL> item in base.invalidReportableProperties)
				{
					yield return item;
				}
				yield return () => this.Meshes;
				// Stiffness is only used by the Basic ISO bending option, so for any other option
				// it is reported as invalid.
				if (this.Deflection_From_Bending_Option != CALLEMEX.Gears.DeflectionFromBendingOption.BasicISO)
				{
					yield return () => this.Single_Tooth_Stiffness;
				}
				// The output folder only matters when writing after solve is enabled.
				if (!this.WriteContactChartToFileAfterSolve)
				{
					yield return () => this.FileLocationForContactChart;
				}
			}
		}

		protected override void updateStatus(HAL status)
		{
			// In bevel manufacturing mode the status is set to a not-needed message and the gear
			// statuses are not merged.
			if (MFW.IsBevelManufacturing())
			{
				PXL.SetLastExecuted(status, WXL.MicroGeometryNotNeededForManufacturingMode);
				return;
			}
			// Folds each gear configuration's status into the shared status object, in NTGT order.
			foreach (TKG gear in this.NTGT)
			{
				status.Update(gear.Status);
			}
		}

		protected override RKG PTV(LDU gP, CALLEMEX.Gears.GearSetModes mode)
		{
			// Manufacturing mode gets an EMD and every other mode an AGU. In both cases gP must be
			// a UUU or the cast throws.
			if (mode == CALLEMEX.Gears.GearSetModes.BevelManufacturing)
			{
				return new EMD(this, (UUU)gP);
			}
			return new AGU(this, (UUU)gP);
		}

		/// <summary>
		/// Parameter mapping: nV sets the flank grid rows, segments sets the flank grid columns and
		/// nU sets the fillet grid rows. The defaults give 7 rows, 9 columns and 7 fillet rows, all
		/// inside the setters' 5 to 100 range.
		/// </summary>
		protected OTD(LNU gS, int nU = 7, int nV = 7, int segments = 9)
			: base(gS, false)
		{
			this.m_NumberOfRowsForFlankGrid = nV;
			this.m_NumberOfColsForFlankGrid = segments;
			this.m_NumberOfRowsForFilletGrid = nU;
		}

		/// <summary>
		/// Assigns no fields itself, so beyond the field initialisers their values come from base
		/// construction.
		/// </summary>
		protected OTD(System.Xml.XmlElement xml, DCU gS)
			: base(xml, gS)
		{
		}
	}
}
