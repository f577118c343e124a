/*
 * Builds an abstract conical gear mesh design on WIU. It retypes inherited members by casting,
 * derives an effective face width, and sets calculated values on two Overridable factors. The
 * longitudinal load distribution factor pairs two stored user fields, whose setters call LTGT
 * after each change, with a value chosen from the gear set's transmission application and QBGT.
 * Each read recomputes that value and rethrows any failure after printing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Klingelnberg Conical Gear Mesh Design")]
    public abstract class KlingelnbergConicalGearMeshDesign : WIU
    {
        [BJV(nameof(UseUserSpecifiedLoadDistributionFactorLongitudinal))] private bool useUserSpecifiedLoadDistributionFactorLongitudinal = false;
        [BJV(nameof(UserSpecifiedLoadDistributionFactorLongitudinal))] private double userSpecifiedLoadDistributionFactorLongitudinal = 1.0;

        protected KlingelnbergConicalGearMeshDesign(WXU pinion, WXU wheel, int pinionNumberOfTeeth, int wheelNumberOfTeeth)
            : base(pinion, wheel, pinionNumberOfTeeth, wheelNumberOfTeeth)
        {
        }

        protected KlingelnbergConicalGearMeshDesign(SXU gearSet) : base(gearSet)
        {
        }

        /// <summary>
        /// Each read builds a new list by casting every base element, so an element of another type
        /// throws InvalidCastException and repeated reads allocate fresh lists.
        /// </summary>
        public new IReadOnlyList<WXU> NTGT
        {
            [DebuggerHidden]
            get { return base.NTGT.Cast<WXU>().ToList(); }
        }

        /// <summary>
        /// Same casting copy as NTGT, with elements cast to YXU.
        /// </summary>
        public new IReadOnlyList<YXU> SZRT
        {
            [DebuggerHidden]
            get { return base.SZRT.Cast<YXU>().ToList(); }
        }

        /// <summary>
        /// The direct casts here and in GAGT and DAGT throw InvalidCastException when the base
        /// value has another type.
        /// </summary>
        public new SXU QTGT
        {
            [DebuggerHidden]
            get { return (SXU)base.QTGT; }
        }

        public new WXU GAGT
        {
            get { return (WXU)base.GAGT; }
        }

        public new WXU DAGT
        {
            get { return (WXU)base.DAGT; }
        }

        public YXU PinionMeshedGear
        {
            get { return (YXU)CCM; }
        }

        public YXU WheelMeshedGear
        {
            get { return (YXU)FCM; }
        }

        public override DoubleRange SJL
        {
            get { return null; }
        }

        [SFL("Effective Face Width", "b<sub>eff</sub>", MeasurementType.LengthShort, new UVL[] { })]
        public double EffectiveFaceWidth
        {
            get
            {
                // Takes 0.85 of the smaller JRV of GAGT and DAGT: with 0.030 and 0.028 the result
                // is 0.0238.
                double effectiveFaceWidth = 0.85 * Math.Min(GAGT.JRV, DAGT.JRV);
                return effectiveFaceWidth;
            }
        }

        [SFL("Application Factor", "K<sub>A</sub>", MeasurementType.Number, new UVL[] { })]
        public override Overridable<double> HQL
        {
            get
            {
                Overridable<double> applicationFactor = base.HQL;
                // Every read overwrites the calculated value on the base Overridable with
                // MSKT(false); the setter passes the value straight to base.
                applicationFactor.SetCalculatedValue(MSKT(false));
                return applicationFactor;
            }
            set { base.HQL = value; }
        }

        [SFL("Net Face Width", "F'", MeasurementType.LengthShort, new UVL[] { })]
        public override double TQL
        {
            // Reads JRV from the gear set's DAGT through QTGT, not from this mesh's own DAGT
            // property.
            get { return QTGT.DAGT.JRV; }
        }

        [SFL("Load Distribution Factor (Longitudinal)", "K<sub>&beta;</sub>", MeasurementType.Number, new UVL[] { })]
        public Overridable<double> LoadDistributionFactorLongitudinal
        {
            get
            {
                try
                {
                    // Built fresh from the two stored fields on every read, so changes to the
                    // returned object take effect only when it is assigned back through the
                    // setter.
                    Overridable<double> loadDistributionFactor = new Overridable<double>
                    {
                        OverrideValue = UserSpecifiedLoadDistributionFactorLongitudinal,
                        Overridden = UseUserSpecifiedLoadDistributionFactorLongitudinal
                    };
                    loadDistributionFactor.SetCalculatedValue(CalculateLoadDistributionFactorLongitudinal(), "From KN3030 Table 5.3");
                    return loadDistributionFactor;
                }
                catch (Exception exception)
                {
                    // throw; rethrows with the original stack, so callers still see the failure
                    // after it is printed.
                    CALLEMEXConsole.WriteLine(exception.Message);
                    throw;
                }
            }
            set
            {
                // Overridden is always copied, but OverrideValue only while overriding, so
                // switching the override off keeps the last user value. Each property assignment
                // calls LTGT, so LTGT runs twice when Overridden is true.
                UseUserSpecifiedLoadDistributionFactorLongitudinal = value.Overridden;
                if (UseUserSpecifiedLoadDistributionFactorLongitudinal)
                {
                    UserSpecifiedLoadDistributionFactorLongitudinal = value.OverrideValue;
                }
            }
        }

        public double UserSpecifiedLoadDistributionFactorLongitudinal
        {
            get { return userSpecifiedLoadDistributionFactorLongitudinal; }
            set
            {
                userSpecifiedLoadDistributionFactorLongitudinal = value;
                LTGT();
            }
        }

        public bool UseUserSpecifiedLoadDistributionFactorLongitudinal
        {
            get { return useUserSpecifiedLoadDistributionFactorLongitudinal; }
            set
            {
                useUserSpecifiedLoadDistributionFactorLongitudinal = value;
                LTGT();
            }
        }

        public double CalculateLoadDistributionFactorLongitudinal()
        {
            double baseFactor = 1.5;
            // The result is 1.5 times a multiplier chosen by application and QBGT. Automotive with
            // QBGT 1 gives 1.5 × 1.1 = 1.65; Industrial with QBGT 0 gives 2.25.
            switch (QTGT.CDGT.TEB.TCUT)
            {
                case TransmissionApplications.Aircraft:
                    switch (QBGT)
                    {
                        case 2:
                            return baseFactor * 1.0;
                        case 1:
                            return baseFactor * 1.0;
                        case 0:
                            return baseFactor * 1.25;
                    }
                    break;
                case TransmissionApplications.Automotive:
                    switch (QBGT)
                    {
                        case 2:
                            return baseFactor * 1.0;
                        case 1:
                            return baseFactor * 1.1;
                        case 0:
                            return baseFactor * 1.25;
                    }
                    break;
                case TransmissionApplications.Industrial:
                case TransmissionApplications.Marine:
                case TransmissionApplications.Other:
                    switch (QBGT)
                    {
                        case 2:
                            return baseFactor * 1.1;
                        case 1:
                            return baseFactor * 1.25;
                        case 0:
                            return baseFactor * 1.5;
                    }
                    break;
            }
            // Reached for an application not listed above, and also when QBGT is not 0, 1 or 2,
            // because each inner switch then breaks out to here.
            throw new Exception("Unknown Transmission Application");
        }
    }
}
