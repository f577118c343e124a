/*
 * Holds a gear set design as a list of gears whose meshes are derived from the gears' own mesh
 * lists, and builds the concrete design type from XML by looking up the element's name. Loading
 * runs in a fixed order: the design's properties, its setup group, the gears, the meshes (which
 * look gears up by ID), a full recalculation, then the subclass hooks. Saving writes the same
 * parts in the same order. Two FE model databases, one for LTCA models and one for TIFF models,
 * each keep an active item and are created on demand. Registered setups are told of every gear and
 * mesh change and of each recalculation, and each recalculation runs inside a property-changed
 * batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Reflection;
using CALLEMEX.Utility.Report;
using CALLEMEX.Utility.Translation;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX
{
    [Description("Gear Set Design")]
	public abstract class DCU : RCU, XYM, CYM, UBM, RYM, CLV, KNV, WPV
	{
		public const string GearSetDrawingCategory = "Gear Set Drawing";

		/// <summary>
		/// FE model databases are stored under one pair of tags per kind: FeModelsTag with
		/// ActiveFeModelTag for LTCA models, and the Tiff pair when forComplete is true. Reading
		/// and writing must pick the same pair.
		/// </summary>
		private const string FeModelsTag = "FeModels";

		private const string TiffFeModelsTag = "TiffFEModels";

		private const string ActiveFeModelTag = "ActiveFEModel";

		private const string ActiveTiffFeModelTag = "ActiveTiffFEModel";

		/// <summary>
		/// updateValidityMessage adds this message when a gear (JCU) fails an early-stop check; the
		/// mesh message below covers every other item.
		/// </summary>
		private static readonly TranslatableString0Parameters gearProblemMessage = (TranslatableString0Parameters)"A gear has a problem";

		private static readonly TranslatableString0Parameters meshProblemMessage = (TranslatableString0Parameters)"A mesh has a problem";

		/// <summary>
		/// Registry of live designs with their creation stack trace and time, filled only while
		/// debugTracking is set. Dispose removes a design unless KeepTrackedOnDispose is set.
		/// </summary>
		private static readonly APL<DCU> debugReferenceStacktracesAndCreationTime = new APL<DCU>("Gear Set Designs", true, true);

		/// <summary>
		/// Starts on only when YHW.RT reports the assembly type Development. DebugTrack can change
		/// it at run time, which affects only designs tracked afterwards.
		/// </summary>
		private static bool debugTracking = YHW.RT(CMV.HD) == AssemblyType.Development;

		public abstract WQU YSV();

		public abstract WQU BSV(XmlElement element);

		public abstract List<CKG> ZSV(GearSetModes mode);

		public abstract List<CKG> SSV(Type type);

		/// <summary>
		/// HHL and THL read and set the micro geometry a mode points at. GetInjection and
		/// RemoveInjection keep it pointing at a member of ZSV(mode), or at null.
		/// </summary>
		public abstract CKG HHL(GearSetModes mode);

		public abstract void THL(GearSetModes mode, CKG microGeometry);

		public abstract LDU GHL();

		public abstract LDU DHL(XmlElement element);

		public abstract CXG UHL(XmlElement element);

		public abstract CXG MHL(LDU loadDistribution);

		public abstract UXG EHL(string name);

		protected abstract void CHL(CKG microGeometry, GearSetModes mode);

		public abstract JCU AHL(XmlElement element);

		protected abstract CCU IHL();

		protected abstract void PHL(XmlElement e);

		public abstract HRG ZHL(UXG result);

		public abstract List<LYM> OptionsForDrawing(string drawing);

		public abstract VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions);

		public abstract List<string> AvailableDrawings { get; }

		public abstract List<LYM> OptionsForContinuousAnimatableDrawing(string drawing);

		public abstract VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions);

		public abstract List<string> AvailableContinuousAnimatableDrawings { get; }

		protected abstract JCU CTL();

		/// <summary>
		/// DYRT calls this with the clone IDs it received, which are -1 when none is given.
		/// </summary>
		protected abstract void IHL(JCU pinion, JCU wheel, int coneAndCylinderCurveCloneIDForPinion, int coneAndCylinderCurveCloneIDForWheel);

		/// <summary>
		/// A new design is named and tracked at once. The XML constructor below does neither, and
		/// leaves tracking to inflateIDsFromXML once the gears and meshes have been read.
		/// </summary>
		protected DCU()
		{
			this.Name = "Gear Set";
			// Property-change notifications go through EQV, whose handler is
			// invokePropertyChanged; BeginPropertyChangedBatch and EndPropertyChangedBatch act on
			// this same object.
			this.base_PropertyChanged = new EQV(new Action(this.invokePropertyChanged));
			this.TrackForDebugging();
		}

		protected DCU(XmlElement e)
        {
            this.base_PropertyChanged = new EQV(new Action(this.invokePropertyChanged));
            // Reads only the design's own properties from e. CreateObject reads the gears, meshes
            // and FE models afterwards.
            HRV.UG<DCU>(e, this);
        }

		public static bool KeepTrackedOnDispose
		{
			get
			{
				return DCU.keepTrackedOnDispose;
			}
			set
			{
				DCU.keepTrackedOnDispose = value;
			}
		}

		public event TRG PropertyChanged;

		public event DCU.MicroGeometryModifiedHandler MicroGeometryModified;

		public bool RecreateWhenLoaded
		{
			get
			{
				return this.recreateWhenLoaded;
			}
			set
			{
				this.recreateWhenLoaded = value;
			}
		}

		/// <summary>
		/// Shared FE-model-and-calculator context. When it is set, it supplies the mesh order, the
		/// gear order, the active-FE check and the required safety factors. Copies made by MJY
		/// share the same instance.
		/// </summary>
		public FQG LVRT
		{
			get
			{
				return this.feModelsAndCalculator;
			}
			set
			{
				this.feModelsAndCalculator = value;
			}
		}

		[BJV("DontPopupDialogs")]
		public bool DontPopupDialogsCheckbox
		{
			get
			{
				return this.dontPopupDialogs;
			}
			set
			{
				this.dontPopupDialogs = value;
			}
		}

		/// <summary>
		/// Valid only for exactly two gears; any other count throws before anything is built. MHL
		/// turns the load distribution from GHL into a result, and the speed, posw and normal load
		/// are applied to the first entry of its JTGT list.
		/// </summary>
		public CXG CreateAnalysisResult(double speed, double posw, double normalLoad)
		{
			CXG cxg;

			if (this.Gears.Count != 2)
			{
				throw new InvalidOperationException("Method only valid for gear pairs.");
			}
			LDU loadedDataDistributionFromMicroGeometryWithEdgeKernel = this.GHL();
			ORG oRG = loadedDataDistributionFromMicroGeometryWithEdgeKernel.Meshes[0];
			cxg = this.MHL(loadedDataDistributionFromMicroGeometryWithEdgeKernel);
			cxg.JTGT[0].UAGT(speed, posw, normalLoad);
			return cxg;
		}

		private void inflateFromXML(XmlElement e)
		{
			// A missing Gears element makes e["Gears"] null, and Cast then throws
			// ArgumentNullException. AHL creates one gear for each child element.
			foreach (XmlElement e2 in e["Gears"].Cast<XmlElement>())
			{
				this.AHL(e2);
			}
		}

		/// <summary>
		/// Must run after inflateFromXML, because each mesh is found or made from the gear IDs it
		/// names. A clone ID defaults to -1 when its CloneIDA or CloneIDB attribute is absent. An
		/// existing mesh that matches all four IDs is reused and filled in place; otherwise IHL
		/// makes a new one, and WHV then reads the element into it.
		/// </summary>
		private void inflateMeshesFromXML(XmlElement e)
		{
			foreach (XmlElement e2 in e["Meshes"].Cast<XmlElement>())
			{
				int pinionID = HRV.ReadAttribute<int>(e2, "PinionID");
				int wheelID = HRV.ReadAttribute<int>(e2, "WheelID");
				int coneAndCylinderCurveCloneIDForPinion;
				if (!HRV.VT<int>(e2, "CloneIDA", out coneAndCylinderCurveCloneIDForPinion))
				{
					coneAndCylinderCurveCloneIDForPinion = -1;
				}
				int coneAndCylinderCurveCloneIDForWheel;
				if (!HRV.VT<int>(e2, "CloneIDB", out coneAndCylinderCurveCloneIDForWheel))
				{
					coneAndCylinderCurveCloneIDForWheel = -1;
				}
				CCU ccu = this.getMesh(pinionID, wheelID, coneAndCylinderCurveCloneIDForPinion, coneAndCylinderCurveCloneIDForWheel);
				if (ccu == null)
				{
					ccu = this.IHL();
				}
				ccu.WHV(e2, this);
			}
		}

		/// <summary>
		/// Gears first, then meshes, then a full recalculation so that derived values reflect the
		/// loaded data.
		/// </summary>
		private void inflateImplDetailsFromXML(XmlElement e)
		{
			this.inflateFromXML(e);
			this.inflateMeshesFromXML(e);
			this.RecalculateAll();
		}

		/// <summary>
		/// Designs built from XML are tracked here, after all their parts have been loaded.
		/// </summary>
		private void inflateIDsFromXML(XmlElement e)
		{
			this.inflateImplDetailsFromXML(e);
			this.TrackForDebugging();
		}

		/// <summary>
		/// Reads the LTCA database first, then the TIFF one. Each call replaces the matching
		/// database and active model, with null when its element is missing.
		/// </summary>
		public void inflateFEModelsFrom(XmlElement e, TaskProgress progress)
		{
			this.inflateFEModelFrom(e, false, progress);
			this.inflateFEModelFrom(e, true, progress);
		}

		protected virtual void VSV(XmlElement e)
		{
		}

		public virtual void LSV(XmlElement e)
		{
		}

		/// <summary>
		/// True only when an LVRT context exists and its CSO is this very design, by reference
		/// comparison.
		/// </summary>
		public bool IsActiveFE
		{
			get
			{
				if (this.LVRT == null)
				{
					return false;
				}
				return this.LVRT.CSO == this;
			}
		}

		protected void inflateFEModelFrom(XmlElement e, bool forComplete, TaskProgress progress)
		{
			string itemTag = forComplete ? DCU.TiffFeModelsTag : DCU.FeModelsTag;
			string activeTag = forComplete ? DCU.ActiveTiffFeModelTag : DCU.ActiveFeModelTag;
			// With no element for this kind, both the database and the active model end up null
			// and overwrite whatever was held before.
			XmlElement xmlElement = e[itemTag];
			WQU gfg = null;
			GearSetFEModelDatabase dataBase = null;
			if (xmlElement != null)
			{
				try
				{
					dataBase = new GearSetFEModelDatabase(xmlElement, this, forComplete, progress);
					string name = HRV.ReadAttribute<string>(xmlElement, activeTag);
					gfg = dataBase[name];
				}
				catch (XmlReadException ex)
				{
					// A malformed database is reported through the document's error reporter and
					// does not abort the load. dataBase stays null if its constructor threw; if a
					// later step threw, it is kept with no active model.
					QTV errorReporter = HRV.HG(e.OwnerDocument);
					errorReporter.AG.QSRG(ex);
				}
			}
			// The database field is assigned before the active-model property, so the setter
			// registers a non-null model in the loaded database instead of creating a new empty
			// one.
			if (forComplete)
			{
				this.feModelsForComplete = dataBase;
				this.ActiveTiffFEModel = gfg;
				return;
			}
			this.feModels = dataBase;
			this.ActiveFEModel = gfg;
		}

		/// <summary>
		/// Records the current stack trace for this design only while DebugTrack is on.
		/// </summary>
		public void TrackForDebugging()
		{
			if (DCU.debugTracking)
			{
				DCU.debugReferenceStacktracesAndCreationTime.FGO(this, Environment.StackTrace);
			}
		}

		public static bool DebugTrack
		{
			get
			{
				return DCU.debugTracking;
			}
			set
			{
				DCU.debugTracking = value;
			}
		}

		public static void ClearDebugTrackedDesigns()
		{
			DCU.debugReferenceStacktracesAndCreationTime.BAL();
		}

		public static int DebugTrackedCount
		{
			get
			{
				return DCU.debugReferenceStacktracesAndCreationTime.Count<KeyValuePair<DCU, ValueTuple<string, DateTime>>>();
			}
		}

		public static IReadOnlyList<KeyValuePair<DCU, ValueTuple<string, DateTime>>> GetDebugTrackedDesigns()
		{
			return DCU.debugReferenceStacktracesAndCreationTime.HTKG();
		}

		/// <summary>
		/// Hook for subclasses to add XML to the design element. The base writes both FE model
		/// databases only when calculated data is requested, so a copy made without it carries no
		/// FE models.
		/// </summary>
		protected virtual void YGO(XmlElement e, bool includeCalculatedStuff)
		{
			if (includeCalculatedStuff)
			{
				this.writeFeModelsTo(e, false);
				this.writeFeModelsTo(e, true);
			}
		}

		/// <summary>
		/// Disposes both databases and clears the active fields directly. Because this bypasses the
		/// setters, no property invalidation is raised.
		/// </summary>
		public void ResetFeModels()
		{
			this.feModels?.Dispose();
			this.feModels = null;
			this.feModelsForComplete?.Dispose();
			this.feModelsForComplete = null;
			this.activeFEModel = null;
			this.activeTiffFEModel = null;
		}

		/// <summary>
		/// Writes nothing when the selected database is null. Otherwise the database goes under its
		/// tag, and the active model's name is stored as an attribute that inflateFEModelFrom looks
		/// up again. When no model is active, the database's DefaultItemName is stored instead.
		/// </summary>
		public void writeFeModelsTo(XmlElement e, bool forComplete)
		{
			GearSetFEModelDatabase yqu = forComplete ? this.feModelsForComplete : this.feModels;
			if (yqu != null)
			{
				WQU h = forComplete ? this.ActiveTiffFEModel : this.ActiveFEModel;
				string itemTag = forComplete ? DCU.TiffFeModelsTag : DCU.FeModelsTag;
				XmlElement xmlElement = HRV.WT(e, itemTag);
				yqu.ZHV(xmlElement, false);
				string tag = forComplete ? DCU.ActiveTiffFeModelTag : DCU.ActiveFeModelTag;
				HRV.NT(xmlElement, tag, h != null ? h.Name : yqu.DefaultItemName);
			}
		}

		/// <summary>
		/// The base class has no implementation detail to load and throws; subclasses that support
		/// loading override this method.
		/// </summary>
		public virtual CKG WSV(XmlElement microGeometryXml)
		{
			throw new InvalidOperationException("LoadGearSetImplementationDetailFrom not implemented");
		}

		/// <summary>
		/// Opens the file through an RQV serializer whose JG is set for the duration of the load.
		/// Both are disposed once the design has been built.
		/// </summary>
		public static DCU CreateObject(string filepath)
		{
			using (RQV xmlSerializer = new RQV(filepath, (Func<IEnumerable<string>, string>)null, ExternalFullFEFileOption.Include))
			{
				using (xmlSerializer.JG = new ZEV(filepath))
				{
					return DCU.CreateObject(xmlSerializer);
				}
			}
		}

		/// <summary>
		/// Builds from the first child node of the serializer's UD, which has to be the
		/// GearSetDesign element.
		/// </summary>
		public static DCU CreateObject(RQV e)
		{
			return DCU.CreateObject((XmlElement)e.UD.ChildNodes[0]);
		}

		public static DCU CreateObject(XmlDocument e)
		{
			return DCU.CreateObject((XmlElement)e.ChildNodes[0]);
		}

		/// <summary>
		/// Starts with the reference gear, found again in this set by its HYTT ID, at 1.0, and
		/// sweeps the meshes repeatedly. A gear gets a value only when exactly one of its mesh's
		/// two gears already has one. The loop ends when every gear has a value or a full sweep
		/// adds nothing, so gears not connected to the reference are left out of the dictionary.
		/// </summary>
		public Dictionary<JCU, double> CalculateGearSpeedsBaseOnFirstPinionSpeedVector(JCU referenceGear)
		{
			Dictionary<JCU, double> dictionary = new Dictionary<JCU, double>();
			dictionary[this.GetGearWithID(referenceGear.HYTT)] = 1.0;
			bool flag = true;
			while (flag && dictionary.Keys.Count != this.Gears.Count)
			{
				flag = false;
				foreach (CCU ccu in this.WheelPairs)
				{
					if (dictionary.Keys.Contains(ccu.ITGT) != dictionary.Keys.Contains(ccu.PTGT))
					{
						CCU ccu2 = referenceGear.QTGT.getMesh(ccu.ITGT.HYTT, ccu.PTGT.HYTT, -1, -1);
						// d divides the ZYW of the mesh with the same gear IDs in the set reached
						// through referenceGear.QTGT by this mesh's ZYW. The wheel takes 1/d and
						// the pinion takes d; for example, d = 2 gives a wheel 0.5 or a pinion
						// 2.0.
						double d = ccu2.ZYW / ccu.ZYW;
						flag = true;
						if (dictionary.Keys.Contains(ccu.ITGT))
						{
							dictionary[ccu.PTGT] = 1.0 / d;
						}
						else
						{
							dictionary[ccu.ITGT] = d;
						}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Equals QHL, which is true by default through calculateWithDeviationBasedLDD.
		/// </summary>
		public virtual bool MustBeSolvedIteratively
		{
			get
			{
				return this.QHL;
			}
		}

		/// <summary>
		/// Yields ten failure modes in a fixed order, with Overall last; the sequence is produced
		/// again on each enumeration.
		/// </summary>
		public static IEnumerable<FailureModes> AllFailures
		{
			get
			{
				yield return FailureModes.Contact;
				yield return FailureModes.Bending;
				yield return FailureModes.StaticContact;
				yield return FailureModes.StaticBending;
				yield return FailureModes.Scuffing;
				yield return FailureModes.Micropitting;
				yield return FailureModes.Wear;
				yield return FailureModes.ToothFlankFracture;
				yield return FailureModes.ToothInteriorFatigueFracture;
				yield return FailureModes.Overall;
			}
		}

		public virtual bool QHL
		{
			get
			{
				return this.calculateWithDeviationBasedLDD;
			}
			set
			{
				this.calculateWithDeviationBasedLDD = value;
			}
		}

		/// <summary>
		/// Mirrors QHL.
		/// </summary>
		public virtual bool isCalculationAllowed
		{
			get
			{
				if (!this.QHL)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Linear search of ZSV(mode) by exact, case-sensitive name. The first match wins, and null
		/// means there is none.
		/// </summary>
		public CKG GetMicroGeometryByNameAndMode(string name, GearSetModes mode)
		{
			CKG result;

			foreach (CKG ckg in this.ZSV(mode))
			{
				if (ckg.Name == name)
				{
					result = ckg;
					return result;
				}
			}
			result = null;
			return result;
		}

		/// <summary>
		/// Linear search of SSV(type) by HOO. The first match wins, and null means there is none.
		/// </summary>
		public CKG GetMicroGeometryByGuidAndMicroGeomType(Guid id, Type type)
		{
			CKG result;
			foreach (CKG ckg in this.SSV(type))
			{
				if (ckg.HOO == id)
				{
					result = ckg;
					return result;
				}
			}
			result = null;
			return result;
		}

		protected virtual CKG KHL(GearSetModes mode)
		{
			throw new InvalidOperationException("ImplementationDetail unknown for this gear set");
		}

		/// <summary>
		/// KHL builds the micro geometry, and the base version throws. The new one becomes the
		/// mode's HHL only if the mode has none, so an existing selection is kept.
		/// </summary>
		public CKG GetInjection(GearSetModes mode)
		{
			CKG ckg = this.KHL(mode);
			if (this.HHL(mode) == null)
			{
				this.THL(mode, ckg);
			}

			return ckg;
		}

		public static CKG StaticDuplicate(CKG micro)
		{
			CKG ckg = micro.VTV();
			return ckg;
		}

		/// <summary>
		/// CHL removes the injection first, so ZSV(mode) no longer lists it when a replacement is
		/// chosen: the first remaining entry, or null if none is left. The injection is disposed
		/// last, once nothing points at it.
		/// </summary>
		public void RemoveInjection(CKG injection, GearSetModes mode)
		{
			this.CHL(injection, mode);
			if (this.HHL(mode) == injection)
			{
				if (this.ZSV(mode).Count == 0)
				{
					this.THL(mode, null);
				}
				else
				{
					this.THL(mode, this.ZSV(mode)[0]);
				}
			}
			injection.Dispose();
		}

		public void HandleMicroGeoChanged(CKG micro)
		{
			// Holds only for a KKD that some gear, cast to DZU, has CSFT set for and references
			// through KSFT.FORT.LPFT. The DZU casts run only when micro is a KKD, because of the
			// short-circuit &&.
			bool flag = micro is KKD && this.Gears.Any((JCU c) => ((DZU)c).CSFT && object.ReferenceEquals(((DZU)c).KSFT.FORT.LPFT, micro));
			if (flag)
			{
				// A micro geometry in use by a gear triggers a full recalculation instead of the
				// MicroGeometryModified event.
				this.RecalculateAll();
				return;
			}

			if (this.MicroGeometryModified != null)
			{
				this.MicroGeometryModified(micro);
			}
		}

		public JRG CDGT { get => this.GearSetTransmissionErrorSetup; set => this.GearSetTransmissionErrorSetup = value; }

		[Browsable(false)]
		[ExpandableProperty("Transmission Properties (Gears)")]
		public JRG GearSetTransmissionErrorSetup
		{
			get
			{
				if (this.transmissionErrorSetup == null)
				{
					this.AssignTransmissionErrorSetup(new JRG());
				}
				return this.transmissionErrorSetup;
			}
			set
			{
				if (this.transmissionErrorSetup != value)
				{
					this.AssignTransmissionErrorSetup(value);
					this.RecalculateAll();
				}
			}
		}

		/// <summary>
		/// Does not write the field itself. It detaches this design from the previous setup with
		/// PWY and attaches it to the new one with FGO; a null setup only detaches it. Passing the
		/// current instance returns early.
		/// </summary>
		public void AssignTransmissionErrorSetup(JRG setup)
		{
			if (this.transmissionErrorSetup == setup)
			{
				return;
			}
			this.transmissionErrorSetup?.PWY(this);
			if (setup != null)
			{
				setup.FGO(this);
			}
		}

		internal JRG transmissionErrorSetup
		{
			get
			{
				return this.m_special_field_transmissionErrorSetup;
			}
			set
			{
				this.m_special_field_transmissionErrorSetup = value;
			}
		}

		/// <summary>
		/// FHL and XHL both copy through MJY; subclasses can override them to add type-specific
		/// steps.
		/// </summary>
		public virtual DCU FHL(bool includeCalculatedStuff = false)
		{
			return this.MJY(includeCalculatedStuff);
		}

		public virtual DCU XHL(bool includeCalculatedStuff)
		{
			return this.MJY(includeCalculatedStuff);
		}

		[WUL(ApiName = "Copy")]
		public DCU MJY(bool includeCalculatedStuff = false)
		{
			DCU result;
			using (RQV xmlSerializer = new RQV())
			{
				this.writeTo(xmlSerializer.UD, includeCalculatedStuff);
				result = this.MJY(xmlSerializer, includeCalculatedStuff);
			}
			return result;
		}

		public DCU MJY(RQV serializerOfOther, bool includeCalculatedStuff)
		{
			DCU gearSetDesign = DCU.CreateObject(serializerOfOther);
			// The new design has already attached to a setup read from the XML, if one was
			// written. It is moved onto this design's setup, and the setup it brought is disposed
			// unless it is that same instance.
			JRG ownGroup = gearSetDesign.transmissionErrorSetup;
			gearSetDesign.AssignTransmissionErrorSetup(this.GearSetTransmissionErrorSetup);
			if (ownGroup != this.GearSetTransmissionErrorSetup)
				ownGroup?.Dispose();
			// LVRT is shared by reference, not copied.
			gearSetDesign.LVRT = this.LVRT;
			if (includeCalculatedStuff)
			{
				// PG maps the design to the XML element it was read from, so the FE models that
				// writeTo put there can be read into the copy.
				XmlElement element = serializerOfOther.PG[gearSetDesign];
				gearSetDesign.inflateFEModelsFrom(element, TaskProgress.NullTaskProgress);
			}
			return gearSetDesign;
		}

		public static DCU CreateObject(XmlElement e)
		{
			// The document's serializer is fetched with HRV.HG and cast to RQV before BD is called
			// on it.
			RQV xmlSerializer = (RQV)(object)HRV.HG(e.OwnerDocument);
			xmlSerializer.BD();
			// VG picks the concrete subclass from the AllKnownElementNames table. A null result
			// skips every later step and is returned as is.
			DCU gearSetDesign = xmlSerializer.VG<DCU>(DCU.AllKnownElementNames, e);
			if (gearSetDesign != null)
			{
				// The setup group is read from its own child element, when one is present, before
				// the gears and meshes.
				if (e[JRG.USTT] != null)
					gearSetDesign.AssignTransmissionErrorSetup(new JRG(e[JRG.USTT]));
				// Gears, meshes, recalculation and debug tracking come first, then the subclass
				// hooks PHL, VSV and LSV in that order.
				gearSetDesign.inflateIDsFromXML(e);
				gearSetDesign.PHL(e);
				gearSetDesign.VSV(e);
				gearSetDesign.LSV(e);
			}
			return gearSetDesign;
		}

		/// <summary>
		/// Reads only the gears, without the mesh pass or the recalculation that CreateObject
		/// performs, and ends with FTL, which is a full recalculation unless overridden.
		/// </summary>
		public void inflateFromWithoutGeometryVerification(XmlElement e)
		{
			RQV xmlSerializer = (RQV)(object)HRV.HG(e.OwnerDocument);
			xmlSerializer.BD();
			this.inflateFromXML(e);
			this.FTL();
		}

		/// <summary>
		/// Reads only the meshes, so the gears they name have to be present already, and ends with
		/// FTL.
		/// </summary>
		public void inflateFromMeshesOnlyWithoutGeometryVerification(XmlElement e)
		{
			RQV xmlSerializer = (RQV)(object)HRV.HG(e.OwnerDocument);
			xmlSerializer.BD();
			this.inflateMeshesFromXML(e);
			this.FTL();
		}

		/// <summary>
		/// Reverse lookup in AllKnownElementNames by exact runtime type; a type not in the table
		/// throws. PWU appears under two keys, so it gets whichever of them the enumeration reaches
		/// first.
		/// </summary>
		public virtual string XmlName
		{
			get
			{
				foreach (KeyValuePair<string, DDV<XmlElement, DCU>> keyValuePair in DCU.AllKnownElementNames)
				{
					if (((GDV<Func<XmlElement, DCU>>)keyValuePair.Value).GT == base.GetType())
					{
						return keyValuePair.Key;
					}
				}
				throw new InvalidOperationException("Unknown Xml type for " + base.GetType().Name);
			}
		}

		/// <summary>
		/// Builds a new dictionary on every access. Each entry pairs a subclass type with a
		/// constructor that takes the XML element.
		/// </summary>
		public static Dictionary<string, DDV<XmlElement, DCU>> AllKnownElementNames
		{
			get
			{
				Func<Type, Func<XmlElement, DCU>, DDV<XmlElement, DCU>> flag = (Type type, Func<XmlElement, DCU> ctor) => new DDV<XmlElement, DCU>(type, ctor);
				return new Dictionary<string, DDV<XmlElement, DCU>>
				{
					{
						"CylindricalGearPairDesign",
						flag(typeof(PWU), (XmlElement element) => new PWU(element))
					},
					{
						"CylindricalGearSetDesign",
						flag(typeof(PWU), (XmlElement element) => new PWU(element))
					},
					{
						"CylindricalGearPlanetaryTrainDesign",
						flag(typeof(SDM), (XmlElement element) => new SDM(element))
					},
					{
						"StraightDiffBevelGearSetDesign",
						flag(typeof(StraightBevelDiffGearSet), (XmlElement element) => new StraightBevelDiffGearSet(element))
					},
					{
						"StraightBevelGearSetDesign",
						flag(typeof(DFU), (XmlElement element) => new DFU(element))
					},
					{
						"SpiralBevelGearSetDesign",
						flag(typeof(WFU), (XmlElement element) => new WFU(element))
					},
					{
						"ZerolBevelGearSetDesign",
						flag(typeof(ACU), (XmlElement element) => new ACU(element))
					},
					{
						"HypoidGearSetDesign",
						flag(typeof(UAU), (XmlElement element) => new UAU(element))
					},
					{
						"WormSetDesign",
						flag(typeof(LCU), (XmlElement element) => new LCU(element))
					},
					{
						"ConceptSetDesign",
						flag(typeof(QOU), (XmlElement element) => new QOU(element))
					},
					{
						"FaceSetDesign",
						flag(typeof(TIU), (XmlElement element) => new TIU(element))
					},
					{
						"KlingelnbergSpiralBevelSetDesign",
						flag(typeof(DXU), (XmlElement element) => new DXU(element))
					},
					{
						"KlingelnbergHypoidSetDesign",
						flag(typeof(KXU), (XmlElement element) => new KXU(element))
					}
				};
			}
		}

		/// <summary>
		/// Saves to a file through a temporary serializer. Calculated data is included by default
		/// here, unlike in MJY.
		/// </summary>
		public void writeTo(string fullPath, bool includeCalculatedStuff = true)
		{
			using (RQV xmlSerializer = new RQV("GearSetDesign.xml", false, true, (string)null, ExternalFullFEFileOption.Include))
			{
				this.writeTo(xmlSerializer.UD, includeCalculatedStuff);
				xmlSerializer.RD(fullPath, TaskProgress.NullTaskProgress);
			}
		}

		public void writeTo(XmlNode node)
		{
			this.writeTo(node, true);
		}

		/// <summary>
		/// Runs under writeToMutex so that concurrent writes of the same design do not interleave.
		/// Elements are written in the order CreateObject reads them: type name, properties, setup
		/// group, the subclass and FE data from YGO, then gears, then meshes.
		/// </summary>
		public void writeTo(XmlNode node, bool includeCalculatedStuff)
		{
			lock (this.writeToMutex)
			{
				XmlElement xmlElement = HRV.WT(node, "GearSetDesign");
				HRV.NT(xmlElement, "Type", this.XmlName);
				AUL.ET(xmlElement, this, false, (Type)null);
				// The set's design group (its lubricant, default materials and required safety factors).
				this.GearSetTransmissionErrorSetup.ZHV(xmlElement);
				this.YGO(xmlElement, includeCalculatedStuff);

				XmlElement xmlElement2 = HRV.WT(xmlElement, "Gears");
				foreach (JCU jcu in this.Gears)
				{
					jcu.ZHV(xmlElement2);
				}
				// Meshes come from WheelPairs, so a mesh is written once even though both of its
				// gears list it.
				XmlElement xmlElement3 = HRV.WT(xmlElement, "Meshes");
				foreach (CCU ccu in this.WheelPairs)
				{
					ccu.ZHV(xmlElement3);
				}
			}
		}

		/// <summary>
		/// Drops every PropertyChanged and MicroGeometryModified subscriber and passes NHL on to
		/// every setup.
		/// </summary>
		public override void NHL()
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged = null;
			}
			if (this.MicroGeometryModified != null)
			{
				this.MicroGeometryModified = null;
			}
			foreach (YRG yrg in this.GetOptimizationSetups())
			{
				yrg.NHL();
			}
		}

		/// <summary>
		/// Order matters. Setups go first, then meshes through LGL, then gears through PTL, since
		/// WheelPairs is built from the gears' mesh lists. OHL is the subclass hook. The FE
		/// databases are then disposed, the design detaches from its setup group, and it leaves the
		/// debug registry unless KeepTrackedOnDispose is set.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			this.LVRT = null;
			foreach (YRG yrg in this.GetOptimizationSetups())
			{
				yrg.Dispose();
			}
			foreach (CCU ccu in this.WheelPairs)
			{
				ccu.LGL();
			}
			foreach (JCU jcu in this.Gears)
			{
				jcu.PTL();
			}
			this.OHL();
			this.feModels?.Dispose();
			this.feModelsForComplete?.Dispose();
			this.transmissionErrorSetup?.PWY(this);
			if (!DCU.KeepTrackedOnDispose)
			{
				DCU.debugReferenceStacktracesAndCreationTime.PWY(this);
			}
		}

		public virtual void OHL()
		{
		}

		public void removeGear(JCU gear)
		{
			if (gear == null)
			{
				return;
			}
			// The meshes are copied to an array first, so removing them with LGL does not disturb
			// the loop over the gear's own list.
			foreach (CCU ccu in gear.JTGT.ToArray<CCU>())
			{
				ccu.LGL();
			}
			// The setups receive the gear together with ID -1; the gear is then recalculated
			// around, PTL runs, and FTL finishes the change.
			this.removeGear(gear, -1);
			this.RecalculateAll();
			gear.PTL();
			this.FTL();
		}

		/// <summary>
		/// Every setup receives the deleted mesh through QGGT.
		/// </summary>
		internal void notifyDeletion(CCU mesh)
		{
			foreach (YRG yrg in this.GetOptimizationSetups())
			{
				yrg.QGGT(mesh);
			}
		}

		/// <summary>
		/// An unknown ID gives null, which the overload above ignores.
		/// </summary>
		public void removeGear(int ID)
		{
			this.removeGear(this.GetGearWithID(ID));
		}

		/// <summary>
		/// Returns a copy taken under the lock, so callers can loop over it while setups are added
		/// or removed, including by the callbacks the loop triggers.
		/// </summary>
		public IReadOnlyList<YRG> GetOptimizationSetups()
		{
			lock (this.optimizerSetups)
			{
				return this.optimizerSetups.ToList<YRG>();
			}
		}

		public void AddGearOptimizationSetup(YRG setup)
		{
			lock (this.optimizerSetups)
			{
				this.optimizerSetups.Add(setup);
			}
		}

		public void RemoveGearOptimizationSetup(YRG setup)
		{
			lock (this.optimizerSetups)
			{
				this.optimizerSetups.Remove(setup);
			}
		}

		[NamedObjectList("Gears", DoNotInspectDerivedPropertyReturnTypes = true)]
		[Browsable(false)]
		public IReadOnlyList<JCU> NTGT => this.Gears;

		public List<CCU> JTGT => this.WheelPairs;

		public JCU GWRT(int P) => this.GetGearWithID(P);

		// The root gear of the set.
		public JCU YYTT => this.CTL();

		public JCU QDW(JCU P) => this.AddGear(P);

		public List<P> EWRT<P>() where P : CCU => this.getMeshes<P>();

		// A change to the design: everything is marked for recalculation.
		public void AWRT() => this.RecalculateAll();

		// KWRT opens a property-changed batch; RWRT(P) closes it, P true suppressing the notification.
		public void KWRT() => this.BeginPropertyChangedBatch();

		public void RWRT(bool P = false) => this.EndPropertyChangedBatch(P);

		public void XWRT(UpdateRequirements P, bool TT = true) => this.InvokeRecalculationRequired(P, TT);

		// Set while the design is being optimised.
		public bool VVRT { get; set; }

		// The set stands apart from its design group (a copy being tried): a change of centre distance is made on it directly.
		public bool WVRT { get; set; }

		public bool UYRT => this.IsDisjoint;

		public WQU MXQT
		{
			get => this.ActiveTiffFEModel;
			set => this.ActiveTiffFEModel = value;
		}

		// The active micro geometry has changed.
		public void LTV(CKG P) => this.HandleMicroGeoChanged(P);

		// The mesh between the gears with IDs P and TT, with their clone IDs GT and DT.
		public CCU FGGT(int P, int TT, int GT, int DT) => this.getMesh(P, TT, GT, DT);

		// Fixes the problems the set reports, only its errors when P is set.
		public void JHGT(bool P) => this.FixProblems(P);

		// The micro geometries of type T.
		public List<T> ITFT<T>() where T : CKG => this.SSV(typeof(T)).Cast<T>().ToList();

		// A new default micro geometry of the mode, injected when the set has none yet.
		public CKG XLRT(GearSetModes P) => this.GetInjection(P);

		// A setup (load case, rating or optimisation) joins or leaves the set's setups.
		public void MSTT(YRG P) => this.AddGearOptimizationSetup(P);

		public void ESTT(YRG P) => this.RemoveGearOptimizationSetup(P);

		// The LTCA FE model chosen from the set's FE model database.
		public DatabaseWithSelectedItem PWRT
		{
			get => this.FeModelNamesDB;
			set => this.FeModelNamesDB = value;
		}

		// Identifier for a new gear of the set.
		public int SLRT => this.NextGearID;

		// The setups that hold a load case, rating or optimisation of each gear of the set.
		public IEnumerable<YRG> YLRT() => this.GetOptimizationSetups();

		// The active LTCA FE model.
		public WQU UUGT
		{
			get => this.ActiveFEModel;
			set => this.ActiveFEModel = value;
		}

		// The group (shared settings) the design belongs to; the group sets it on joining and leaving.
		public JRG NLRT
		{
			get => this.transmissionErrorSetup;
			set => this.transmissionErrorSetup = value;
		}

		// Speed of each gear relative to gear P, to move a duty cycle onto another gear.
		public Dictionary<JCU, double> RLRT(JCU P) => this.CalculateGearSpeedsBaseOnFirstPinionSpeedVector(P);

		// The failure modes a metal gear set is rated for.
		public static IEnumerable<FailureModes> KLRT => DCU.AllFailures;

		// Whether the set's ratings give reliabilities, safety factors and damages; a set without a
		// rating method says no.
		public virtual bool JHL => true;

		// Whether the geometry comes from the Gleason CAGE link calculation (SHL); only conical sets
		// can take it.
		public virtual bool GTL => false;

		// Whether the geometry comes from imported KIMoS or GEMS data; only conical sets can take it.
		public virtual bool DTL => false;

		// The Gleason CAGE link gear set that GTL sets take their geometry from.
		public virtual GleasonGearSet SHL
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public IReadOnlyList<JCU> Gears
		{
			get
			{
				return this.gears;
			}
		}

		public void RemoveGearFromList(JCU g)
		{
			this.gears.Remove(g);
		}

		public void InsertGear(int index, JCU g)
		{
			this.gears.Insert(index, g);
		}

		/// <summary>
		/// Smallest non-negative ID not yet used, found by counting up: with gears 0, 1 and 3 it
		/// returns 2. Each step is a linear search of Gears.
		/// </summary>
		public int NextGearID
		{
			get
			{
				int num = 0;

				while (this.GetGearWithID(num) != null)
				{
					num++;
				}
				return num;
			}
		}

		/// <summary>
		/// Passes the mesh to every setup's JGGT and returns it unchanged.
		/// </summary>
		internal CCU ReturnNotifiedMesh(CCU result)
		{
			foreach (YRG yrg in this.GetOptimizationSetups())
			{
				yrg.JGGT(result);
			}
			return result;
		}

		protected internal JCU AddGear(JCU gear)
		{
			// LJV.CU makes the name unique against the current gears, with a space as separator
			// and current-culture comparison. A clashing name is replaced through the setter;
			// otherwise LTGT is called.
			string text = LJV.CU(gear.Name, this.Gears, ' ', StringComparison.CurrentCulture);
			if (gear.Name != text)
			{
				gear.Name = text;
			}
			else
			{
				gear.LTGT();
			}
			// The gear is in the list before the setups are told through MGGT.
			this.gears.Add(gear);
			foreach (YRG yrg in this.GetOptimizationSetups())
			{
				yrg.MGGT(gear);
			}
			return gear;
		}

		/// <summary>
		/// The setups are told first, while the gear is still in the list.
		/// </summary>
		protected void removeGear(JCU gear, int ID)
		{
			foreach (YRG yrg in this.GetOptimizationSetups())
			{
				yrg.EGGT(gear, ID);
			}
			this.gears.Remove(gear);
		}

		public JCU GetGearWithID(int ID)
		{
			// Returns the first gear with that HYTT ID, or null.
			return this.Gears.FirstOrDefault((JCU gear) => gear.HYTT == ID);
		}

		public JCU GetGearWithName(string name)
		{
			// Matches the exact Name or any name FBRT accepts; the first match wins.
			return this.Gears.FirstOrDefault((JCU gear) => gear.Name == name || gear.FBRT(name));
		}

		public CCU getMesh(BEG t)
		{
			return this.getMesh(t.P, t.TT, t.GT, t.DT);
		}

		/// <summary>
		/// Null when either ID has no gear. Otherwise the pinion's PYRT finds the mesh to the wheel
		/// for the given clone IDs.
		/// </summary>
		public CCU getMesh(int pinionID, int wheelID, int coneAndCylinderCurveCloneIDForPinion, int coneAndCylinderCurveCloneIDForWheel)
		{
			JCU gearWithID = this.GetGearWithID(pinionID);
			JCU gearWithID2 = this.GetGearWithID(wheelID);
			if (gearWithID == null || gearWithID2 == null)
			{
				return null;
			}
			return gearWithID.PYRT(gearWithID2, coneAndCylinderCurveCloneIDForPinion, coneAndCylinderCurveCloneIDForWheel);
		}

		public string exportAsOneLine
		{
			get
			{
				return this.internalName;
			}
			set
			{
				this.internalName = value;
			}
		}

		/// <summary>
		/// With an empty owner name the plain Name is used; otherwise the owner name alone takes
		/// its place.
		/// </summary>
		public override string FullName
		{
			get
			{
				if (this.exportAsOneLine == "")
				{
					return Name;
				}
				return this.exportAsOneLine;
			}
		}

		/// <summary>
		/// Joins the owner name and the design name: owner "Box" and Name "Gear Set" give "Box:
		/// Gear Set".
		/// </summary>
		[SFL("Long Name")]
		public string OYY
		{
			get
			{
				if (this.exportAsOneLine == "")
				{
					return Name;
				}
				return this.exportAsOneLine + ": " + Name;
			}
		}

		public int GearNumber
		{
			get
			{
				return this.gears.Count;
			}
		}

		public virtual bool ConceptModified
		{
			get
			{
				return this.SBRT();
			}
		}

		/// <summary>
		/// Gathers the meshes of every gear and removes duplicates, since a mesh appears in both of
		/// its gears' lists. A new list is built on every call.
		/// </summary>
		public List<CCU> WheelPairs
		{
			get
			{
				return this.Gears.SelectMany((JCU gear) => gear.JTGT).Distinct<CCU>().ToList<CCU>();
			}
		}

		public List<CCU> OrderedMeshes
		{
			get
			{
				return this.getMeshes<CCU>();
			}
		}

		/// <summary>
		/// Follows the order in LVRT.XHV when there is an LVRT and both the pair list and the
		/// resolved meshes match WheelPairs in count. Otherwise it falls back to WheelPairs order.
		/// Cast&lt;P&gt; throws if a mesh is not a P.
		/// </summary>
		protected List<P> getMeshes<P>() where P : CCU
		{
			List<CCU> wheelPairs = this.WheelPairs;
			if (this.LVRT != null)
			{
				List<BEG> tSET = this.LVRT.XHV;
				if (tSET.Count == wheelPairs.Count)
				{
					List<P> list = VUV.UG<CCU>(this.LVRT.XHV.Select(new Func<BEG, CCU>(this.getMeshWithPair<P>))).Cast<P>().ToList<P>();
					if (list.Count == wheelPairs.Count)
					{
						return list;
					}
				}
			}
			return wheelPairs.Cast<P>().ToList<P>();
		}

		/// <summary>
		/// Adds a copy of the pinion as gear num. The pinion is written to a scratch XML element,
		/// the GearID attribute on its RLO child is set to num, and AHL builds the new gear from
		/// that element.
		/// </summary>
		public void AddGearsToPlanetCarrier(int pinionID, int wheelID, int num)
		{
			JCU oldPinion = this.GetGearWithID(pinionID);
			RQV xmlSerializer = new RQV();
			XmlElement xmlElement = HRV.WT(xmlSerializer.UD, "Gear");
			oldPinion.ZHV(xmlElement);
			xmlElement[oldPinion.RLO].SetAttribute("GearID", num.ToString());

			JCU jcu = this.AHL(xmlElement.ChildNodes.OfType<XmlElement>().First<XmlElement>());
			// Records the pinion's meshes whose UTGT(pinionID) is wheelID before they are deleted.
			// In each record the old pinion's ID is replaced by num and its clone ID is reset to
			// -1.
			List<BEG> list = oldPinion.JTGT
				.Where((CCU c) => c.UTGT(pinionID) == wheelID)
				.Select((CCU c) => new BEG(
					oldPinion == c.ITGT ? num : c.ITGT.HYTT,
					oldPinion == c.PTGT ? num : c.PTGT.HYTT,
					oldPinion == c.ITGT ? -1 : c.FTGT,
					oldPinion == c.PTGT ? -1 : c.XTGT))
				.ToList<BEG>();
			foreach (CCU d in oldPinion.JTGT.Where((CCU c) => c.UTGT(pinionID) == wheelID).ToList<CCU>())
			{
				d.LGL();
			}
			// The remaining meshes get EZRT, and FGL and IGL move the wheelID link onto the new
			// gear before DYRT rebuilds the recorded meshes.
			foreach (CCU ccu in oldPinion.JTGT)
			{
				ccu.EZRT(pinionID, wheelID);
			}

			oldPinion.FGL(wheelID);
			jcu.IGL(wheelID, oldPinion);
			foreach (BEG beg in list)
			{
				this.DYRT(beg.P, beg.TT, beg.GT, beg.DT);
			}
			this.RecalculateAll();
			this.FTL();
		}

		/// <summary>
		/// Mesh descriptors are taken before removal, with the old gear's ID and clone ID replaced
		/// by the new gear's HYTT and EBRT. removeGear deletes the old meshes and gear, PGL runs on
		/// the new gear, and then the meshes are rebuilt and everything is recalculated.
		/// </summary>
		public virtual void ReplaceGear(JCU newGear, JCU oldGear)
		{
			List<Tuple<int, int, int, int>> list = oldGear.JTGT.Select((CCU m) => Tuple.Create<int, int, int, int>(
				oldGear == m.ITGT ? newGear.HYTT : m.ITGT.HYTT,
				oldGear == m.PTGT ? newGear.HYTT : m.PTGT.HYTT,
				oldGear == m.ITGT ? newGear.EBRT : m.FTGT,
				oldGear == m.PTGT ? newGear.EBRT : m.XTGT)).ToList<Tuple<int, int, int, int>>();
			this.removeGear(oldGear);
			newGear.PGL(oldGear);
			foreach (Tuple<int, int, int, int> tuple in list)
			{
				this.DYRT(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4);
			}
			this.RecalculateAll();
		}

		/// <summary>
		/// Set-level actions that FixProblems falls back on; the base provides none.
		/// </summary>
		protected virtual IEnumerable<AOV> WHL(HAL status)
		{
			return Enumerable.Empty<AOV>();
		}

		public void FixProblems(bool errorsOnly)
		{
			int num = 0;
			int num2 = 0;
			// num3 is a stall budget. It drops by one at the start of any pass that follows a pass
			// which did not reduce the message count (num ≤ num2), and it is never restored.
			int num3 = 4;
			bool flag = true;
			do
			{
				if (num != 0 && num <= num2)
				{
					num3--;
				}
				// Uses SZRG when only errors are requested or when SZRG has any entries, otherwise
				// GSRG.
				List<WXL> list = (errorsOnly || this.Status.SZRG.Any<WXL>() ? this.Status.SZRG : this.Status.GSRG).ToList<WXL>();
				// Returns when the list fails the VUV.TG check.
				if (!VUV.TG<WXL>(list))
				{
					return;
				}
				num = list.Count;
				WXL fixableMessage = null;
				if (!XBP.OT(num3))
				{
					list = VUV.ZT<WXL>(list);
				}
				foreach (WXL message in list)
				{
					// Takes the first message that passes the MZRG and UZRG checks and whose first
					// SPV has WXY false.
					if (!message.MZRG && message.UZRG && !message.HZRG.First<SPV>().WXY)
					{
						fixableMessage = message;
						break;
					}
				}

				// With no such message, and only while flag allows it, the first set-level action
				// from WHL with WXY false is performed. flag is cleared when EHGT was false before
				// or is still true after, so this fallback runs again only after a message's EZRG
				// sets flag.
				if (fixableMessage == null & flag)
				{
					bool hadErrors = this.EHGT();
					AOV action = this.WHL(this.Status).FirstOrDefault((AOV a) => !a.WXY);
					if (action != null)
					{
						action.Perform();
					}
					if (!hadErrors || this.EHGT())
					{
						flag = false;
					}
				}
				else
				{
					// No usable message and the fallback is not allowed, so the loop stops.
					if (fixableMessage == null)
					{
						break;
					}
					fixableMessage.EZRG();
					flag = true;
				}
				// The loop goes on while messages remain and either this pass reduced their count
				// or budget is left. Example: with 5 messages that never shrink, passes run with
				// budget 4, 3, 2, 1 and 0, and the loop ends after the fifth.
				list = (errorsOnly || this.Status.SZRG.Any<WXL>() ? this.Status.SZRG : this.Status.GSRG).ToList<WXL>();
				num2 = list.Count;
			}
			while (num2 > 0 && (num > num2 || num3 > 0));
		}

		/// <summary>
		/// Runs only when ZBRT holds. The errors-only pass comes first, and the wider pass runs
		/// only if EHGT no longer holds.
		/// </summary>
		public void FixAllProblems()
		{
			if (this.ZBRT())
			{
				this.FixProblems(true);
				if (this.EHGT())
				{
					return;
				}
				this.FixProblems(false);
			}
		}

		public virtual void addOwnValidityMessages(HAL status)
		{
		}

		/// <summary>
		/// When TTL is set, the transmission error calculation's status is merged first. Each gear
		/// and mesh is then checked in turn. Under an early-stop mode, the first offending item
		/// adds one generic gear or mesh message and returns at once, which skips the own messages
		/// and the base update.
		/// </summary>
		protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
		{
			if (this.TTL)
			{
				status.FZRG(this.TransmissionErrorCalculation.Status);
			}
			foreach (RCU item in this.Gears.Union<RCU>(this.WheelPairs.Cast<RCU>()))
			{
				TranslatableString0Parameters message = item is JCU ? DCU.gearProblemMessage : DCU.meshProblemMessage;
				if (stopOnFirstErrorOrWarning && item.ZBRT())
				{
					PXL.JT(status, message);
					return;
				}
				if (stopOnFirstError && item.EHGT())
				{
					PXL.ET(status, message);
					return;
				}
				// Item statuses are merged unless both stop flags are set; the design's own
				// messages are added only when neither is set.
				if (!stopOnFirstError || !stopOnFirstErrorOrWarning)
				{
					status.FZRG(item.Status.AZRG());
				}
			}
			if (!stopOnFirstError && !stopOnFirstErrorOrWarning)
			{
				this.addOwnValidityMessages(status);
			}
			base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
		}

		public void EndPropertyChangedBatch(bool suppress = false)
		{
			this.base_PropertyChanged.UT(suppress);
		}

		public void BeginPropertyChangedBatch()
		{
			this.base_PropertyChanged.DT();
		}

		public void InvalidateHighLevelProperties()
		{
			this.base_PropertyChanged.MT();
		}

		/// <summary>
		/// base_PropertyChanged calls this. The setup group's IOO runs before subscribers hear of
		/// the change.
		/// </summary>
		private void invokePropertyChanged()
		{
			if (this.transmissionErrorSetup != null)
			{
				this.transmissionErrorSetup.IOO();
			}
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new GRG(this));
			}
		}

		/// <summary>
		/// A req of None does nothing and raises no event. All IOO calls run inside one batch that
		/// ends in finally, even if a call throws; with notify false the batch ends suppressed.
		/// </summary>
		public void InvokeRecalculationRequired(UpdateRequirements req, bool notify = true)
		{
			if (req == UpdateRequirements.None)
			{
				return;
			}
			this.BeginPropertyChangedBatch();
			try
			{
				this.IOO();
				foreach (JCU jcu in this.Gears)
				{
					jcu.IOO();
				}
				foreach (CCU ccu in this.WheelPairs)
				{
					ccu.IOO();
				}
				foreach (YRG yrg in this.GetOptimizationSetups())
				{
					// Membership is checked again against a fresh copy, so a setup that an earlier
					// XGGT call removed is skipped.
					if (this.GetOptimizationSetups().Contains(yrg))
					{
						yrg.XGGT(req);
					}
				}
			}
			finally
			{
				this.EndPropertyChangedBatch(!notify);
			}
		}

		public void RecalculateAll()
		{
			this.RecalculateAll(UpdateRequirements.All);
		}

		/// <summary>
		/// Only the LTCA database is touched, and it is not created if absent. Its models carry
		/// DIRT = true during the recalculation and are reset in finally, even if the recalculation
		/// fails.
		/// </summary>
		public void RecalculateAllClearingResults()
		{
			IEnumerable<WQU> feModelList = this.getFeModelDataBaseCreateOnDemand(false);
			if (feModelList == null)
			{
				feModelList = Enumerable.Empty<WQU>();
			}
			foreach (WQU feModel in feModelList)
			{
				feModel.DIRT = true;
			}
			try
			{
				this.RecalculateAll();
			}
			finally
			{
				foreach (WQU feModel in feModelList)
				{
					feModel.DIRT = false;
				}
			}
		}

		public void RecalculateAll(UpdateRequirements req)
		{
			if (req == UpdateRequirements.None)
			{
				return;
			}
			this.InvokeRecalculationRequired(req, true);
		}

		/// <summary>
		/// Every comparison runs even after a mismatch, so errlog collects all the differences.
		/// Gears are paired by ID and meshes by index in OrderedMeshes, so both designs need the
		/// same mesh order.
		/// </summary>
		public bool DeepCheckIn(DCU otherGearSetDesign, StringBuilder errlog)
		{
			bool result = AGV.QT(this, otherGearSetDesign, errlog, 1e-12, 1e-09);
			foreach (JCU jcu in this.Gears)
			{
				if (!jcu.ZTL(otherGearSetDesign.GetGearWithID(jcu.HYTT), errlog))
				{
					result = false;
				}
			}
			for (int i = 0; i < this.WheelPairs.Count; i++)
			{
				if (!this.OrderedMeshes[i].ZTL(otherGearSetDesign.OrderedMeshes[i], errlog))
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Adds one report item per gear, in Gears order.
		/// </summary>
		public override COM PCO(bool forPrint)
		{
			VNM vnm = new VNM();
			foreach (JCU jcu in this.Gears)
			{
				vnm.FGO(jcu.TZRT(forPrint));
			}
			return vnm;
		}

		public ZCG LDV
		{
			get
			{
				// A new ZCG wraps this design on every read.
				ZCG result = new ZCG(this);
				return result;
			}
		}

		public BAP YUB
		{
			get
			{
				// Reads from the setup group, which the getter creates if it is absent.
				return this.GearSetTransmissionErrorSetup.YUB;
			}
		}

		public virtual Dictionary<string, CXG> CreateAnimationDisplay(LDU analysisOutput)
		{
			return new Dictionary<string, CXG>();
		}

		[Browsable(false)]
		[ExpandableProperty("LTCA FE Model")]
		[Category("LTCA FE Model Databases")]
		public WQU ActiveFEModel
		{
			get
			{
				return this.activeFEModel;
			}
			// Changes only for a different value. A non-null model is added to the database, which
			// is created if needed, when it is not already stored there; high-level properties are
			// then invalidated.
			set
			{
				if (this.activeFEModel != value)
				{
					this.activeFEModel = value;
					if (this.activeFEModel != null)
					{
						GearSetFEModelDatabase feModelDataBase = this.getFeModelDataBaseCreateOnDemand(true);
						if (!feModelDataBase.MAV(value))
						{
							feModelDataBase.FGO(value);
						}
					}
					this.InvalidateHighLevelProperties();
				}
			}
		}

		[SFL("FE Model")]
		[Category("LTCA FE Model Databases")]
		public DatabaseWithSelectedItem FeModelNamesDB
		{
			// Reading creates the LTCA database if it is absent; setting selects the item through
			// ActiveFEModel.
			get
			{
				return new DatabaseWithSelectedItem(this.getFeModelDataBaseCreateOnDemand(true), this.ActiveFEModel);
			}
			set
			{
				this.ActiveFEModel = (WQU)value.SelectedItem;
			}
		}

		public WQU ActiveTiffFEModel
		{
			get
			{
				return this.activeTiffFEModel;
			}
			set
			{
				// Follows the same rules as ActiveFEModel, but against the TIFF database.
				if (this.activeTiffFEModel != value)
				{
					this.activeTiffFEModel = value;
					if (this.activeTiffFEModel != null)
					{
						GearSetFEModelDatabase tiffFeModelDataBase = this.getTiffFeModelDataBaseCreateOnDemand(true);
						if (!tiffFeModelDataBase.MAV(value))
						{
							tiffFeModelDataBase.FGO(value);
						}
					}
					this.InvalidateHighLevelProperties();
				}
			}
		}

		/// <summary>
		/// With createOnDemand false this returns null when no database exists; with true it builds
		/// an empty one of the TIFF kind (second argument true).
		/// </summary>
		public GearSetFEModelDatabase getTiffFeModelDataBaseCreateOnDemand(bool createOnDemand)
		{
			if (createOnDemand && this.feModelsForComplete == null)
			{
				this.feModelsForComplete = new GearSetFEModelDatabase(this, true);
			}
			return this.feModelsForComplete;
		}

		/// <summary>
		/// Same as above for the LTCA database (second argument false).
		/// </summary>
		public GearSetFEModelDatabase getFeModelDataBaseCreateOnDemand(bool createOnDemand)
		{
			if (createOnDemand && this.feModels == null)
			{
				this.feModels = new GearSetFEModelDatabase(this, false);
			}
			return this.feModels;
		}

		[Description("This creates a new FE model and sets it as the active LTCA FE Model")]
		[SFL("Create New FE Model")]
		public FOV CreateNewFEModel
		{
			get
			{
				return new FOV(new Action(this.addNewFEModel), "Create");
			}
		}

		[SFL("Create New TIFF FE Model")]
		[Description("This creates a new FE model and sets it as the active TIFF FE Model")]
		public FOV CreateNewTiffFEModel
		{
			get
			{
				return new FOV(new Action(this.addNewTiffFEModel), "Create");
			}
		}

		public WQU AddNewFEModel()
		{
			// Creates a model named "New FE Model" in the database, creating the database if
			// needed, and makes it active; the setter then finds the model already stored.
			this.ActiveFEModel = this.getFeModelDataBaseCreateOnDemand(true).CreateItem(new YGW("New FE Model"));
			return this.ActiveFEModel;
		}

		public WQU AddNewTiffFEModel()
		{
			this.ActiveTiffFEModel = this.getTiffFeModelDataBaseCreateOnDemand(true).NewTiffGearSet(new YGW("New TIFF FE Model"));
			return this.ActiveTiffFEModel;
		}

		public string DrawingName
		{
			get
			{
				return "Gear Set Design";
			}
		}

		public virtual VYM EOV(params string[] selectedDrawingOptions)
		{
			return new VYM();
		}

		public virtual YQE ReportHeader()
		{
			return new YQE(new object[]
			{
				SQE.WKPT(this.FullName),
				new FRE()
			});
		}

		/// <summary>
		/// Maps the required reliability to a bending factor that grows as failures become rarer.
		/// One failure in 10000 gives 1.5, one in 100 gives 1.0 and one in 2 gives 0.7; any other
		/// value throws through JMV.EG.
		/// </summary>
		public static double GetAGMABendingReliabilityFactor(SafetyRequirementsAGMA a)
		{
			switch (a)
			{
			case SafetyRequirementsAGMA.OneFailureIn10000:
				return 1.5;
			case SafetyRequirementsAGMA.OneFailureIn1000:
				return 1.25;
			case SafetyRequirementsAGMA.OneFailureIn100:
				return 1.0;
			case SafetyRequirementsAGMA.OneFailureIn10:
				return 0.85;
			case SafetyRequirementsAGMA.OneFailureIn2:
				return 0.7;
			default:
				throw JMV.EG<SafetyRequirementsAGMA>(a);
			}
		}

		public virtual void ApplyLoadCase(double speed, double torque)
		{
		}

		public virtual QUE TransmissionErrorCalculation
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public virtual HPU LtcaHertzianContactAnalysisOutput
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual bool IsContact
		{
			get
			{
				return false;
			}
		}

		public virtual bool TTL
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsBending
		{
			get
			{
				return false;
			}
		}

		public virtual bool ContainsContactResults
		{
			get
			{
				return false;
			}
		}

		public virtual bool ContainsMeshResults
		{
			get
			{
				return false;
			}
		}

		public bool TransmissionErrorCalculationHasErrors
		{
			get
			{
				// TransmissionErrorCalculation is read only when TTL is true, since the base
				// getter throws.
				return this.TTL && this.TransmissionErrorCalculation.EHGT;
			}
		}

		public bool HasCalculationProblems
		{
			get
			{
				return this.TransmissionErrorCalculationHasErrors || this.LtcaOutputMissing;
			}
		}

		public bool LtcaOutputMissing
		{
			get
			{
				// LtcaHertzianContactAnalysisOutput is read only when IsBending is true, since the
				// base getter throws.
				return this.IsBending && this.LtcaHertzianContactAnalysisOutput == null;
			}
		}

		[CWV]
		[SFL("Gear Set Drawing")]
		public Func<FZV> GearSetDrawing
		{
			get
			{
				return new Func<FZV>(this.createDefaultDrawing);
			}
		}

		public UZV JTV(CustomReporterDisplayTypes g)
		{
			return this;
		}

		public virtual bool ETL
		{
			get
			{
				return false;
			}
		}

		[SFL("Mass", MeasurementType.Mass)]
		public double Mass
		{
			get
			{
				// Sum of every gear's CGL, which is 0 when there are no gears.
				return this.Gears.Sum((JCU g) => g.CGL);
			}
		}

		[SFL("Name Including Tooth Numbers")]
		public string NameIncludingToothNumbers
		{
			get
			{
				// The tooth counts (SYO) of all gears, joined by LJV.JG, go in parentheses after
				// the name.
				return this.Name + " (" + LJV.JG(from t in this.Gears
					select t.SYO) + ")";
			}
		}

		/// <summary>
		/// No-op without an LVRT, and throws when ETL is false. The gear list is rebuilt from the
		/// LVRT.FHV entries whose Item2 is -1, in their order, each looked up by its Item1 ID.
		/// Every setup is then told through HDGT.
		/// </summary>
		public void ReorderGears()
		{
			if (this.LVRT == null)
			{
				return;
			}
			if (!this.ETL)
			{
				throw new InvalidOperationException("Cannot reorder gears in this type of gear set");
			}
			List<Tuple<int, int>> tSET = this.LVRT.FHV;
			this.gears = VUV.UG<JCU>((from p in tSET
					where p.Item2 == -1
					select p.Item1).Select(new Func<int, JCU>(this.GetGearWithID))).ToList<JCU>();
			foreach (YRG yrg in this.GetOptimizationSetups())
			{
				yrg.HDGT();
			}
		}

		public JNV GetConfigurationItem()
		{
			if (this.LVRT == null)
			{
				return null;
			}
			return this.LVRT.KHV(this);
		}

		[SFL("Required Safety Factor for Contact", MeasurementType.Number)]
		public double EHV
		{
			get
			{
				// The LVRT context's value overrides the design's own default JTL, which is 1.0
				// here; the three properties below follow the same rule.
				if (this.LVRT == null)
				{
					return this.JTL;
				}
				return this.LVRT.EHV;
			}
		}

		[SFL("Required Safety Factor for Bending", MeasurementType.Number)]
		public double JHV
		{
			get
			{
				if (this.LVRT == null)
				{
					return this.QTL;
				}
				return this.LVRT.JHV;
			}
		}

		[SFL("Required Safety Factor for Static Contact", MeasurementType.Number)]
		public double QHV
		{
			get
			{
				if (this.LVRT == null)
				{
					return this.RTL;
				}
				return this.LVRT.QHV;
			}
		}

		[SFL("Required Safety Factor for Static Bending", MeasurementType.Number)]
		public double RHV
		{
			get
			{
				if (this.LVRT == null)
				{
					return this.KTL;
				}
				return this.LVRT.RHV;
			}
		}

		public virtual double JTL
		{
			get
			{
				return 1.0;
			}
		}

		public virtual double QTL
		{
			get
			{
				return 1.0;
			}
		}

		public virtual double RTL
		{
			get
			{
				return 1.0;
			}
		}

		public virtual double KTL
		{
			get
			{
				return 1.0;
			}
		}

		public JCU Pinion
		{
			get
			{
				return this.CTL();
			}
		}

		/// <summary>
		/// Default follow-up after structural edits such as removing, adding or replacing gears: a
		/// full recalculation.
		/// </summary>
		public virtual void FTL()
		{
			this.RecalculateAll();
		}

		/// <summary>
		/// Scales every gear of the set, radially by P and axially by TT.
		/// </summary>
		public virtual void RKO(double P, double TT)
		{
			foreach (JCU jcu in this.Gears)
			{
				jcu.RKO(P, TT);
			}
		}

		/// <summary>
		/// Builds the mesh through IHL, then marks the set reached from pinion.QTGT for a full
		/// recalculation with notification.
		/// </summary>
		public void DYRT(JCU pinion, JCU wheel, int coneAndCylinderCurveCloneIDForPinion = -1, int coneAndCylinderCurveCloneIDForWheel = -1)
		{
			this.IHL(pinion, wheel, coneAndCylinderCurveCloneIDForPinion, coneAndCylinderCurveCloneIDForWheel);
			pinion.QTGT.InvokeRecalculationRequired(UpdateRequirements.All, true);
		}

		/// <summary>
		/// IDs without a gear pass null into the overload above.
		/// </summary>
		public void DYRT(int pinionID, int wheelID, int coneAndCylinderCurveCloneIDForPinion, int coneAndCylinderCurveCloneIDForWheel)
		{
			this.DYRT(this.GetGearWithID(pinionID), this.GetGearWithID(wheelID), coneAndCylinderCurveCloneIDForPinion, coneAndCylinderCurveCloneIDForWheel);
		}

		/// <summary>
		/// Lazily yields the setup group's QTV items; the getter creates a group if none exists.
		/// </summary>
		public IEnumerable<YTW> EnumerateSetupItems()
		{
			if (this.GearSetTransmissionErrorSetup == null)
			{
				yield break;
			}
			foreach (YTW item in this.GearSetTransmissionErrorSetup.QTV())
			{
				yield return item;
			}
		}

		/// <summary>
		/// No-op when no mesh matches the IDs; otherwise LGL removes the mesh found.
		/// </summary>
		public virtual void RemoveMesh(int pinionID, int wheelID, int coneAndCylinderCurveCloneIDForPinion, int coneAndCylinderCurveCloneIDForWheel)
		{
			CCU mesh = this.getMesh(pinionID, wheelID, coneAndCylinderCurveCloneIDForPinion, coneAndCylinderCurveCloneIDForWheel);
			if (mesh != null)
			{
				mesh.LGL();
			}
		}

		/// <summary>
		/// Computed once and kept in Cache under the "IsDisjoint" key; later reads return the
		/// stored value for as long as that entry exists.
		/// </summary>
		public bool IsDisjoint
		{
			get
			{
				bool value_p;
				if (this.Cache.FT<bool>("IsDisjoint", out value_p))
				{
					return value_p;
				}
				this.Cache["IsDisjoint"] = value_p = this.calculateIsDisjoint();
				return value_p;
			}
		}

		/// <summary>
		/// A set with no gears counts as disjoint. Otherwise any gear whose UYRT is true makes the
		/// set disjoint.
		/// </summary>
		private bool calculateIsDisjoint()
		{
			if (this.Gears.Count == 0)
			{
				return true;
			}
			return this.Gears.Any((JCU g) => g.UYRT());
		}

		[SFL("Largest Mesh Ratio", MeasurementType.Number)]
		[Description("This will always be larger than 1")]
		public double LargestMeshRatio
		{
			get
			{
				// NaN when the mesh list fails VUV.TG; otherwise the largest LZRT over all meshes.
				List<CCU> wheelPairs = this.WheelPairs;
				if (!VUV.TG<CCU>(wheelPairs))
				{
					return double.NaN;
				}
				return wheelPairs.Max((CCU mesh) => mesh.LZRT);
			}
		}

		[SFL("Transverse and Axial Contact Ratio Rating For NVH", MeasurementType.Number, UVL.NVH)]
		public double ContactRatioRatingForNVH
		{
			get
			{
				// The set's rating is that of its weakest mesh: the minimum JYRT, or 0 when the
				// list fails VUV.TG. The two ratings below follow the same rule with QYRT and
				// RYRT.
				List<CCU> wheelPairs = this.WheelPairs;
				if (!VUV.TG<CCU>(wheelPairs))
				{
					return 0.0;
				}
				return wheelPairs.Min((CCU c) => c.JYRT);
			}
		}

		[SFL("Transverse Contact Ratio Rating For NVH", MeasurementType.Number, UVL.NVH)]
		public double TransverseContactRatioRatingForNVH
		{
			get
			{
				List<CCU> wheelPairs = this.WheelPairs;
				if (!VUV.TG<CCU>(wheelPairs))
				{
					return 0.0;
				}
				return wheelPairs.Min((CCU c) => c.QYRT);
			}
		}

		[SFL("Axial Contact Ratio Rating For NVH", MeasurementType.Number, UVL.NVH)]
		public double AxialContactRatioRatingForNVH
		{
			get
			{
				List<CCU> wheelPairs = this.WheelPairs;
				if (!VUV.TG<CCU>(wheelPairs))
				{
					return 0.0;
				}
				return wheelPairs.Min((CCU c) => c.RYRT);
			}
		}

		public virtual bool ATL
		{
			get
			{
				return false;
			}
		}

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// Adds the three NVH ratings to the base's invalid properties through VUV.AT, each
				// call with !ATL as its condition.
				IEnumerable<Expression<GXL>> arg = VUV.AT<Expression<GXL>>(base.invalidReportableProperties, !this.ATL, new Expression<GXL>[]
				{
					() => this.TransverseContactRatioRatingForNVH
				});
				IEnumerable<Expression<GXL>> arg2 = VUV.AT<Expression<GXL>>(arg, !this.ATL, new Expression<GXL>[]
				{
					() => this.ContactRatioRatingForNVH
				});
				return VUV.AT<Expression<GXL>>(arg2, !this.ATL, new Expression<GXL>[]
				{
					() => this.AxialContactRatioRatingForNVH
				});
			}
		}

		public virtual bool ITL(JCU gear1, JCU gear2)
		{
			return false;
		}

		[SFL("Smallest Number of Teeth")]
		[Description("This is the smallest number of teeth from all gears in the gear set.")]
		public int SmallestNumberOfTeeth
		{
			get
			{
				// Minimum SYO over all gears; with no gears, LINQ's Min throws
				// InvalidOperationException.
				return this.Gears.Select((JCU gear) => gear.SYO).Min();
			}
		}

		[Description("This is the largest number of teeth from all gears in the gear set.")]
		[SFL("Largest Number of Teeth")]
		public int LargestNumberOfTeeth
		{
			get
			{
				// Maximum SYO over all gears; with no gears, Max throws in the same way.
				return this.Gears.Select((JCU gear) => gear.SYO).Max();
			}
		}

		/// <summary>
		/// Adapter for the Select in getMeshes; the type parameter plays no part in the lookup.
		/// </summary>
		private CCU getMeshWithPair<P>(BEG p) where P : CCU
		{
			return this.getMesh(p);
		}

		private void addNewFEModel()
		{
			this.AddNewFEModel();
		}

		private void addNewTiffFEModel()
		{
			this.AddNewTiffFEModel();
		}

		/// <summary>
		/// The default drawing is EOV called with no options.
		/// </summary>
		private FZV createDefaultDrawing()
		{
			VYM result = this.EOV(Array.Empty<string>());
			return result;
		}

		/// <summary>
		/// Both constructors set this, with invokePropertyChanged as its handler.
		/// </summary>
		[UEV]
		private readonly EQV base_PropertyChanged;

		private static bool keepTrackedOnDispose;

		private bool recreateWhenLoaded;

		private WQU activeFEModel;

		private GearSetFEModelDatabase feModels;

		private WQU activeTiffFEModel;

		private GearSetFEModelDatabase feModelsForComplete;

		private FQG feModelsAndCalculator;

		private bool dontPopupDialogs;

		/// <summary>
		/// Backing field of transmissionErrorSetup, which the NLRT setter also writes.
		/// </summary>
		private JRG m_special_field_transmissionErrorSetup;

		[BJV("OwnerName")]
		private string internalName = "";

		/// <summary>
		/// Not readonly, because ReorderGears replaces the list.
		/// </summary>
		private List<JCU> gears = new List<JCU>();

		/// <summary>
		/// Guarded by locking the list itself; readers use the copies from GetOptimizationSetups.
		/// </summary>
		private readonly List<YRG> optimizerSetups = new List<YRG>();

		/// <summary>
		/// Backs QHL, and through it MustBeSolvedIteratively and isCalculationAllowed; true by
		/// default.
		/// </summary>
		private bool calculateWithDeviationBasedLDD = true;

		/// <summary>
		/// Lock object that keeps writeTo calls on one design from running at the same time.
		/// </summary>
		private readonly XYO writeToMutex = new XYO();

		public delegate void MicroGeometryModifiedHandler(CKG microGeometry);
	}
}
