using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// Gear rating. Base for bevel, cylindrical and worm gear ratings
    /// </summary>
    [System.ComponentModel.Description("Abstract Gear Rating")]
    public abstract class XFG : NRG, ZQG, WJG
    {
        /// <summary>
        /// Gets the load being transmitted by the gear at the operating point being analysed.
        /// </summary>
        public abstract double HTO
        {
            get;
        }

        /// <summary>
        /// Gets the global values applicable to the gear during rating.
        /// </summary>
        public abstract MFG GDV
        {
            get;
        }

        /// <summary>
        /// Gets the detailed values applicable to the gear during rating.
        /// </summary>
        public abstract MFG DDV
        {
            get;
        }

        /// <summary>
        /// Get the gear rating for the given failure mode. 
        /// </summary>
        /// <param name="P">The type of failure to check.</param>
        /// <param name="TT">The gear flank to rate.</param>
        /// <param name="GT">Use fatigue based rating if YES, else use static rating method.</param>
        /// <returns>The overall gear rating.</returns>
        public abstract CIP HEO(FailureModes P, GearFlanks TT = GearFlanks.Worst, bool GT = true);

        public double ESO(FailureModes P, GearFlanks TT, bool GT = true)
        {
            if (TT == GearFlanks.Worst)
            {
                // A worst-flank request is resolved by rating flank A and flank B separately, so
                // HEO runs twice. The larger AFGT is kept because damage grows as the gear gets
                // worse.
                return Math.Max(HEO(P, GearFlanks.FlankA, GT).AFGT, HEO(P, GearFlanks.FlankB, GT).AFGT);
            }

            // A specific flank is passed straight through, so the caller gets exactly the flank it
            // asked for.
            return this.HEO(P, TT, GT).AFGT;
        }


        /// <summary>
        /// Gets the supported failure modes for this gear.
        /// </summary>
        protected abstract List<FailureModes> UDV { get; }

        internal const string LAG = "Damage (Bending)";
        internal const string WAG = "Damage (Contact)";

        /// <summary>
        /// Gets the supported failure modes for this gear.
        /// </summary>
        protected static List<FailureModes> VAG = new List<FailureModes> { FailureModes.StaticRootTension, FailureModes.StaticFlankPitting, FailureModes.TransmissionError };
        
        /// <summary>
        /// This wraps UDV as a method so it can be handed to the cache as the value factory.
        /// </summary>
        private List<FailureModes> VCGT()
        {
            return UDV;
        }

        private bool LCGT(FailureModes P)
        {
            return YJG.P(this, P);
        }

        private double WCGT()
        {
            return ESO(FailureModes.RootTension, GearFlanks.Worst, true);
        }

        private double YCGT()
        {
            return ESO(FailureModes.FlankPittingAndWear, GearFlanks.Worst, true);
        }
        
        /// <summary>
        /// Gets the supported failure modes for this gear.
        /// </summary>
        public List<FailureModes> IHV
        {
            get
            {
                // Each cached property uses its own key string. Reusing a key here or below would
                // let two properties share one stored value.
                return Cache.LT<List<FailureModes>>("SupportedFailureModes", VCGT);
            }
        }

        /// <summary>
        /// Gets the cast list of mesh analyses within this rating.
        /// </summary>
        public List<AFG> JTGT
        {
            get
            {
                // Every call builds a new list. Cast throws InvalidCastException if any mesh
                // analysis in the base list is not an AFG.
                return base.JTGT.Cast<AFG>().ToList<AFG>();
            }
        }

        /// <summary>
        /// Gets the minimum safety required for the given failure mode.
        /// </summary>
        /// <param name="P">The failure mode to retrieve safety for.</param>
        /// <returns>The safety, or NaN if that failure mode is not supported in this rating method.</returns>
        public double PHV(FailureModes P)
        {
            return MFW.OGL(P);
        }

        /// <summary>
        /// Gets the meaningful, non obvious short name associated with the failure mode.
        /// </summary>
        /// <param name="P">The failure mode to retrieve short name for.</param>
        /// <returns>The short name, or an empty string if that failure mode is not supported in this rating method.</returns>
        public string JSO(FailureModes P)
        {
            return QTGT.JSO(P);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="P">Drive driving this rating.</param>
        /// <param name="TT">Gear pair for this rating.</param>
        protected XFG(JCU P, PFG TT) : base(P, TT)
        {
        }

        /// <summary>
        /// Gets the dynamic factor for the given failure mode.
        /// </summary>
        /// <param name="P">The type of failure to check.</param>
        /// <param name="TT">The gear flank to rate.</param>
        /// <returns>The dynamic factor.</returns>
        public double JCGT(FailureModes P, GearFlanks TT = GearFlanks.Worst)
        {
            // If no mesh analysis matches the flank, QCGT returns a default RFG whose members are
            // both null.
            RFG a = QCGT(P, TT);
            // Checking for null teeth guards the empty case, where the dynamic factor is reported
            // as 0 instead of dereferencing null.
            if (a.DT == null)
            {
                return 0;
            }
            else
            {
                return a.DT.TUV(a.GT, P);
            }
        }

        /// <summary>
        /// Structure that collects the properties to return when getting the mesh analysis that has greatest/least dynamic factor or rating.
        /// </summary>
        [CEG]
        public struct RFG
        {
            /// <summary>
            /// Mesh analysis with greatest/least dynamic factor or rating.
            /// </summary>
            private readonly JXG P;

            /// <summary>
            /// Teeth, on mesh analysis, with greatest/least dynamic factor or rating.
            /// </summary>
            private readonly YFG TT;

            /// <summary>
            /// Constructor of greatest dynamic factor returning structure.
            /// </summary>
            /// <param name="P">Teeth, on mesh analysis, with greatest/least dynamic factor or rating.</param>
            /// <param name="TT">Mesh analysis with greatest/least dynamic factor or rating.</param>
            public RFG(YFG P, JXG TT)
            {
                // The first argument is the teeth and the second is the mesh analysis. The teeth
                // go into field TT and the mesh into field P, which is the crossing that DT and GT
                // read back.
                this.TT = P;
                this.P = TT;
            }

            /// <summary>
            /// Gets the mesh analysis with greatest/least dynamic factor or rating.
            /// </summary>
            public JXG GT
            {
                // A default-constructed RFG returns null here.
                get
                {
                    return this.P;
                }
            }

            /// <summary>
            /// Gets the teeth, on mesh analysis, with greatest/least dynamic factor or rating.
            /// </summary>
            public YFG DT
            {
                get
                {
                    return this.TT;
                }
            }
        }

        /// <summary>
        /// Get the mesh analysis with greatest/least dynamic factor.
        /// </summary>
        /// <param name="P">The type of failure to check.</param>
        /// <param name="TT">The gear flank to rate.</param>
        /// <returns>The mesh analysis.</returns>
        public RFG QCGT(FailureModes P, GearFlanks TT = GearFlanks.Worst)
        {
            // Worst keeps every pair. A named flank keeps only the pairs whose mesh analysis
            // considers that flank.
            IEnumerable<RFG> b = TT == GearFlanks.Worst ? this.MDV : this.MDV.Where(pair => pair.GT.IDV(TT));
            // When no pair is left, a default RFG with null members is returned. Callers must test
            // DT for null before using it.
            if (b.Any() == false)
            {
                return new RFG();
            }

            // Pairs are compared by the dynamic factor that the teeth report for their own mesh
            // analysis.
            return VUV.MT(b, pair => pair.DT.TUV(pair.GT, P));
        }

        /// <summary>
        /// Get the mesh analysis with greatest/least rating.
        /// </summary>
        /// <param name="P">The type of failure to check.</param>
        /// <param name="TT">The gear flank to rate.</param>
        /// <returns>The tooth.</returns>
        public RFG RCGT(FailureModes P, GearFlanks TT = GearFlanks.Worst)
        {
            // This uses the same flank filter as QCGT.
            IEnumerable<RFG> b = TT == GearFlanks.Worst ? this.MDV : this.MDV.Where(pair => pair.GT.IDV(TT));
            if (b.Any() == false)
            {
                return new RFG();
            }

            // The teeth must be an XFG or the cast throws. The requested flank, including Worst,
            // is passed on to HEO unchanged.
            return VUV.UT(b, pair => ((XFG)pair.DT).HEO(P, TT, true).OVZ);
        }

        /// <summary>
        /// Gets the mesh analysis with the heaviest gear damage.
        /// </summary>
        public RIP KCGT
        {
            get
            {
                // Only the supported modes that YJG.P accepts for this gear take part in the
                // damage search.
                List<FailureModes> a = this.IHV.Where(mode => LCGT(mode)).ToList();
                return HQG.CT(this, a);
            }
        }

        /// <summary>
        /// Gets the cycles the gear will last for the given failure mode.
        /// </summary>
        /// <param name="P">The type of failure to check.</param>
        /// <param name="TT">The gear flank to rate.</param>
        /// <returns>The cycles to failure.</returns>
        public double VKGT(FailureModes P, GearFlanks TT = GearFlanks.Worst)
        {
            // Both flanks are evaluated first. A flank with zero surface speed produces 0 cycles,
            // which would always win the minimum below.
            if (TT == GearFlanks.Worst)
            {
                double a = VKGT(P, GearFlanks.FlankA);
                double b = VKGT(P, GearFlanks.FlankB);

                // if one flank is a dummy pair...
                if (this.EDV(GearFlanks.FlankA) == 0)
                {
                    return b;
                }
                if (this.EDV(GearFlanks.FlankB) == 0)
                {
                    return a;
                }

                // return the worse...
                return Math.Min(a, b);
            }

            // Cycles = surface speed × SIDG / load. For example, 2 × 1000 / 4 = 500. A zero load
            // gives ±Infinity, or NaN when the numerator is also 0.
            return this.EDV(TT) * this.HEO(P, TT).SIDG / this.HTO;
        }

        /// <summary>
        /// Gets the number of cycles before the failure mode occurs based on the minimum
        /// reliabiity required for the fatigue failure modes.
        /// </summary>
        /// <param name="P">The type of failure to check.</param>
        /// <returns>The cycles to failure for the fatigue failure mode.</returns>
        public double CCGT(FailureModes P)
        {
            // This always uses the fatigue rating, and both flanks are always counted with no
            // surface-speed test.
            return Math.Min(this.HEO(P, GearFlanks.FlankA).SIDG, this.HEO(P, GearFlanks.FlankB).SIDG);
        }

        /// <summary>
        /// Gets the Damage based upon bending, the lower the damage the more durable the gear 
        /// </summary>
        [SFL("Damage (Bending)", MeasurementType.Stress, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double JDV
        {
            get
            {
                // Computed once through WCGT and reused via the cache under its key.
                return Cache.LT<double>("DamageBending", WCGT);
            }
        }

        /// <summary>
        /// The damage based upon contact, the lower the damage the more durable the gear 
        /// </summary>
        [SFL("Damage (Contact)", MeasurementType.Stress, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double QDV
        {
            get
            {
                return Cache.LT<double>("DamageContact", YCGT);
            }
        }

        [SFL("Bending Safety Factor for Fatigue", "S<sub>F</sub>", MeasurementType.Unitless, StringToDisplayIfNaN = "Not Rateable")]
        public double FCGT
        {
            get
            {
                // This is the same value as UKGT, exposed under a different report label and
                // symbol.
                return this.UKGT;
            }
        }

        [SFL("Contact Safety Factor for Fatigue", "S<sub>H</sub>", MeasurementType.Unitless, StringToDisplayIfNaN = "Not Rateable")]
        public double XCGT
        {
            get
            {
                // This is the same value as MKGT, exposed under a different report label and
                // symbol.
                return this.MKGT;
            }
        }

        
        
        private double BCGT()
        {
            // The bending safety factor is taken from the worst-flank fatigue rating of root
            // tension.
            return HEO(FailureModes.RootTension, GearFlanks.Worst, true).OVZ;
        }
        
        private double ZCGT()
        {
            return HEO(FailureModes.FlankPittingAndWear, GearFlanks.Worst, true).OVZ;
        }

        /// <summary>
        /// Gets the ratio between allowable stress number and nominal bending stress number
        /// </summary>
        [MQV("FactorOfSafetyForBending", MaxValueToPerformCheck = 7, AbsoluteTolerance = 0.01, RelativeTolerance = 0.01)]
        public double UKGT
        {
            get
            {
                return Cache.LT<double>("SafetyFactorForBending", BCGT);
            }
        }

        /// <summary>
        /// The ratio between allowable stress number flank and nominal contact stress number
        /// </summary>
        [MQV("FactorOfSafetyForContact", MaxValueToPerformCheck = 7, AbsoluteTolerance = 0.01, RelativeTolerance = 0.01)]
        public double MKGT
        {
            get
            {
                return Cache.LT<double>("SafetyFactorForContact", ZCGT);
            }
        }

        /// <summary>
        /// Overall gear rating. Returns the combination of bending and contact fatigue reliability
        /// </summary>
        [SFL("Total Gear Reliability", MeasurementType.Percentage, UVL.Reliability, StringToDisplayIfNaN = "Not Rateable")]
        [System.ComponentModel.Description("Reliability including bending and contact. The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
        public double ACGT
        {
            get
            {
                // A NaN bending reliability is treated as 1 so that a non-rateable mode leaves the
                // product unchanged.
                double a = this.GKGT;
                if (double.IsNaN(a))
                {
                    a = 1;
                }

                double b = this.DKGT;
                if (double.IsNaN(b))
                {
                    b = 1;
                }

                // Example: 0.99 × 0.98 = 0.9702. When both are NaN, the result is 1.
                return a * b;
            }
        }
        
        private double SCGT()
        {
            // The bending reliability is the ZIDG of the worst-flank fatigue rating for root
            // tension.
            return HEO(FailureModes.RootTension, GearFlanks.Worst, true).ZIDG;
        }
        
        /// <summary>
        /// Gets the gear reliability based upon bending
        /// </summary>
        [System.ComponentModel.Description("The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
        [SFL("Gear Reliability (Bending)", MeasurementType.Percentage, UVL.Reliability, StringToDisplayIfNaN = "Not Rateable")]
        public double GKGT
        {
            get
            {
                return Cache.LT<double>("GearReliabilityForBending", SCGT);
            }
        }
        
        private double HFGT()
        {
            return HEO(FailureModes.FlankPittingAndWear, GearFlanks.Worst, true).ZIDG;
        }

        /// <summary>
        /// Gets the gear reliability based upon contact
        /// </summary>
        [SFL("Gear Reliability (Contact)", MeasurementType.Percentage, UVL.Reliability, StringToDisplayIfNaN = "Not Rateable")]
        [System.ComponentModel.Description("The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
        public double DKGT
        {
            get
            {
                return Cache.LT<double>("GearReliabilityForContact", HFGT);
            }
        }

        private double TFGT()
        {
            // The static contact factor is read from the StaticFlankPitting rating of the worst
            // flank.
            return HEO(FailureModes.StaticFlankPitting, GearFlanks.Worst, true).OVZ;
        }

        /// <summary>
        /// Gets the ratio between allowable static flank stress number normalized and calculated static stress number 
        /// </summary>
        [SFL("Contact Safety Factor for Static", "S<sub>H</sub>", MeasurementType.Unitless, StringToDisplayIfNaN = "Not Rateable")]
        public double JKGT
        {
            get
            {
                return Cache.LT<double>("StaticSafetyFactorForContact", TFGT);
            }
        }
        
        private double GFGT()
        {
            return HEO(FailureModes.StaticRootTension, GearFlanks.Worst, true).OVZ;
        }

        /// <summary>
        /// Gets the ratio between allowable static stress number and nominal bending stress number
        /// </summary>
        [SFL("Bending Safety Factor for Static", "S<sub>F</sub>", MeasurementType.Unitless, StringToDisplayIfNaN = "Not Rateable")]
        public double EKGT
        {
            get
            {
                return Cache.LT<double>("StaticSafetyFactorForBending", GFGT);
            }
        }

        /// <summary>
        /// Gets the cycles the gear will last before bending failure
        /// </summary>
        [SFL("Cycles to Fail (Bending)", MeasurementType.Cycles, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double RDV
        {
            get
            {
                return Cache.LT<double>("BendingCyclesToFail", DFGT);
            }
        }
        
        private double DFGT()
        {
            // The cached bending cycles follow VKGT's worst-flank rule, which skips any flank with
            // zero surface speed.
            return VKGT(FailureModes.RootTension, GearFlanks.Worst);
        }

        /// <summary>
        /// Gets the cycles the gear will last before contact failure
        /// </summary>
        [SFL("Cycles to Fail (Contact)", MeasurementType.Cycles, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double KDV
        {
            get
            {
                return Cache.LT<double>("ContactCyclesToFail", UFGT);
            }
        }
        
        private double UFGT()
        {
            return VKGT(FailureModes.FlankPittingAndWear, GearFlanks.Worst);
        }

        /// <summary>
        /// Gets the cycles the gear will last before either bending or contact failure
        /// </summary>
        [SFL("Cycles to Fail", MeasurementType.Cycles, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double CDV
        {
            get
            {
                // Math.Min returns NaN if either input is NaN, so one non-rateable mode makes the
                // combined value show as "Not Rateable".
                return Math.Min(RDV, KDV);
            }
        }
        
        private double MFGT()
        {
            // Time to fail reuses CCGT's minimum SIDG across both flanks, not a cycles/speed
            // conversion.
            return CCGT(FailureModes.RootTension);
        }

        /// <summary>
        /// Gets the theoretical time before the nth worst bending failure occurs. Only has a value if the rating has
        /// been performed by passing in the rotating speed.
        /// </summary>
        [SFL("Time to Fail (Bending)", MeasurementType.Time, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double FDV
        {
            get
            {
                return Cache.LT<double>("BendingTimeToFail", MFGT);
            }
        }
        
        private double EFGT()
        {
            return CCGT(FailureModes.FlankPittingAndWear);
        }

        /// <summary>
        /// Gets the theoretical time before the nth worst contact failure occurs. Only has a value if the rating has
        /// been performed by passing in the rotating speed.
        /// </summary>
        [SFL("Time to Fail (Contact)", MeasurementType.Time, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double XDV
        {
            get
            {
                return Cache.LT<double>("ContactTimeToFail", EFGT);
            }
        }

        /// <summary>
        /// Gets the theoretical time before the nth worst failure occurs. Only has a value if the rating has
        /// been performed by passing in the rotating speed.
        /// </summary>
        [SFL("Time to Fail", MeasurementType.Time, StringToDisplayIfNaN = "Not Rateable")]
        public virtual double ADV
        {
            get
            {
                // A NaN from either mode propagates through Math.Min in the same way as CDV.
                return Math.Min(FDV, XDV);
            }
        }

        /// <summary>
        /// Gets the properties chosen from first order reporting properties that are
        /// not valid to be reported.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base exclusions are yielded first so that derived classes only add to them.
                foreach (Expression<GXL> k in base.invalidReportableProperties)
                {
                    yield return k;
                }

                // When the bag's JHL flag is false, these reliability, safety factor and damage
                // results are withheld from reports.
                if (MFW.QTGT.JHL == false)
                {
                    yield return () => this.GKGT;
                    yield return () => this.DKGT;
                    yield return () => this.ACGT;
                    yield return () => this.FCGT;
                    yield return () => this.XCGT;
                    yield return () => this.ADGT;
                    yield return () => this.EKGT;
                    yield return () => this.JKGT;
                    yield return () => this.JDV;
                    yield return () => this.QDV;
                }
            }
        }

        /// <summary>
        /// Gets the property bag for this rating.
        /// </summary>
        public new PFG QTGT
        {
            get
            {
                // Base.QTGT must hold a PFG or this cast throws InvalidCastException.
                return (PFG)base.QTGT;
            }
        }

        /// <summary>
        /// Gets the minimum safety factor normalised against required values.
        /// </summary>
        [SFL("Normalized Safety Factor for Fatigue", MeasurementType.NormalisedSafetyFactor)]
        [System.ComponentModel.Description("The minimum of contact and bending safety factors normalised against the requirement for fatigue failure")]
        public double ADGT
        {
            get
            {
                // The lower of the normalised bending and contact values governs. A NaN in either
                // propagates.
                return Math.Min(this.ICGT, this.NCGT);
            }
        }

        /// <summary>
        /// Gets the minimum safety factor normalised against required values.
        /// </summary>
        [SFL("Normalized Safety Factor for Static", MeasurementType.NormalisedSafetyFactor)]
        [System.ComponentModel.Description("The minimum of contact and bending safety factors normalised against the requirement for static failure")]
        public double IDGT
        {
            get
            {
                // The lower of the normalised static bending and contact values governs. A NaN in
                // either propagates.
                return Math.Min(this.PCGT, this.OCGT);
            }
        }

        /// <summary>
        /// Gets the normalised bending safety factor for fatigue.
        /// </summary>
        [System.ComponentModel.Description]
        [SFL("Normalized Bending Safety Factor for Fatigue", MeasurementType.NormalisedSafetyFactor)]
        public double ICGT
        {
            get
            {
                // Safety factor divided by required minimum. For example, 1.5 / 1.2 = 1.25, and
                // values of 1 or more meet the requirement. A required value of 0 gives Infinity.
                return this.UKGT / MFW.QTGT.JHV;
            }
        }

        /// <summary>
        /// Gets the normalised bending safety factor for static.
        /// </summary>
        [System.ComponentModel.Description]
        [SFL("Normalized Bending Safety Factor for Static", MeasurementType.NormalisedSafetyFactor)]
        public double PCGT
        {
            get
            {
                // The static bending factor is divided by its own static requirement RHV, not by
                // the fatigue requirement.
                return this.EKGT / MFW.QTGT.RHV;
            }
        }

        /// <summary>
        /// Gets the normalised contact safety factor for fatigue.
        /// </summary>
        [System.ComponentModel.Description]
        [SFL("Normalized Contact Safety Factor for Fatigue", MeasurementType.NormalisedSafetyFactor)]
        public double NCGT
        {
            get
            {
                // The contact fatigue factor is divided by EHV. For example, 1.1 / 1.0 = 1.1.
                return this.MKGT / MFW.QTGT.EHV;
            }
        }

        /// <summary>
        /// Gets the normalised contact safety factor for static.
        /// </summary>
        [System.ComponentModel.Description]
        [SFL("Normalized Contact Safety Factor for Static", MeasurementType.NormalisedSafetyFactor)]
        public double OCGT
        {
            get
            {
                // The static contact factor is divided by QHV.
                return this.JKGT / MFW.QTGT.QHV;
            }
        }

        /// <summary>
        /// Gets the failure description for the given failure mode.
        /// </summary>
        /// <param name="P">The failure mode to retrieve the description for.</param>
        /// <returns>The failure description, or an empty string if that failure mode is not supported in this rating method.</returns>
        public abstract string NHV(FailureModes P);

        /// <summary>
        /// Gets the mesh analyses involved in the rating, along with the gear flank
        /// considered in the analysis.
        /// </summary>
        protected abstract IEnumerable<RFG> MDV
        {
            get;
        }

        /// <summary>
        /// Get the surface speed for the given gear flank.
        /// </summary>
        /// <param name="P">The gear flank to rate.</param>
        /// <returns>The surface speed.</returns>
        public abstract double EDV(GearFlanks P);
    }
}
