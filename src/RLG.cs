using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;

using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// Gear Rating for Reports
    /// </summary>
    [Description("Cylindrical Gear Duty Cycle Rating")]
    public sealed class RLG : GXG
    {
        #region Properties
        /// <summary>
        /// Left Flank Rating for Reports
        /// </summary>
        [ExpandableProperty("Left Flank Rating")]
        public override MFG GDV => new GVG(this, CALLEMEX.Gears.GearFlanks.FlankA);

        /// <summary>
        /// Right Flank Rating for Reports
        /// </summary>
        [ExpandableProperty("Right Flank Rating")]
        public override MFG DDV => new GVG(this, CALLEMEX.Gears.GearFlanks.FlankB);

        /// <summary>
        /// Design Duty Cycle for Reports
        /// </summary>
        [ExpandableProperty("Cylindrical Gear Set Design Duty Cycle")]
        public LLG YFGT => this.QTGT;

        /// <summary>
        /// Gear Ratings for Reports
        /// </summary>
        [NamedObjectList("Cylindrical Gear Ratings")]
        public IReadOnlyList<ALG> BFGT => base.BFGT.Cast<ALG>().ToList();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs the load case report
        /// </summary>
        public RLG(DZU P, LLG TT) : base(P, TT)
        {
        }

        /// <summary>
        /// Loads this rating report from XML
        /// </summary>
        public RLG(XmlElement P, DZU TT, LLG GT) : base(TT, GT)
        {
            // The XML is read only after the base constructor has attached the gear set and duty
            // cycle.
            WHV(P);
        }
        #endregion

        #region Custom Properties
        /// <summary>
        /// Base Gear Set
        /// </summary>
        public new DZU MFW => (DZU)base.MFW;
        /// <summary>
        /// Design Cycle
        /// </summary>
        public new LLG QTGT => (LLG)base.QTGT;
        #endregion

        #region Meshes Properties
        /// <summary>
        /// Gear Ratings with their mesh ratings
        /// </summary>
        public IReadOnlyList<NLG> ZFGT => JTGT.Cast<NLG>().ToList();

        /// <summary>
        /// Gear Mesh Ratings for Reports
        /// </summary>
        [NamedObjectList("Cylindrical Gear Mesh Ratings")]
        public IReadOnlyList<ELG> VMUT
        {
            get
            {
                var meshings = new List<ELG>();
                // Flattens the ratings into one report entry per mesh rating of each gear rating.
                // Every entry from one gear rating shares that rating's QQUT. No gear ratings
                // gives an empty list.
                foreach (var rating in ZFGT)
                {
                    meshings.AddRange(
                      rating.ZFGT.Select(
                            xlc => new ELG()
                            {
                                FIGT = xlc,
                                QQUT = rating.QQUT
                            }));
                }

                // A new list of new ELG objects is built on every read, so entries are not kept
                // between reads.
                return meshings;
            }
        }

        /// <summary>
        /// Meshing rating report with GearSetLoadCase and GearRatingMesh associated
        /// </summary>
        [Description("Mesh Rating for Reports")]
        public sealed class ELG : HDV
        {
            #region Fields
            private VLG gearSetLoadCase;

            private VLG gearRatingMesh;
            #endregion

            #region Constructors
            /// <summary>
            /// Constructs mesh report
            /// </summary>
            public ELG()
            { }
            #endregion

            #region Properties
            /// <summary>
            /// Gear set load case associated for report
            /// </summary>
            public VLG FIGT
            {
                get => gearSetLoadCase;

                set => gearSetLoadCase = value;
            }

            /// <summary>
            /// Gear rating mesh associated for report
            /// </summary>
            public VLG QQUT
            {
                get => gearRatingMesh;

                set => gearRatingMesh = value;
            }
            #endregion

            #region Share properties
            /// <summary>
            /// Safety Factor Against Permanent Deformation for Reports
            /// </summary>
            public double DFUT => FIGT.TKUT(QQUT);

            /// <summary>
            /// Safety Factor Against Permanent Deformation Including Influence of Rim for Reports
            /// </summary>
            public double UFUT => FIGT.GKUT(QQUT);
            #endregion

            #region Reporting
            /// <summary>
            /// Properties that are reported
            /// </summary>
            protected override IEnumerable<Expression<GXL>> invalidReportableProperties
            {
                get
                {
                    // Invalid items from the base come first, and this class only adds to them.
                    foreach (var expression in base.invalidReportableProperties)
                        yield return expression;

                    // The mesh-level check reads the flag from the load case's gear set. The
                    // set-level check reads it from this rating's gear set.
                    if (!FIGT.MFW.AGY)
                    {
                        yield return () => DFUT;
                        yield return () => UFUT;
                    }
                }
            }

            /// <summary>
            /// Overridden Name Property
            /// </summary>
            public override string Name
            {
                get
                {
                    // A mesh entry takes its name from the load case. FIGT stays null until it is
                    // set, and reading Name before then throws.
                    return FIGT.Name;
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Additional Invalid Report Items
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base invalid items are kept, and this class only adds to them.
                foreach (var expression in base.invalidReportableProperties)
                    yield return expression;

                // When permanent deformation is not rated, both set-level factors return NaN, so
                // they are marked invalid here as well.
                if (!RatesPermanentDeformation)
                {
                    yield return () => LMUT;
                    yield return () => WMUT;
                }

                if (ExcludesLimitingResults)
                {
                    yield return () => JKGT;
                    yield return () => EKGT;
                    yield return () => XKGT;
                    yield return () => AKGT;
                    yield return () => YMUT;
                    yield return () => GKGT;
                    yield return () => DKGT;
                    yield return () => ACGT;
                    yield return () => BMUT;
                }

                // The load case and value with the highest material exposure are reported only
                // when all three checks hold, including that contact fatigue results exist. If
                // limiting results are also excluded, both expressions are yielded twice.
                if (!(VUV.TG<ALG>(BFGT) && QTGT.MFW.JHL && TXGT(FailureModes.ContactFatigue).Any()))
                {
                    yield return () => YMUT;
                    yield return () => BMUT;
                }
            }
        }

        /// <summary>
        /// Whether the safety factors against permanent deformation are rated
        /// </summary>
        private bool RatesPermanentDeformation
        {
            get
            {
                return MFW.AGY;
            }
        }

        /// <summary>
        /// Whether the limiting results are left out of the report
        /// </summary>
        private bool ExcludesLimitingResults
        {
            get
            {
                return MFW.VHUT;
            }
        }

        /// <summary>
        /// Safety Factor against Permanent Deformation
        /// </summary>
        [SFL("Safety Factor Against Permanent Deformation", "S<sub>FSt</sub>", MeasurementType.SafetyFactor)]
        public double LMUT
        {
            get
            {
                if (RatesPermanentDeformation)
                {
                    // Starting from positive infinity means a duty cycle with no gear ratings
                    // reports positive infinity rather than NaN. A NaN rating from any gear makes
                    // the result NaN, because Math.Min returns NaN when either argument is NaN.
                    double pFt = double.PositiveInfinity;

                    foreach (NLG gearRating in JTGT.Cast<NLG>())
                    {
                        pFt = Math.Min(pFt, gearRating.RQUT);
                    }

                    return pFt;
                }
                else
                    return double.NaN;
            }
        }

        /// <summary>
        /// Safety Factor against Permanent Deformation including Influence of Rim
        /// </summary>
        [SFL("Safety Factor Against Permanent Deformation (with Influence of Rim)", "S<sub>FSt</sub>", MeasurementType.SafetyFactor)]
        public double WMUT
        {
            get
            {
                if (RatesPermanentDeformation)
                {
                    // Same minimum as the factor without rim influence, taken over KQUT instead of
                    // RQUT. An empty set gives positive infinity, and any NaN rating gives NaN.
                    double pFt = double.PositiveInfinity;

                    foreach (NLG gearRating in JTGT.Cast<NLG>())
                    {
                        pFt = Math.Min(pFt, gearRating.KQUT);
                    }

                    return pFt;
                }
                else
                    return double.NaN;
            }
        }

        /// <summary>
        /// Case with the limiting case or ratings
        /// </summary>
        [Browsable(false), SFL("Load Case with Highest Maximum Material Exposure", PropertyRestrictions.Limiting, UVL.MaterialExposure)]
        public ROV YMUT => RCGT(FailureModes.ContactFatigue, GearFlanks.Worst).DT.GTO;

        /// <summary>
        /// Limiting Case or Ratings
        /// </summary>
        [SFL("Highest Maximum Material Exposure", MeasurementType.Percentage, UVL.MaterialExposure)]
        public double BMUT
        {
            get
            {
                // Finds the limiting rating and its case for contact fatigue over the worst flank.
                // YMUT makes the same call.
                var lrTuple = RCGT(FailureModes.ContactFatigue, GearFlanks.Worst);

                var material = lrTuple.GT.UUV(lrTuple.DT);

                // Only an OBG rating carries a material exposure. Any other result reports NaN.
                if (material is OBG exposureRating)
                    return exposureRating.JZUT;
                
                return double.NaN;
            }
        }
    }
} // namespace CALLEMEX
