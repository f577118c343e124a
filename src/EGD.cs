/*
 * Holds one result of a bevel machine-setting optimization and turns it into a report tree. It
 * keeps calculated and imported deviation grids for the concave and convex flanks, a residual
 * list, a setting list and, set after construction through Variables, name/value pairs. The
 * constructor stamps the local time and picks the gear. Residual statistics are derived on demand
 * from the residual list. CreateReport writes a results section, a deviations section for each
 * flank that has an imported grid, and a machine-settings table. Variables must be set before
 * CreateReport, or reading its Count throws.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using VariableData = System.Collections.Generic.List<System.Tuple<string, double>>;

#endregion

namespace CALLEMEX
{
	[Description("Bevel Machine Setting Optimization Result")]
	public sealed class EGD
	{
		private readonly DateTime _executionTime;
		private readonly JGD _calculatedConcave;
		private readonly JGD _importedConcave;
		private readonly JGD _calculatedConvex;
		private readonly JGD _importedConvex;
		private readonly QMD _task;
		private readonly List<double> _deviations;
		private readonly List<IUN> _settings;
		private readonly bool _rootLine;
		private RNU _gear;
		private VariableData _variables;

		public EGD(QMD task, JGD calculatedConcave, JGD importedConcave, JGD calculatedConvex, JGD importedConvex, List<double> deviations, List<IUN> settings, bool rootLine)
		{
			_task = task;
			_settings = settings;
			// Add the current time to the results.
			_executionTime = DateTime.Now;
			_calculatedConcave = calculatedConcave;
			_importedConcave = importedConcave;
			_calculatedConvex = calculatedConvex;
			_importedConvex = importedConvex;
			_deviations = deviations;
			_rootLine = rootLine;
			// If either calculated flank is missing, the gear comes from the first entry of
			// task.PTET; otherwise it comes from task.MIMT.
			Gear = calculatedConcave == null || calculatedConvex == null
				? task.PTET[0].MFW
				: task.MIMT.MFW;
		}

		public RNU Gear
		{
			get { return _gear; }
			set { _gear = value; }
		}
		public VariableData Variables
		{
			get { return _variables; }
			set { _variables = value; }
		}

		public QMD Task
		{
			get { return _task; }
		}

		#region task result properties
		/// <summary>
		/// There is no null check here, unlike the imported getters, so this requires a calculated
		/// concave flank.
		/// </summary>
		public double[,] CalculatedConcaveDeviations
		{
			get { return _calculatedConcave.PostFlankGrid; }
		}

		/// <summary>
		/// This returns null when no concave flank was imported, and CreateReport then leaves out
		/// the concave deviations section.
		/// </summary>
		private double[,] ImportedConcaveDeviations
		{
			get { return _importedConcave == null ? null : _importedConcave.PostFlankGrid; }
		}

		public double[,] CalculatedConvexDeviations
		{
			get { return _calculatedConvex.PostFlankGrid; }
		}

		private double[,] ImportedConvexDeviations
		{
			get { return _importedConvex == null ? null : _importedConvex.PostFlankGrid; }
		}

		[SFL("Sum of Squared Residuals", MeasurementType.Unknown, UseRounding = false)]
		public double SumOfSquaredResiduals
		{
			// Each residual is squared and summed. For example, [0.1, -0.2] gives 0.01 + 0.04 =
			// 0.05, and an empty list gives 0.
			get { return _deviations.Cast<double>().Select(x => x * x).Sum(); }
		}

		[SFL("Maximum Absolute Residual", MeasurementType.Unknown, UseRounding = false)]
		public double MaximumAbsoluteResidual
		{
			// This is the largest magnitude, so [0.1, -0.3] gives 0.3. An empty residual list
			// makes Max throw InvalidOperationException.
			get { return _deviations.Max(Math.Abs); }
		}

		#endregion

		public PRE CreateReport()
		{
			PRE root = new PRE();
			root.AXPT("Calculation Results", 4);
			// QEV.UG generates this object's property rows under root. Each row then gets a
			// trailing empty cell with arguments 2 and 1.
			IEnumerable<BRE> resultRows = QEV.UG<EGD>(root, false, new EGD[] { this });
			foreach (BRE resultRow in resultRows)
			{
				resultRow.FAPT(new WRE(String.Empty, 2, 1));
			}
			root.FGO(new BRE(new WRE[]
							{
								new WRE("Constrain Root Line", 1, 1),
								new WRE(_rootLine, 1, 1),
								new WRE(String.Empty, 2, 1)
							}));
			// Each section opened with AXPT or IXPT is closed by a matching JXPT call before the
			// next one opens.
			root.JXPT();
			if (ImportedConcaveDeviations != null)
			{
				root.IXPT("Deviations Concave", 4);
				{
					AddRowWithHeader(root, "Imported Deviations", "Calculated Deviations");
					// The imported grid is passed first and the calculated one second, matching
					// the header order.
					QEV.UG<JGD>(root, false, new JGD[] { ImportedConcave, CalculatedConcave });
				}
				root.JXPT();
			}
			if (ImportedConvexDeviations != null)
			{
				root.IXPT("Deviations Convex", 4);
				{
					AddRowWithHeader(root, "Imported Deviations", "Calculated Deviations");
					QEV.UG<JGD>(root, false, new JGD[] { ImportedConvex, CalculatedConvex });
				}
				root.JXPT();
			}
			root.IXPT("Machine Settings", 4);
			AddRowWithHeader(root, "Nominal Machine Settings", "Calculated Machine Settings");

			// _settings is indexed with the same i as _variables, so it needs at least as many
			// entries. Each row holds the variable's name and value, then the setting's values.
			for (int i = 0; i < _variables.Count; i++)
			{
				BRE child = new BRE();
				child.FAPT(_variables[i].Item1);
				child.FAPT(_variables[i].Item2);
				// Only DUN settings add their NT value before XT, so rows for DUN settings have
				// one more cell than the others.
				if (_settings[i] is DUN)
					child.FAPT((_settings[i] as DUN).NT);
				child.FAPT(_settings[i].XT);

				root.ONB(child);

			}
			root.JXPT();
			return root;
		}

		public DateTime ExecutionTime
		{
			get { return _executionTime; }
		}

		/// <summary>
		/// Adds a row of two YRE header cells, each created with arguments 2 and 1.
		/// </summary>
		private void AddRowWithHeader(PRE root, string firstHeader, string secondHeader)
		{
			YRE row1 = new YRE(firstHeader, 2, 1);
			YRE row2 = new YRE(secondHeader, 2, 1);
			BRE headerRow = new BRE(new WRE[] { row1, row2 });
			root.ONB(headerRow);
		}

		[ExpandableProperty("Calculated Deviations Convex")]
		public JGD CalculatedConvex
		{
			get { return _calculatedConvex; }
		}

		[ExpandableProperty("Imported Deviations Convex")]
		public JGD ImportedConvex
		{
			get { return _importedConvex; }
		}

		[ExpandableProperty("Calculated Deviations Concave")]
		public JGD CalculatedConcave
		{
			get { return _calculatedConcave; }
		}

		[ExpandableProperty("Imported Deviations Concave")]
		public JGD ImportedConcave
		{
			get { return _importedConcave; }
		}

		public override string ToString()
		{
			// Gear can be reassigned, and a null Gear makes this throw.
			return String.Format("Gear: {0}", this.Gear.Name);
		}
	}
}
