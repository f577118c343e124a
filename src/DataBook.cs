using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AnalysisMethod = CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew.AnalysisMethod;
using CentreDistanceOffsetMethod = CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew.CentreDistanceOffsetMethod;

namespace CALLEMEX
{
    [Description("Process Profile Calculation")]
    public sealed class HXD
        : HDV
    {
        public HXD() : base()
        {
        }
        #region IUZPDataHolder Members
        /// <summary>
        /// Holds the same list instance as ITU and does not copy it; callers share it.
        /// </summary>
        public List<UZP> WWET { get => ITU; set => ITU = value; }

        public List<UZP> YWET { get => PTU; set => PTU = value; }
        #endregion
        #region ZI Members

        /// <summary>
        /// Read and written only through OWET; nothing here acts on it.
        /// </summary>
        private bool FTU;

        /// <summary>
        /// Set to false if you have a specified sample size
        /// </summary>
        public bool OWET { get => FTU; set => FTU = value; }
        #endregion
        #region Pitch Accuracy
        /// <summary>
        /// Option to calculate the right flank accuracy
        /// </summary>
        [ExpandableProperty("Right Flank Accuracy Calculation")]
        public DFD PWET { get => KTU; set => KTU = value; }
        private DFD KTU;
        /// <summary>
        /// Option to calculate the left flank accuracy
        /// </summary>
        [ExpandableProperty("Left Flank Accuracy Calculation")]
        public DFD NWET { get => CTU; set => CTU = value; }
        private DFD CTU;
        #region Private Fields
        private List<UZP> ITU;
        private List<UZP> PTU;
        #endregion // Private Fields
        #endregion // Pitch Accuracy
        #region Public Properties and Methods
        public override string Name { get => "Process Profile Calculation"; }

        #endregion // Public Properties and Methods
    }
    [Description("Process Pitch Calculation")]
    public sealed class SFD
        : HDV
    {
        public SFD()
            : base()
        {
        }
        #region IUZPDataHolder Members
        /// <summary>
        /// Holds the same list instance as XTU and does not copy it.
        /// </summary>
        public List<UZP> VWET { get => XTU; set => XTU = value; }
        public List<UZP> LWET { get => ATU; set => ATU = value; }
        #endregion
        #region ZI Members
        private bool FTU;

        /// <summary>
        /// Set to false if you have a specific sample size
        /// </summary>
        public bool OWET { get => FTU; set => FTU = value; }
        #endregion
        #region Pitch Accuracy
        /// <summary>
        /// Option to calculate the right flank accuracy
        /// </summary>
        [ExpandableProperty("Right Flank Accuracy Calculation")]
        public TFD PWET { get => KTU; set => KTU = value; }
        private TFD KTU;
        /// <summary>
        /// Option to calculate the left flank accuracy
        /// </summary>
        [ExpandableProperty("Left Flank Accuracy Calculation")]
        public TFD NWET { get => CTU; set => CTU = value; }
        private TFD CTU;
        #region Private Fields
        private List<UZP> XTU;
        private List<UZP> ATU;
        #endregion // Private Fields
        #endregion // Pitch Accuracy
        #region Public Properties and Methods
        public override string Name { get => "Process Pitch Calculation"; }

        #endregion // Public Properties and Methods
    }
    [Description("Process Lead Calculation")]
    public sealed class ZFD
        : HDV
    {
        public ZFD()
            : base()
        {
        }
        #region IUZPDataHolder Members
        /// <summary>
        /// Holds the same list instance as QTU and does not copy it.
        /// </summary>
        public List<UZP> AWET { get => QTU; set => QTU = value; }
        public List<UZP> IWET { get => RTU; set => RTU = value; }
        #endregion
        #region Class ZI Members

        private bool FTU;

        /// <summary>
        /// Set to false if you have a specific sample size
        /// </summary>
        public bool OWET { get => FTU; set => FTU = value; }
        #endregion
        #region Line Accuracy
        /// <summary>
        /// Option to calculate the right flank accuracy
        /// </summary>
        [ExpandableProperty("Right Flank Accuracy Calculation")]
        public SCD PWET { get => KTU; set => KTU = value; }
        private SCD KTU;
        /// <summary>
        /// Option to calculate the left flank accuracy
        /// </summary>
        [ExpandableProperty("Left Flank Accuracy Calculation")]
        public SCD NWET { get => CTU; set => CTU = value; }
        private SCD CTU;
        #region Private Fields
        private List<UZP> QTU;
        private List<UZP> RTU;
        #endregion // Private Fields
        #endregion // Line Accuracy
        #region Public Properties and Methods
        public override string Name { get => "Process Lead Calculation"; }

        #endregion // Public Properties and Methods
    }
    [Description("Process Gear Shape")]
    public sealed class BFD
        : HDV
    {
        public BFD()
            : base()
        {
        }
        #region IXData Members
        /// <summary>
        /// Holds the same list instance as ETU and does not copy it.
        /// </summary>
        public List<UZP> KCL
        {
            get => ETU;
            set => ETU = value;
        }
        public List<UZP> XWET
        {
            get => JTU;
            set => JTU = value;
        }
        #endregion
        #region Public Properties and Methods
        public override string Name { get => "Process Gear Shape"; }

        #endregion // Public Properties and Methods
        #region Private Fields
        private List<UZP> ETU;
        private List<UZP> JTU;
        #endregion // Private Fields
    }
    /// <summary>
    /// Data needed to calculate the pitch work
    /// </summary>
    /// <remarks>
    /// Many of these values are inherited from the generated profile due to the dependency between profile and pitch work simulation
    /// </remarks>
    [Description("Process Simulation Input")]
    public abstract class GXD
        : CallemexNotifiableObject, ZSO
    {
        #region Protected Ctor
        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="P">
        /// Reference to the IDataPanel object
        /// </param>
        protected GXD(JKD P)
        {
            // A null JKD is not allowed. YAET, KIV, the crown length check and the tooth index
            // check all dereference it.
            System.Diagnostics.Trace.Assert(P != null);
            this.QVD = P;
            // Wraps each sub-object's Changed callback so that edits inside the cutter mounting,
            // gear mounting and slide error objects reach ZSO.CallBack on this object and raise
            // its property change.
            this.STU.Changed = BSO.TT(this.STU.Changed, this);
            this.HGU.Changed = BSO.TT(this.HGU.Changed, this);
            this.QHU.Changed = BSO.TT(this.QHU.Changed, this);
            // Takes the analysis method from the abstract AIV getter while still inside the base
            // constructor. The derived override therefore runs before the derived constructor
            // body, and must not depend on state set there.
            this.MGU = this.AIV;
            // KIV calls the abstract FIV during construction too, so the same limit on derived
            // state applies.
            this.KIV();
        }
        #endregion // Protected Ctor
        #region ZSO
        /// <summary>
        /// The handler through which an object's Changed reaches ZSO.CallBack here; it is the same
        /// handler every time, so it can be added and removed again.
        /// </summary>
        public static implicit operator EventHandler(GXD P) => CallBacks.Combine(null, P);
        /// <summary>
        /// Raised by the wrapped Changed callbacks of the error sub-objects. The argument is
        /// unused, so any child change is reported as a change of this object.
        /// </summary>
        void ZSO.CallBack(object P)
        {
            this.onPropertyChanged();
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// The object which holds all the data and whether it passes
        /// </summary>
        public JKD YAET => this.QVD;

        public override string Name { get => "Process Simulation Input"; }
        #endregion //// Public Properties
        public void KIV()
        {
            // Derives the defaults from YAET.MFW.JRV. The start height is half of it and the crown
            // length is all of it, so JRV = 40 gives a start height of 20 and a crown length of
            // 40. Both are reset on every call, overwriting any user values.
            this.NTU = this.QVD.MFW.JRV / 2;
            this.YTU = this.QVD.MFW.JRV;
            // FIV is the derived class's hook for its own defaults. QYET runs after it so the
            // notification and flags cover those values as well.
            this.FIV();
            this.QYET();
        }
        #region Protected Members
        protected abstract void FIV();
        protected abstract bool XIV { get; }
        /// <summary>
        /// True only when QJET exists and its UOO is false.
        /// </summary>
        protected bool BWET => this.YAET.QJET != null && !this.YAET.QJET.UOO;
        protected abstract AnalysisMethod AIV { get; }
        #endregion Protected Members
        #region BPFC
        /// <summary>
        /// The checking frequency when the profile machining simulation is performed
        /// </summary>
        public double DLET
        {
            get => this.GGU;
            set
            {
                this.GGU = value;
                // Giving a checking frequency directly counts as a known valid value, so the
                // profile flag is cleared. Any later input change sets it again through QYET.
                ZWET = false;
            }
        }
        private double GGU;
        /// <summary>
        /// Set to false when a known new valid value is specified
        /// </summary>
        public bool ZWET { get => this.EGU; set => this.EGU = value; }
        private bool EGU;
        /// <summary>
        /// The checking frequency when the pitch work machining simulation is performed
        /// </summary>
        public double SWET
        {
            get => this.DGU; set
            {
                this.DGU = value;
                // Same rule as DLET, but for the pitch work frequency flag.
                HYET = false;
            }
        }
        private double DGU;
        /// <summary>
        /// Set to false when a known new valid value is specified
        /// </summary>
        public bool HYET { get => this.JGU; set => this.JGU = value; }
        private bool JGU;
        /// <summary>
        /// The initial height of the cutter with respect to the centre of the gear
        /// </summary>
        [SFL("Start Height (Above The Gear Center)", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double TYET
        {
            get => this.NTU;
            set { this.NTU = value; this.QYET(); }
        }

        /// <summary>
        /// The feed per work piece revolution for the cutter to move down with
        /// </summary>
        [SFL("Feed", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double GYET
        {
            get => this.VTU;
            set { this.VTU = value; this.QYET(); }
        }
        /// <summary>
        /// How CD offset is specified
        /// <para>User-defined: Based on user-specified data values (see the CD Offset Data tab)</para>
        /// <para>Crowned: Based on gear design lead crown modification</para>
        /// <para>Standard: Based on ISO 53:1998 Cutting teeth for cylindrical gears - Straight bevel-tipped hob profile for involute gear teeth</para>
        /// </summary>
        [SFL("Centre Distance Offset Specification Method")]
        public CentreDistanceOffsetMethod DYET
        {
            get => this.UGU;
            set { this.UGU = value; this.QYET(); }
        }
        #endregion // BPFC
        #region CDOffsetCrowned
        /// <summary>
        /// Centre distance offset
        /// </summary>
        [SFL("Centre Distance Offset", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Deflection)]
        public double UYET
        {
            get => this.LTU;
            set { this.LTU = value; this.QYET(); }
        }
        /// <summary>
        /// Crown depth of gear design lead crown modification
        /// </summary>
        [SFL("Gear Design Lead Crown Modification", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Deflection)]
        public double MYET
        {
            get => this.WTU;
            set { this.WTU = value; this.QYET(); }
        }
        /// <summary>
        /// Crown length of gear design lead crown modification
        /// <para>Crown Width (Of CD Offset) is half of the CD Offset Crown Length in MASTA</para>
        /// </summary>
        [SFL("Gear Designed Lead Crown Length", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double EYET
        {
            get => this.YTU;
            set
            {
                // Rejects zero and negatives and anything longer than YAET.MFW.JRV, so the crown
                // length always stays in (0, JRV]. Equality with JRV is allowed, which is also the
                // value KIV seeds it with.
                if (value > YAET.MFW.JRV || value <= 0)
                    throw new ArgumentException("Gear Designed Lead Crown Length must between" + SCV.SD.TEQG(0, true) + " and " + SCV.SD.TEQG(YAET.MFW.JRV, true));

                this.YTU = value;
                this.QYET();
            }
        }
        #endregion //// CDOffsetCrowned
        #region Analysis Option
        /// <summary>
        /// Analysis Option Properties
        /// </summary>
        [SFL("Analysis Setting")]
        public AnalysisMethod JYET
        {
            get => this.MGU;
            set
            {
                this.MGU = value;
                this.QYET();
            }
        }
        #endregion // Analysis Option
        /// <summary>
        /// Every input setter funnels through here. It raises the change notification and then sets
        /// both "needs recalculation" flags. Writing DLET or SWET clears the matching flag instead,
        /// so the order is: input change, then flag, then a new frequency value resets it.
        /// </summary>
        protected void QYET()
        {
            this.onPropertyChanged();
            this.ZWET = true;
            this.HYET = true;
        }
        /// <summary>
        /// User specified CD Offset relative to Cutter Height
        /// <para>This is the pure user specified data in MASTA</para>
        /// </summary>
        public CEN RYET
        {
            get
            {
                // A table with fewer than two points is replaced, not kept. The KYET setter sends
                // short tables here as null, so the getter never returns a table with fewer than
                // two rows.
                if (this.TGU == null || this.TGU.Count < 2)
                {
                    this.TGU = new CEN()
                    {
                        MPUG = "Cutter Height",
                        EPUG = "Center Distance Offset",
                        TSDG = SCV.SD,
                        JPUG = SCV.SU,
                    };
                    // Seeds two rows spanning half of YAET.MFW.JRV either side of zero, each with
                    // zero offset. For example, JRV = 40 gives rows (-20, 0) and (20, 0), i.e. a
                    // flat line across the cutter height range.
                    foreach (var x in new MathUtility.DoubleRange(-YAET.MFW.JRV / 2, YAET.MFW.JRV / 2).GriddedValues(2, false))
                        this.TGU.FGO(new UZP(x, 0));
                }
                return this.TGU;
            }
            set
            {
                this.TGU = value;
                this.QYET();
            }
        }
        [SFL("User-Specified Center Distance Offset Relative To Cutter Height")]
        public KVP KYET
        {
            // Wraps the current table in a new KVP on each read, so edits go through the setter
            // rather than through a cached editor object.
            get => new KVP(RYET);
            set
            {
                // A null value or a null table is ignored silently, and the current table is kept.
                // A table with fewer than two rows clears RYET, which then reseeds the default
                // two-point flat table on the next read.
                if (value != null && value.KWDG != null)
                {
                    if (value.KWDG.Count < 2) RYET = null;
                    else RYET = value.KWDG;
                }
            }
        }
        #region CDOffset
        /// <summary>
        /// The CD Offset to specify about the centre distance between the gear and cutter
        /// <para>A +ve CD Offset increases the root undercut</para>
        /// </summary>
        [SFL("Shaft Angle Offset", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.LengthShort)]
        public double CYET
        {
            get => this.ZTU;
            set { this.ZTU = value; this.QYET(); }
        }
        #endregion //// CDOffset
        #region ToothIndex
        /// <summary>
        /// Tooth to index to calculate the forms, accuracies, etc for
        /// </summary>
        [SFL("Tooth Index")]
        public int FYET
        {
            get => this.OTU;

            set
            {
                if (value < 1 || value > YAET.MFW.SYO)
                    throw new ArgumentException("The tooth index must between  0 and " + SCV.LU.CXY(YAET.MFW.SYO, true));
                this.OTU = value;
                this.QYET();
            }
        }
        #endregion //// ToothIndex
        #region CutterMountingError
        /// <summary>
        /// Properties for hob mounting and runout
        /// </summary>
        [ExpandableProperty("Cutter Mounting Error")]
        public FND XYET => this.STU;
        #endregion //// CutterMountingError
        #region GearMountingError
        /// <summary>
        /// Properties for gear mounting and runout
        /// </summary>
        [ExpandableProperty("Gear Mounting Error")]
        public YID AYET => this.HGU;
        #endregion //// GearMountingError
        #region GearSlideError

        /// <summary>
        /// Definition of Gear Tangential Slide Error relative to the horizontal machining axis
        /// </summary>
        [ExpandableProperty("Cutter Head Slide Error")]
        public RND IYET => this.QHU;
        #endregion //// GearSlideError
        #region Private
        /// <summary>
        /// Starts at 1 so the default tooth index is already within the setter's range of 1 to SYO.
        /// </summary>
        private int OTU = 1;
        private double NTU;
        private double LTU;
        private double WTU;
        /// <summary>
        /// Default feed per revolution; the value is used in the unit of the Length measurement
        /// type that the Feed attribute declares.
        /// </summary>
        private double VTU = 0.001;
        private double YTU;
        private double ZTU;
        private readonly FND STU = new FND();
        private readonly YID HGU = new YID();
        private readonly JKD QVD;
        private readonly RND QHU = new RND();
        private CentreDistanceOffsetMethod UGU;
        /// <summary>
        /// Starts empty, so the first read of RYET replaces it with the seeded two-point table.
        /// </summary>
        private CEN TGU = new CEN()
        {
            MPUG = "Cutter Height",
            EPUG = "Center Distance Offset",
            TSDG = SCV.SD,
            JPUG = SCV.SU,
        };
        private AnalysisMethod MGU;
        #endregion // Private
        #region ZTO
        /// <summary>
        /// Which inputs are checked for validity depends on the offset method. Crown checks the
        /// user table plus the crown length and depth. The parabolic method checks the offset value
        /// plus the crown length and depth. Any other method checks the user table and the offset
        /// value. Base properties are always yielded first.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var p in base.invalidReportableProperties)
                    yield return p;
                if (DYET == CentreDistanceOffsetMethod.ConstantCentreDistanceOffset)
                {
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => KYET);
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => EYET);
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => MYET);
                }
                else if (DYET == CentreDistanceOffsetMethod.ParabolicCurveForCentreDistanceOffset)
                {
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => UYET);
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => EYET);
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => MYET);
                }
                else
                {
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => KYET);
                    yield return (System.Linq.Expressions.Expression<GXL>)
                        (() => UYET);
                }
            }
        }
        #endregion // ZTO
    }
}
