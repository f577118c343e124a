using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.UtilityGUI.Databases;
using CALLEMEX.Utility;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[DescriptionAttribute("Micro Geometry Design Space Search")]
	public abstract class HEU : NMU<NDU, TEU>
	{
		#region Constants

		/// <summary>
		/// Format version constant.
		/// </summary>
		public const UVL ITM = (UVL)73;
		#endregion

		#region Fields

		/// <summary>
		/// Last selected mesh.
		/// </summary>
		private RDU selectedMesh;
		/// <summary>
		/// Last selected gear.
		/// </summary>
		private GDU selectedGear;
		/// <summary>
		/// Index into the filtered mesh list, not into JTGT directly; JJRT re-applies the same JDGT
		/// filter to the selected candidate so the same position picks the matching mesh in that
		/// candidate.
		/// </summary>
		private int selectedMeshIndex;
		/// <summary>
		/// Index into the selected mesh's gear list; QJRT uses it on the candidate's mesh, so it
		/// must stay in range for that mesh's NTGT.
		/// </summary>
		private int selectedGearIndex;
		/// <summary>
		/// If we are optimising all planetary meshes.
		/// </summary>
		private bool runAllPlanetaryMeshes;
		/// <summary>
		/// List of available meshes that the user can select from. Should generally be
		/// a list of exactly one mesh. The exception is when <see cref="runAllPlanetaryMeshes"/> is true
		/// which can results in a list of several meshes. 
		/// </summary>
		private List<RDU> meshes;
		/// <summary>
		/// List of gears from the selected mesh. The user has to manually pick a gear;
		/// if only one gear is in the list, this gear is automatically selected only.
		/// </summary>
		private List<GDU> gears;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="analysis"> Analysis</param>
		protected HEU(NDU analysis) => Analysis = analysis;
		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the STG monitor is enabled.
		/// </summary>
		/// <returns>
		/// True if a planet tooth or sun tooth is monitored, false otherwise.
		/// </returns>
		protected override bool OYV => AXQT;

		/// <summary>
		/// Gets a value indicating whether the STG monitor is enabled.
		/// </summary>
		/// <returns>
		/// True if a planet tooth or sun tooth is monitored, false otherwise.
		/// </returns>
		public bool AXQT => Analysis.JTGT.Any(mesh => mesh.AXQT);

		/// <summary>
		/// Gets or sets the load case analysis to optimise micro-geometry for.
		/// Must be reset to prompt all charts to be recalculated.
		/// </summary>
		[CALLEMEX.Utility.Property.ExpandablePropertyAttribute("Load Case / Duty Cycle")]
		public override NDU Analysis
		{
			get => UHM;
			set
			{
				// The previous analysis copy and its MFW are disposed before being replaced, so
				// nothing else may keep a reference to the old UHM.
				if (UHM != null)
				{
					UHM.MFW.Dispose();
					UHM.Dispose();
					UHM = null;
				}

				// The stored analysis is a copy made with STGT, never the caller's object; the
				// flag passes on whether any mesh of the incoming value has AXQT set.
				UHM = (NDU)value.STGT(value.JTGT.Any(mesh => mesh.AXQT));
				// The cached MHM and EHM are disposed and cleared so they are rebuilt against the
				// new analysis.
				MHM?.Dispose();
				EHM?.Dispose();
				EHM = null;
				MHM = null;
				onPropertyChanged();
			}
		}

		/// <summary>
		/// Gets a list of the optimisation candidate names.
		/// </summary>
		[NamedObjectList("Candidate Gear Sets")]
		public IReadOnlyList<VQM> HURT => CandidateDesignsToDisplay.Select(candidate => candidate.MBV.IKL).ToList();

		/// <summary>
		/// Gets a list of the optimisation candidate names.
		/// </summary>
		[NamedObjectList("All Candidate Gear Sets")]
		public IReadOnlyList<VQM> TURT => AllCandidateDesignsToDisplay.Select(candidate => candidate.MBV.IKL).ToList();

		/// <summary>
		/// Gets a list of the optimisation candidate names.
		/// </summary>
		public override IReadOnlyList<string> GBV(GGL<NMU<NDU, TEU>> optimisers)
		{
			// Names come from the first HEU among the given optimisers, read through its TURT
			// list.
			return ((ATL)optimisers.RFRG<HEU>().OFRG(x => x.TURT)).GPY;
		}

		/// <summary>
		/// Gets the candidate set of micro-geometry to optimise for.
		/// </summary>
		[CALLEMEX.Utility.Property.ExpandablePropertyAttribute("Selected Candidate Micro-Geometry")]
		public VQM EJRT
		{
			get
			{
				// Returns null whenever there is no candidate, no design or no IKL, so the getter
				// never throws on an empty selection.
				if (JMRT?.MBV?.IKL == null)
				{
					return null;
				}
				
				return JMRT.MBV.IKL;
			}
		}

		///<summary>
		/// Gets the selected load case / duty cycle mesh.
		/// </summary>
		public RDU JJRT
		{
			get
			{
				List<RDU> l;
				// The filter here must match the one VYV uses to build JTGT, otherwise
				// selectedMeshIndex points at a different mesh.
				if (CJRT)
				{
					l = JMRT.MBV.JTGT.Where(mesh => mesh.JDGT).ToList();
				}
				else
				{
					l = JMRT.MBV.UGGT.Where(mesh => mesh.JDGT).ToList();
				}

				// An index past the end of the candidate's mesh list gives null rather than an
				// exception.
				if (l.Count <= selectedMeshIndex)
				{
					return null;
				}

				return l[selectedMeshIndex];
			}
		}

		/// <summary>
		/// Gets the gear of <see cref="JJRT"/> that should be optimised for.
		/// </summary>
		public GDU QJRT => JJRT?.NTGT[selectedGearIndex];

		/// <summary>
		/// Gets or sets list of meshes to display.
		/// </summary>
		public List<RDU> JTGT { get => meshes; private set => meshes = value; }

		/// <summary>
		/// Gets or sets the mesh that is displayed.
		/// </summary>
		[SFL("Select Mesh")]
		public ListWithSelectedItem<RDU> RJRT
		{
			get
			{
				if (selectedMesh == null)
				{
					// Falls back to the first mesh, or null when JTGT is empty.
					selectedMesh = JTGT.FirstOrDefault();
				}

				return new ListWithSelectedItem<RDU>(selectedMesh, JTGT);
			}
			set
			{
				if (value != null)
				{
					// Changing the mesh always resets the gear to the first gear of the new mesh,
					// which needs at least one gear.
					selectedGear = value.SelectedItem.NTGT[0];
					selectedGearIndex = 0;
					selectedMesh = value.SelectedItem;
					selectedMeshIndex = JTGT.IndexOf(selectedMesh);
					// The gear list is replaced with the new mesh's gears, so KJRT then offers
					// only those.
					NTGT = selectedMesh.NTGT;
				}
				else
				{
					// A null selection keeps the mesh and only resets the gear to the first entry,
					// which throws if NTGT is null or empty.
					selectedGear = NTGT[0];
				}

				onPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the gears to display in the strength comparison charts.
		/// </summary>
		public List<GDU> NTGT { get => gears; private set => gears = value; }

		/// <summary>
		/// Gets or sets the gear that is displayed.
		/// </summary>
		[SFL("Select Gear")]
		public ListWithSelectedItem<GDU> KJRT
		{
			get
			{
				if ((selectedGear == null) && (NTGT != null))
				{
					selectedGear = NTGT.FirstOrDefault();
				}

				return new ListWithSelectedItem<GDU>(selectedGear, NTGT);
			}
			set
			{
				// A null value falls back to the first gear; the index is then taken from the list
				// so QJRT picks the same gear in a candidate.
				selectedGear = value != null ? value.SelectedItem : NTGT[0];
				selectedGearIndex = NTGT.IndexOf(selectedGear);
				onPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether all meshes in a planetary gear train are to be optimised.
		/// </summary>
		[SFL("Run All Planetary Meshes?")]
		public bool CJRT
		{
			get => runAllPlanetaryMeshes;
			set
			{
				runAllPlanetaryMeshes = value;
				// Toggling the flag re-runs the whole search synchronously, because the set of
				// meshes to optimise changes.
				VYV(TaskProgress.NullTaskProgress);
			}
		}

		#endregion

		/// <summary>
		/// Runs and processes the analysis.
		/// </summary>
		/// <param name="progress">TaskProgress to show progress on</param>
		public override void VYV(TaskProgress progress)
		{
			// The previous original-design candidate is cleared before a new one is built.
			IQV.XG(ref XHM);
			XHM = new TEU(BYV(), UHM.MFW.LVRT, this);
			XHM.MBV.Name = "Original Design";
			// WXW must run before filtering the meshes, because the filter reads JDGT.
			XHM.MBV.WXW(CJRT);
			if (CJRT)
			{
				JTGT = XHM.MBV.JTGT.Where(mesh => mesh.JDGT).ToList();
			}
			else
			{
				JTGT = XHM.MBV.UGGT.Where(mesh => mesh.JDGT).ToList();
			}

			// With no meshes to optimise, the method returns early and base.VYV is not run.
			if (JTGT.Count == 0)
			{
				return;
			}

			string message = "Clearing Candidates";
			selectedMesh = JTGT[0];
			NTGT = selectedMesh.NTGT;
			// Without a strategy, the mesh and gear lists are set up but no candidates are
			// generated.
			if (DesignSpaceSearchStrategy == null)
			{
				return;
			}

			// Using CreateNewTask here messes up the Error/Status checks (December 2019)
			ProgressTreeWindow.StartOnMainWindow(message, ProcessCandidates);
			using (TaskProgress progressTask = progress.CreateNewTask("", 1, false))
			{
				List<PGN<NDU>> newSetters = DesignSpaceSearchStrategy.VYV<NDU, VQM>(progressTask, CreateCandidateDesign, design => design.MFW.IKL, design =>
				{
					// Rejected designs and their MFW are disposed here, so the search must not
					// keep them.
					design.MFW.Dispose();
					design.Dispose();
				});

				IEnumerable<ATL> newSetVars = newSetters.Select(setter => setter.BFUG); 
				List<string> sectionNames = GURT(newSetVars);

				// sectionNames is indexed by group position, so GURT must return one name per
				// distinct YFUG in the same order that GroupBy yields them.
				DURT(newSetters.GroupBy(setter => setter.YFUG).Select((group, index) =>
					new WEU<NDU>(sectionNames[index], (OEV)group.Key, group)).OrderBy(search => search.Name));
			}

			base.VYV(progress);
		}

		/// <summary>
		/// Resets any loads that are to be ignored.
		/// </summary>
		protected override void ZYV()
		{
		}

		/// <summary>
		/// Prepares the given design copy for optimisation.
		/// </summary>
		/// <param name="design">A design copy</param>
		protected override void TBV(NDU design)
		{
			// Each copy gets the same planetary flag as the original so its meshes are filtered
			// the same way.
			design.WXW(CJRT);
		}

		/// <summary>
		/// Creates a design space search candidate that contains the given design copy.
		/// </summary>
		/// <param name="design">A design copy</param>
		/// <returns>A candidate design.</returns>
		protected override TEU SYV(NDU design)
		{
			return new TEU(design, UHM.MFW.LVRT, this);
		}

		/// <summary>
		/// Validates a design space search candidate and shows an error or warning
		/// messages if it is invalid.
		/// </summary>
		/// <param name="design">Candidate design</param>
		/// <param name="logger">Knowable object for logging errors.</param>
		/// <returns>True if the design is valid, false otherwise.</returns>
		protected override bool HBV(NDU design, object logger)
		{
			// When EHGT on the design's MFW returns true, the method returns true after reporting,
			// otherwise false.
			if (design.MFW.EHGT())
			{
				// Validation can run on several threads; locking the shared logger keeps ZMRT.Add
				// and TERT serialised.
				lock (logger)
				{
					var Status = ((CALLEMEXObjectBase)design.MFW).Status;
					// The message severity is Error when the status reports EHGT, otherwise
					// Warning.
					var str = Status.WOY(Status.EHGT ? StatusItemSeverity.Error : StatusItemSeverity.Warning, true);
					ZMRT.Add(str);
					TERT(design);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the action used to reset the charts.
		/// </summary>
		[SFL("Reset Charts")]
		public override JOV LYV => new JOV("Reset", ResetCharts) { DLQG = "Resetting Charts" };

		/// <summary>
		/// Gets an option to add a new chart to the list of charts to show.
		/// </summary>
		[SFL("Add Chart")]
		public override FOV WYV => new FOV(AddChart, "Add");

		/// <summary>
		/// Gets the name of the charts to show in the GUI.
		/// </summary>
		public override string Name => "Micro Geometry Design Space Search";

		/// <summary>
		/// Gets the name of the charts to show in the GUI.
		/// </summary>
		[SFL("Name")]
		public string FJRT
		{
			get
			{
				if (Analysis == null || VURT == null)
				{
					return Name;
				}

				// The label joins the load case name and the micro-geometry name, for example "LC1
				// - Base MG".
				return Analysis.SAGT.Name + " - " + VURT.MBV.VHV.Name;
			}
		}

		/// <summary>
		/// Gets the value to use to disable a property row input control.
		/// </summary>
		/// <param name="optimiser">Optimiser to check</param>
		/// <returns>A value to use to disable a property row input control.</returns>
		protected override ATL DBV(TUN optimiser)
		{
			// For HDN, the check runs against the gear set VHV rather than the whole design.
			if (optimiser is HDN)
			{
				return ((QGN)optimiser).NORT.RPY(XHM.MBV.VHV, true);
			}

			return ((QGN)optimiser).NORT.RPY(XHM.MBV, true);
		}

		/// <summary>
		/// Gets the expressions used to compare micro-geometry design space searches.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (Expression<GXL> property in base.invalidReportableProperties)
				{
					yield return property;
				}

				// The gear selection is always part of the comparison.
				yield return Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this), typeof(HEU).
					GetMethod("get_KJRT")));

				// The mesh selection is only compared when no candidate is selected.
				if (JMRT == null)
				{
					yield return Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this), typeof(HEU).
						GetMethod("get_RJRT")));
				}

				// The planetary flag is compared only when CSTT on the original design is empty.
				if ((XHM != null) && (XHM.YERT != null) && (!XHM.YERT.CSO.CDGT.CSTT.Any()))
				{
					yield return Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.
						Constant(this), typeof(HEU).GetMethod("get_CJRT")), typeof(object)));
				}
			}
		}

		/// <summary>
		/// Gets the name of the comparison report for testing.
		/// </summary>
		/// <returns>The name of the comparison report for testing.</returns>
		protected override string YYV()
		{
			return XHM.MBV.MFW.IKL.Name;
		}
		#region Methods

		/// <summary>
		/// Processes and adds the results to the candidates list.
		/// </summary>
		/// <param name="progress">TaskProgress used to track progress</param>
		private void ProcessCandidates(TaskProgress progress)
		{
			UBV(progress);
		}

		/// <summary>
		/// Makes a new candidate variable set object.
		/// </summary>
		/// <returns>A candidate variable set object.</returns>
		private NDU CreateCandidateDesign()
		{
			return BYV();
		}

		/// <summary>
		/// Recreates the list of charts to show.
		/// </summary>
		/// <param name="progress">Progress reporter</param>
		private void ResetCharts(TaskProgress progress)
		{
			using (TaskProgress resetTask = progress.CreateNewTask("Resetting Charts", 3, false))
			{
				// Each existing chart is disposed before the list is replaced, so their resources
				// are released.
				using (TaskProgress removeTask = resetTask.CreateNewTask("Removing Charts", GHM.Count, true))
				{
					foreach (MJU<NDU, TEU> item in GHM)
					{
						item.Dispose();
						removeTask.IncrementProgress();
					}
				}

				GHM = new List<MJU<NDU, TEU>>();
				if (DesignSpaceSearchStrategy != null)
				{
					using (TaskProgress addTask = resetTask.CreateNewTask("Adding Charts From Strategy",
						DesignSpaceSearchStrategy.EAUG.Count, true))
					{
						foreach (WGN chart in DesignSpaceSearchStrategy.EAUG)
						{
							GHM.Add(new GEU(chart, this));
							addTask.IncrementProgress();
						}
					}
				}

				// If the strategy supplies no charts, one default chart is added so there is
				// always something to show.
				if (GHM.Count == 0)
				{
					GHM.Add(new GEU(this));
					FURT();
					XURT();
				}

				// Runs after the chart list is rebuilt, so it sees the new charts.
				AURT(resetTask);
				onPropertyChanged();
			}
		}

		/// <summary>
		/// Adds a new chart to the list of charts to show.
		/// </summary>
		private void AddChart()
		{
			GHM.Add(new GEU(this));
			onPropertyChanged();
		}

		#endregion
	}
}
