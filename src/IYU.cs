/*
 * Sets up the import of FCA input files into a manufacturing configuration, per gear (IYU) and per
 * gear set (LYU). IYU reads a chosen text file into EJET, hands it to its gear design, and keeps
 * the finishing method to assume; its status asks for a file until one is read. LYU makes one IYU
 * per gear of its set when constructed. JPFT creates a configuration named UPFT, has every IYU
 * transfer its input into it, and only then makes each gear take its geometry from it, while EPFT
 * returns every gear to basic rack geometry.
 */
namespace CALLEMEX {
    /// <summary>
    /// Contains default settings for the fca import tool.
    /// </summary>
    [SEL]
    [System.ComponentModel.Description("FCA Gear Import Setup")]
    public sealed class IYU : CALLEMEX.Utility.Property.DynamicReportableProperty, OEV, HHV {
        /// <summary>
        /// The gear whose input is imported; SIFT passes the read input to it, and HPFT and the
        /// read-only rule read its LJET values.
        /// </summary>
        private readonly DZU gearDesign;
        private static readonly CALLEMEX.Utility.Translation.TranslatableString0Parameters selectFileMessage = (CALLEMEX.Utility.Translation.TranslatableString0Parameters)"Please select an FCA input file.";
        private VYD fcaInput;
        private CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods finishingMethod;
        /// <summary>
        /// The name of the file that FCA input was read from.
        /// </summary>
        private string fileName = "";
        public IYU(DZU P)
            => gearDesign = P;
        /// <summary>
        /// Contains a command that can be used to select the FCA input file to import.
        /// </summary>
        public FOV ZIFT
            => new FOV(ImportFcaInput, string.IsNullOrEmpty(fileName) ? "..." : fileName);
        /// <summary>
        /// Reads in an FCA file.
        /// </summary>
        public void SIFT(MCV P) {
            EJET = VYD.DPJT(P);
            // EJET is set before the gear design gets the input, so if DPJT throws neither is
            // changed.
            gearDesign.LYFT(P, EJET);
        }
        public VYD EJET {
            get => fcaInput;
            set => fcaInput = value;
        }
        /// <summary>
        /// The finishing method that is assumed.
        /// </summary>
        [SFL("Finishing Method", new UVL[] { })]
        public CALLEMEX.Utility.Property.EnumWithSelectedValue<CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods> NEET {
            get {
                var valuesToExclude = JKD.ZEET;
                // The choices are those YZU.JT gives for this gear, less the JKD.ZEET ones;
                // setting NEET keeps only its selected item, in LYHT.
                return new CALLEMEX.Utility.Property.EnumWithSelectedValue<CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods>(this.LYHT, System.Linq.Enumerable.Except(YZU.JT(this.gearDesign), valuesToExclude));
            }
            set => LYHT = value.SelectedItem;
        }
        public CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods LYHT {
            get => finishingMethod;
            set => finishingMethod = value;
        }
        /// <summary>
        /// Transfers the fca input to the <paramref name="P"/> object.
        /// </summary>
        public void HPFT(KKD P) {
            // The configuration's entry for this gear, from PCW with -1, must be a JKD or the cast
            // throws.
            JKD config = (JKD)P.PCW(gearDesign, -1);
            config.DJET = ((MGW<YGW, VYD>)QKD.Instance).CRKG(EJET);
            // When XBP.UD holds for the gear's mean LJET.WTXT value against 0, the finishing
            // method is None and JQET is not called; otherwise the entry takes LYHT and
            // JQET(false) is called.
            if (XBP.UD(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(gearDesign.LJET.WTXT.MeanAverage), 0))
                config.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.None;
            else
            {
                config.LYHT = LYHT;
                config.JQET(false);
            }
        }
        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                    yield return property;
                // NEET can't be edited while the gear's LJET.RGXT is 0.
                if (gearDesign.LJET.RGXT == 0)
                    yield return () => NEET;
            }
        }
        public string Name
            => gearDesign.Name;
        public override string ToString()
            => Name + " FCA Import Setup";
        public HAL Status
        {
            get
            {
                // A new status is built on each read, so the file request is gone as soon as EJET
                // is set.
                var result = new HAL(Name);
                // Without input the status asks for a file and offers the import command ZIFT as
                // its fix.
                if (this.EJET == null)
                    PXL.ET(result, selectFileMessage).YBRG = GetStatusCommands;
                return result;
            }
        }
        public System.Collections.Generic.IEnumerable<HHV> RelatedStatusOwners
            => System.Linq.Enumerable.Empty<HHV>();
        /// <summary>
        /// Makes <paramref name="P"/> the manufacturing configuration that defines the geometry.
        /// </summary>
        public void TPFT(KKD P) {
            // Makes the gear design take its geometry from the manufacturing configuration P, the
            // reverse of what LYU.EPFT does.
            gearDesign.PYFT = CALLEMEX.Gears.GearDesigns.Cylindrical.GeometrySpecificationType.ManufacturingConfiguration;
            gearDesign.KSFT.FORT.LPFT = P;
        }
        /// <summary>
        /// Implementation of the command to import an FCA input file.
        /// </summary>
        private void ImportFcaInput() {
            try {
                var dialog = new Microsoft.Win32.OpenFileDialog();
                RYO.P(dialog, "FCA Input Files (*.txt)", "*.txt");
                if (dialog.ShowDialog() == true) {
                    // The file name, used as the command's label, is kept only after SIFT
                    // succeeds, so a failed read leaves the previous label.
                    SIFT(new MCV(dialog.FileName));
                    fileName = dialog.SafeFileName;
                }
            } catch (System.Exception e) {
                // Any failure, reading the file included, reaches the caller as a
                // CommandFailedException holding the original exception.
                throw new CommandFailedException("FCA import failed", e);
            }
        }
        private System.Collections.Generic.IEnumerable<SPV> GetStatusCommands()
            => new AOV[] { ZIFT };
    }
}

namespace CALLEMEX
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using CALLEMEX.Geometry.TwoD;
	using CALLEMEX.Gears.GearDesigns.Cylindrical;
	using CALLEMEX.Gears.Manufacturing.Cylindrical;
	using CALLEMEX.MastaAPIUtility;
	using CALLEMEX.Materials;
	using CALLEMEX.MathUtility;
	using CALLEMEX.Utility;
	using CALLEMEX.Utility.Property;
	using CALLEMEX.Utility.Translation;

	[Description("Gear Set FCA Import Setup")]
	public sealed class LYU : HDV
	{
		#region Fields
		private readonly PWU gearSet;
		private readonly IReadOnlyList<IYU> gears;
		#endregion
		#region Constructors
		public LYU(PWU set)
		{
			gearSet = set;

			var name = "FCA Import Manufacturing Configuration";
			// When the set's CXCT is set, the default name goes through CU with KSV.
			UPFT = gearSet.CXCT ? name.CU(gearSet.KSV) : name;
			// The gear setups are listed once, here, from the gears the set has now.
			gears = gearSet.NTGT.Select(gear => new IYU(gear)).ToList();
		}
		#endregion
		#region Properties
		private static readonly TranslatableString0Parameters EmptyNameError = "Cannot create a manufacturing configuration with an empty name";
		private string configurationName;
		[SFL("Name")]
		public string UPFT
		{
			get => configurationName;
			set => configurationName = value;
		}
		public IReadOnlyList<IYU> NTGT => gears;
		[NamedObjectList("Meshes")]
		public IReadOnlyList<QYU> JTGT => gearSet.MWRT;

		public override string Name => gearSet.Name + " FCA Import Setup";

		protected override void updateStatus(HAL status)
		{
			base.updateStatus(status);
			// A blank name is an error because JPFT creates the configuration under that name.
			if (string.IsNullOrWhiteSpace(UPFT))
			{
				PXL.ET(status, EmptyNameError);
			}
		}

		public override IEnumerable<HHV> RelatedStatusOwners
		{
			get
			{
				foreach (var owner in base.RelatedStatusOwners)
				{
					yield return owner;
				}

				// Each gear setup and each mesh adds its status to the set's.
				foreach (var owner in NTGT)
				{
					yield return owner;
				}

				foreach (var owner in JTGT)
				{
					yield return owner;
				}
			}
		}
		[SFL("Status")]
		[FVV]
		public HAL MPFT => base.Status;
		#endregion

		#region Methods
		public void EPFT()
		{
			try
			{
				// RWRT(false) in the finally block runs after KWRT even when a later step throws.
				gearSet.KWRT();

				foreach (var gear in gearSet.NTGT)
				{
					// Every gear goes back to basic rack geometry before DRFT is called.
					gear.PYFT = GeometrySpecificationType.BasicRack;
				}
				gearSet.DRFT();
			}
			finally
			{
				gearSet.RWRT(false);
			}
		}
		public void JPFT(TaskProgress progress)
		{
			// HRFT creates the configuration under the name UPFT.
			var configuration = gearSet.HRFT(UPFT);
			using (var creatingTask = progress.CreateNewTask("Creating " + UPFT + " for " + gearSet.Name, NTGT.Count))
			{
				foreach (var gear in NTGT)
				{
					gear.HPFT(configuration);
					creatingTask.IncrementProgress();
				}
			}
			// All gears have transferred their input before any gear switches its geometry, so
			// none uses a configuration still being filled.
			using (var usingTask = progress.CreateNewTask("Starting to use " + UPFT + " as geometry", NTGT.Count))
			{
				foreach (var gear in NTGT)
				{
					gear.TPFT(configuration);
					usingTask.IncrementProgress();
				}
			}
		}
		#endregion
	}
}
