/*
 * Holds a single shared set of plunge-shaver generation settings, created with fixed defaults on
 * the first access to LYY. Because the constructor is private, LYY is the only way to get an
 * instance. Most setters check their value and throw ArgumentException before the field changes,
 * then raise a change notification. QWD reads JKJT from this instance to decide whether to look
 * for more than one angle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;
using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
using CALLEMEX.Utility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Plunge Shaver Settings")]
    public sealed class UWD : CallemexNotifiableObject
    {
        int HCU, TCU, GCU, DCU, UCU, MCU, ECU;
        TransversePlaneReductionMethod JCU;
        bool QCU;
        double RCU;
        int KCU;
        MicroGeometryDefinitionMethod HVD, TVD;
        static UWD KEU;
        bool CCU;
        bool FCU;

        UWD()
        {
        }

        public static UWD LYY
        {
            get
            {
                // The initializer runs through the property setters, so every default passes the
                // same checks (for example 201 tip points is at least 31, and 8 decimal places
                // lies within 3 to 10) and raises notifications before the instance is stored.
                // JKJT, BRJT and ZRJT are not set, so they start false.
                if (KEU == null)
                    KEU = new UWD
                    {
                        DKJT = 21,
                        TKJT = 201,
                        UKJT = 21,
                        EKJT = 800,
                        MKJT = 201,
                        RKJT = 50,
                        QKJT = TransversePlaneReductionMethod.BSpline,
                        KKJT = 8,
                        SRJT = 0,
                        CKJT = MicroGeometryDefinitionMethod.NormalToInvolute,
                        FKJT = MicroGeometryDefinitionMethod.NormalToInvolute,
                        HKJT = 1,
                    };
                return KEU;
            }
        }
        /// <summary>
        /// BRJT and ZRJT store their value without raising a change notification, unlike the
        /// settings below.
        /// </summary>
        public bool BRJT { get=>CCU; set => CCU = value; }

        [SFL("Use Variable Conjugate Shaver Radius Range?", UVL.ItSelf)]
        public bool ZRJT { get => FCU; set => FCU = value; }

        [SFL("Number of Solver Initial Guesses",MeasurementType.UniformBounded)]
        public int SRJT { get => KCU; set {
                // Notifies only when the value actually changes; the other notifying setters
                // notify on every assignment, even when the value is the same.
                if (KCU != value)
                {
                    KCU = value;
                    this.onPropertyChanged();
                }
            }
        }

        [SFL("Extend Gear Surface Factor", MeasurementType.Scaler)]
        public double HKJT { get => RCU; set
            {
                // A value below 1 throws and leaves RCU unchanged; the default of 1 is the
                // smallest accepted value.
                if (value < 1)
                    throw new ArgumentException("The tooth surface factor must not be less than than 1.");
                RCU = value;
                this.onPropertyChanged();
            }

        }

        [SFL("Number of Gear Tip Transverse Planes")]
        public int TKJT { get => TCU; set {
                // A value that NT flags throws before TCU changes, so the count keeps its last
                // accepted value; the default of 201 passes.
                if (value.NT())
                    throw new ArgumentException("The number of transverse planes on the input gear tip must be an odd number.");
                TCU = value;
                this.onPropertyChanged();
            }
        }

        /// <summary>
        /// Fixed at 100 with no setter; ToString reports it as the involute transverse plane count.
        /// </summary>
        public int GKJT => 100;

        [SFL("Number of Cutter Transverse Planes")]
        public int DKJT { get => HCU; set {
                // Checked with NT in the same way as TKJT; the default of 21 passes.
                if (value.NT())
                    throw new ArgumentException("The number of transverse planes on the shaver involute must be an odd number.");
                HCU = value;
                this.onPropertyChanged();
            }
        }

        [SFL("Number of Points on Each Shaver Transverse Plane")]
        public int UKJT { get => GCU; set
            {
                // There is no range check, so any int, including zero or a negative value, is
                // stored.
                GCU = value;
                this.onPropertyChanged();
            }
        }

        [SFL("Number of Points on the Tip")]
        public int MKJT { get => ECU; set {
                // The smallest accepted value is 31: for example, 30 throws and 31 is stored.
                if (value < 31)
                    throw new ArgumentException("The number of points on the input gear tip must be greater than 30.");
                ECU = value;
                this.onPropertyChanged();
            }
        }

        [SFL("Number of Points on the Input Gear Involute")]
        public int EKJT { get => MCU; set {
                // Same lower bound of 31 as MKJT; the default is 800.
                if (value < 31)
                    throw new ArgumentException("The number of points on the input gear involute must be greater than 30.");
                MCU = value;
                this.onPropertyChanged();
            }
        }

        [SFL("Find Multiple Gear Rotation Angle Solutions?", UVL.ItSelf)]
        public bool JKJT { get => QCU; set { QCU = value; this.onPropertyChanged(); }
        }

        [SFL("Transverse Plane Reduction Method", UVL.ItSelf)]
        public TransversePlaneReductionMethod QKJT { get => JCU;
            set { JCU = value; this.onPropertyChanged();
            }
        }

        [SFL("Number of Display Points per Transverse Plane", UVL.ItSelf)]
        public int RKJT { get => DCU; set {
                // The smallest accepted value is 6; the default is 50.
                if (value < 6)
                    throw new ArgumentException("The number of display points on the transverse plane must be greater than 5.");
                DCU = value;
                this.onPropertyChanged();
            }
        }

        [SFL("Number of Decimal Places to Round the Displayed Transverse Planes", UVL.ItSelf)]
        public int KKJT {
            get => UCU;
            set
            {
                // Both ends are inclusive, so 3 and 10 are accepted while 2 or 11 throw; the
                // default is 8.
                if (value < 3 || value > 10)
                    throw new ArgumentException("The number of points on the input gear involute must be between 3 and 10.");
                UCU = value;
                this.onPropertyChanged();
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Lists only the six plane and point counts, one labelled entry each through UT; the
            // other settings are left out.
            var P=new StringBuilder();
            P.UT("NumberOfGearTipTransversePlanes: {0}", TKJT);
            P.UT("NumberOfGearInvoluteTransversePlanes: {0}", GKJT);
            P.UT("NumberOfCutterTransversePlanes: {0}", DKJT);
            P.UT("NumberOfPickPointsAngleSegments: {0}", UKJT);
            P.UT("NumberOfPointsOnTheTip: {0}", MKJT);
            P.UT("NumberOfPointsOnTheInvolute: {0}", EKJT);
            return P.ToString();
        }

        /// <inheritdoc />
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
              // The base class's properties come first, then the tip-plane and point counts whose
              // setters validate their input.
              foreach (var P in base.invalidReportableProperties)
                  yield return P;
              yield return () => TKJT;
              yield return () => MKJT;
              yield return () => EKJT;
              yield return () => TKJT;
              yield return () => MKJT;
            }
        }

        [System.ComponentModel.Description("Transverse Plane Reduction Method")]
        public enum TransversePlaneReductionMethod
        {
            [System.ComponentModel.Description("Linear Interpolation")]
            LinearInterpolation,
            [System.ComponentModel.Description("B-Spline")]
            BSpline,
        }

        [SFL("Lead Display Method")]
        public MicroGeometryDefinitionMethod CKJT { get => HVD; set
            {
                // Any value is accepted and a notification is raised on every assignment; LYY sets
                // NormalToInvolute as the default for both display methods.
                HVD = value;
                this.onPropertyChanged();
            }
        }

        [SFL("Profile Display Method")]
        public MicroGeometryDefinitionMethod FKJT { get => TVD; set
            {
                TVD = value;
                this.onPropertyChanged();
            }
        }
        public override string Name => "Plunge Shaver Generation Settings";
    }
}
