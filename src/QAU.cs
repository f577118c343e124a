using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry;
using CALLEMEX.Materials;
using CALLEMEX.Materials.Efficiency;
using CALLEMEX.Gears;
using Prodige.Drawing;
namespace CALLEMEX
{
    /// <summary>
    /// Hypoid mesh design. The base gears, calculators and gear set are exposed through casts to
    /// the hypoid types OAU, WAU and UAU.
    /// </summary>
    [Description("Hypoid Gear Mesh Design")]
    public sealed class QAU : AGMAGleasonConicalGearMeshDesign
    {
#region Fields -(2010.10.04)
        private static readonly TranslatableString0Parameters KKM;
        /// <summary>
        /// Maps a module range in metres to a recommended backlash range in metres. Each key runs
        /// from the larger module to the smaller one, e.g. 0.0254 down to 0.0127.
        /// </summary>
        private static readonly Dictionary<DoubleRange, DoubleRange> CKM;
#endregion
#region Constructors -(2010.10.04)

        static QAU()
        {
            // Reported by GVKT when the application is Automotive and QBGT is zero.
            KKM = "Unable to determine Load Distribution Factor. At least one member must be straddle mounted if the gear set application is Automotive.";//Language=Duplicate
            CKM = new Dictionary<DoubleRange, DoubleRange>(); {
                CKM.Add(new DoubleRange(0.0254, 0.0127), new DoubleRange(0.5 / 1000, 0.75 / 1000));
                CKM.Add(new DoubleRange(0.0127, 0.00847), new DoubleRange(0.3 / 1000, 0.4 / 1000));
                CKM.Add(new DoubleRange(0.00847, 0.00635), new DoubleRange(0.2 / 1000, 0.24 / 1000));
                CKM.Add(new DoubleRange(0.00635, 0.00423), new DoubleRange(0.15 / 1000, 0.2 / 1000));
                CKM.Add(new DoubleRange(0.00423, 0.00254), new DoubleRange(0.1 / 1000, 0.15 / 1000));
                CKM.Add(new DoubleRange(0.00254, 0.0), new DoubleRange(0.05 / 1000, 0.1 / 1000));
            }
        }
        internal QAU(OAU P, OAU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }
        public QAU(UAU P) : base(P) { }

#endregion

#region Properties & Events

#region SZRT

        [Browsable(false)]
        [NamedObjectList("Hypoid Gears", Interleave = true)]
        //Language=Duplicate
        public IReadOnlyList<OAU> NTGT
        {
            [DebuggerHidden]
            get { return base.NTGT.Cast<OAU>().ToList(); }
        }
        [Browsable(false)]
        [NamedObjectList("Hypoid Meshed Gears", Interleave = true)]
        //Language=Duplicate
        public IReadOnlyList<WAU> SZRT
        {
            [DebuggerHidden]
            get { return base.SZRT.Cast<WAU>().ToList(); }
        }
        [Browsable(false)]
        [ExpandableProperty("Hypoid Gear Set")]
        public UAU QTGT
        {
            [DebuggerHidden]
            get
            {
                return (UAU)base.QTGT;
            }
        }

        #region Gear Properties

        public OAU GAGT
        {
            get { return (OAU)((ConicalGearMeshDesign)this).GAGT; }
        }

        public OAU DAGT
        {
            get { return (OAU)((ConicalGearMeshDesign)this).DAGT; }
        }

        /// <summary>
        /// Gets the gear calculator.
        /// </summary>
        /// <value>The gear calculator.</value>
        public WAU EIGT
        {
            get { return (WAU)CCM; }
        }

        /// <summary>
        /// Gets the pinion calculator.
        /// </summary>
        /// <value>The pinion calculator.</value>
        public WAU QIGT
        {
            get { return (WAU)FCM; }
        }

        #endregion

#endregion

        protected override void WDL()
        {
            // CCM belongs to the gear (ITGT) and FCM to the pinion (PTGT), matching EIGT and QIGT.
            CCM = new WAU(this, ITGT);
            FCM = new WAU(this, PTGT);
        }

#region Gear Properties

        /// <summary>
        /// Gets the gear.
        /// </summary>
        /// <value>The gear.</value>
        public OAU ITGT
        {
            get { return (OAU)((CCU)this).ITGT; }
        }

        /// <summary>
        /// Gets the pinion.
        /// </summary>
        /// <value>The pinion.</value>
        public OAU PTGT
        {
            get { return (OAU)((CCU)this).PTGT; }
        }

        public override double HDL
        {
            get { return QTGT.HNKT; }
        }

        public override double YJL
        {
            get
            {
                return QTGT.YJL;
            }
            // The drop always comes from the gear set, so setting it on the mesh is rejected.
            set { throw new InvalidOperationException("Cannot set drop on a mesh! "); }
        }

#region Additional Variable Constants

        /// <summary>
        /// Calculates the list of fields that will be reported in Mesh, Gear, and Pinion
        /// calculators as read-only values.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                    yield return property;
                // When QUE.GLIT is true, DWET is left out of the read-only list.
                if (QUE.GLIT)
                    yield break;
                yield return () => DWET;
            }
        }

        /// <summary>
        /// Calculates the list of fields that will be reported in Mesh, Gear, and Pinion
        /// calculators as hidden values.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                foreach (var property in base.hiddenReportableProperties)
                    yield return property;
                // The same QUE.GLIT rule keeps DWET out of the hidden list.
                if (QUE.GLIT)
                    yield break;
                yield return () => DWET;
            }
        }

#endregion

        public override double LJL => QTGT.LJL;
        public override DoubleRange SJL
        {
            get
            {
                // The first range that contains the module GBO supplies the backlash. If no range
                // contains it, the property throws.
                foreach (var pair in CKM.Keys)
                {
                    if (pair.ContainsDistance(QTGT.GBO))
                        return CKM[pair];
                }
                throw new InvalidOperationException("Cannot determine recommended backlash for the given module");
            }
        }

        public override double YGL(EfficiencyRatingMethod P, double TT, GearFlanks GT)
        {
            // The rating method P is ignored, so every method gets the same EGFT result.
            double efficiency = EGFT(TT, GT);
            return efficiency;
        }
        /// <summary>
        /// Mesh efficiency with the coefficient of friction P, from the sliding along the teeth
        /// only (none along the profile). The force normal to the tooth has cos α_n of it in the
        /// pitch plane, across the tooth trace; the friction μ acts along the trace, in the
        /// direction of the sliding, which follows the difference of the spiral angles ψ1, ψ2.
        /// With the pinion driving (the drive flank) η = (cos α_n + s μ tan ψ2) / (cos α_n + s μ
        /// tan ψ1), with the wheel driving (the coast flank) η = (cos α_n − s μ tan ψ1) / (cos
        /// α_n − s μ tan ψ2), s the sign of tan ψ1 − tan ψ2; with equal spiral angles it is 1. The
        /// drive and coast pressure angles are the set's (MRL, DRL).
        /// </summary>
        private double EGFT(double P, GearFlanks TT)
        {
            // The worst flank is the one with the lower efficiency.
            if (TT == GearFlanks.Worst)
                return Math.Min(EGFT(P, GearFlanks.Driving), EGFT(P, GearFlanks.Coast));
            bool pinionDrives = TT == GearFlanks.Driving;
            double cosAlpha = Math.Cos(pinionDrives ? QTGT.MRL : QTGT.DRL);
            double tanPinion = Math.Tan(GAGT.KDL);
            double tanWheel = Math.Tan(DAGT.KDL);
            double s = Math.Sign(tanPinion - tanWheel);
            return pinionDrives
                ? (cosAlpha + s * P * tanWheel) / (cosAlpha + s * P * tanPinion)
                : (cosAlpha - s * P * tanPinion) / (cosAlpha - s * P * tanWheel);
        }

        public override string BGL(EfficiencyRatingMethod P)
        {
            // The same standard is named for every rating method, in line with YGL.
            return "ISO/TR 22849:2011(E)";
        }
        public override double MEL => 0;

        #endregion

#endregion

#region Protected Virtual Properties

        public override double XRL
        {
            get
            {
                // This is 0.0254 divided by the module in metres. For example, a module of 0.00254
                // gives p = 10, and the result is 10^-0.25 ≈ 0.562. Above p = 16 the value is held
                // at 0.5, which equals 16^-0.25, so there is no jump at the limit.
                var p = 0.0254 / this.QTGT.GBO;
                if (p > 16) return 1.0 / 2.0;
                return Math.Pow(p, -1.0 / 4.0);
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                yield return () => PinionFaceWidthOffset;
                // ATFT is always listed as invalid. ZBDT is listed unless both JHL and QHL are
                // true.
                if (this.QTGT.JHL && this.QTGT.QHL)
                    yield break;
                yield return () => ZBDT;
            }
        }

        public override double HML
        {
            get
            {
                if (QTGT.GTL) return base.HML;
                // Unless GTL is set, this empirical fit is used and the result is clamped to the
                // range 1.0 to 1.15.
                var an = 0.2111 * Math.Pow(QTGT.EXCT / DAGT.KVKT, 0.2788 / Math.Log10(Math.Sin(DAGT.JVKT))) + 0.7889;
                return Math.Max(1.0, Math.Min(1.15, an));
            }
        }

        public override double GML => 0.05;

        public override double BJL
        {
            get
            {
                // The angles DWET and GQL are taken in radians, as Math.Sin, Math.Cos and Math.Tan
                // expect.
                var GHAP = Math.Sqrt((Math.Sin(DWET) - Math.Cos(DWET)) / Math.Tan(DWET - DAGT.GQL) * (Math.Cos(GAGT.GQL) * Math.Cos(DAGT.VUW) / Math.Cos(DAGT.GQL)));
                return GHAP;
            }
        }

#endregion

#region Methods
#region Validation
        public bool GVKT(HAL P)
        {
            // Returns false and adds KKM to the status for an automotive set with QBGT zero.
            // Otherwise the status is left untouched.
            if (QTGT.CDGT.TEB.TCUT == TransmissionApplications.Automotive && QBGT == 0) { 
                PXL.ET( P, KKM); 
                return false; 
            }
            return true;
        }

        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
            // Runs after the base checks, so the mounting error is added on top of the base
            // messages.
            GVKT(status);
        }
#endregion

#endregion



    }
}
