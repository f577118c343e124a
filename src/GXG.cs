using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    ///------------------------------------------------------------------------------------------------- 
    [Description("Gear Duty Cycle Rating")]
    public abstract class GXG : XFG
    {
        /// <summary>Initializes a new instance of the 
        /// <see cref="T:CALLEMEX.GXG" /> class.</summary>
        /// <param name="source">The object that is being rated.</param>
        /// <param name="dutyCycle">The gear set duty cycle that this object belongs to</param>
        protected GXG(JCU source, UXG dutyCycle)
            : base(source, dutyCycle)
        {
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>
        /// Gets the gear set duty cycle of this Gear.
        /// </summary>
        /// 
        /// <value>
        /// The gear set duty cycle.
        /// </value>
        /// ------------------------------------------------------------------------------------------------- 
        [ExpandableProperty("Gear Set Design Duty Cycle", DoNotInspectDerivedPropertyReturnTypes = true)]
        public UXG YFGT
        {
            get
            {
                return QTGT;
            }
        }
        /// <summary>Gets the gear set duty cycle that this rating belongs to.</summary>
        /// <value>The gear set duty cycle that this rating belongs to.</value>
        public UXG QTGT
        {
            get
            {
                return (UXG)base.QTGT;
            }
        }
        /// <summary>Gets the left flank rating.</summary>
        /// <value>The GDV.</value>
        [ExpandableProperty("Left Flank Rating")]
        public override MFG GDV
        {
            get
            {
                // Each read creates a new flank rating, so two reads never return the same
                // instance.
                return new MFG(this, GearFlanks.FlankA);
            }
        }
        /// <summary>Gets the right flank rating.</summary>
        /// <value>The DDV.</value>
        [ExpandableProperty("Right Flank Rating")]
        public override MFG DDV
        {
            get
            {
                // Each read creates a new flank rating, so two reads never return the same
                // instance.
                return new MFG(this, GearFlanks.FlankB);
            }
        }
        /// <summary>Gets a list of the gear ratings for this Gear.</summary>
        /// <value>A list of the gear ratings for this Gear.</value>
        [NamedObjectList("Gear Ratings", DoNotInspectDerivedPropertyReturnTypes = true)]
        [Browsable(false)]
        public IReadOnlyList<YFG> BFGT
        {
            get
            {
                // The ratings list is built by EXGT on the first read, and later reads return the
                // cached list under "GearRatings".
                return Cache.LT<List<YFG>>("GearRatings", this.EXGT);
            }
        }
        /// <summary>Gets an enumerable of the metal specific constant torque measures for this gear.</summary>
        /// <value>An enumerable of the metal specific constant torque measures for this gear.</value>
        public IEnumerable<JXG> ZFGT
        {
            get
            {
                // Each material is cast to EXG. A material of any other type throws
                // InvalidCastException here.
                return JTGT.SelectMany(material => ((EXG)material).ZFGT);
            }
        }
        /// <summary>Gets the left flank material metal specific constant torque measure/s.</summary>
        /// <value>The left flank material metal specific constant torque measure(s).</value>
        public IEnumerable<JXG> SFGT
        {
            get
            {
                // Only measures for which IDV accepts FlankA are kept.
                return JTGT.SelectMany(material => ((EXG)material).ZFGT.Where(measure => measure.IDV(GearFlanks.FlankA)));
            }
        }
        /// <summary>Gets the right flank material metal specific constant torque measure/s.</summary>
        /// <value>The right flank material metal specific constant torque measure(s).</value>
        public IEnumerable<JXG> HXGT
        {
            get
            {
                // Only measures for which IDV accepts FlankB are kept.
                return JTGT.SelectMany(material => ((EXG)material).ZFGT.Where(measure => measure.IDV(GearFlanks.FlankB)));
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>
        /// Gets the rateable gear ratings for a given 
        /// <see cref="T:CALLEMEX.Materials.FailureModes" />.
        /// </summary>
        /// 
        /// <param name="type">The type of rateable failure mode.</param>
        /// 
        /// <returns>
        /// The rateable gesr ratings for a given 
        /// <see cref="T:CALLEMEX.Materials.FailureModes" />.
        /// </returns>
        /// ------------------------------------------------------------------------------------------------- 
        protected IEnumerable<YFG> TXGT(FailureModes type)
        {
            return BFGT.Where(rating => rating.IHV.Contains(type));
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the overal hours on this Gear.</summary>
        /// <value>The overal hours on this Gear.</value>
        public override double HTO
        {
            get
            {
                // The hours are those of the whole gear set duty cycle, not a sum over this gear's
                // ratings.
                return YFGT.FDGT;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Updates the status for this Gear.</summary>
        /// <param name="status">The status that is being updated.</param>
        protected override void updateStatus(HAL status)
        {
            // The base status is set first. The name and the gear set's status are then applied on
            // top of it.
            base.updateStatus(status);
            status.ETQ = Name;
            status.FZRG(MFW.Status);
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the overall damage for this Gear.</summary>
        /// <value>The overal damage.</value>
        [SFL("Damage (Bending)", MeasurementType = MeasurementType.Fraction, StringToDisplayIfNaN = "Not Rateable")]
        [MQV("PercentageDamageForBending", AbsoluteTolerance = 0.001, RelativeTolerance = 0.01)]
        public override double JDV
        {
            get
            {
                return base.JDV;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the overall damage for this Gear.</summary>
        /// <value>The overal damage.</value>
        [SFL("Damage (Contact)", MeasurementType = MeasurementType.Fraction, StringToDisplayIfNaN = "Not Rateable")]
        [MQV("PercentageDamageForContact", AbsoluteTolerance = 0.001, RelativeTolerance = 0.01)]
        public override double QDV
        {
            get
            {
                return base.QDV;
            }
        }
        /// <summary>Gets the list of rateable failure mode/s.</summary>
        /// <value>The list of rateable failure mode/s.</value>
        protected override List<FailureModes> UDV
        {
            get
            {
                // With no ratings there are no failure modes, so every mode reads as not rateable.
                if (BFGT.Count == 0)
                {
                    return new List<FailureModes>();
                }
                List<FailureModes> list = new List<FailureModes>();
                // If any material of any rating fails this check, the gear reports no failure
                // modes at all. That makes every mode not rateable rather than only the affected
                // ones.
                if (BFGT.Any(rating => rating.JTGT.Any(material => !material.DDGT.CCTT(null))))
                {
                    return list;
                }
                // The modes from all ratings are combined in the order first seen, and repeats are
                // skipped.
                foreach (YFG rating in BFGT)
                {
                    foreach (FailureModes type in rating.IHV)
                    {
                        if (!list.Contains(type))
                        {
                            list.Add(type);
                        }
                    }
                }
                return list;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the gear rating level safety factor group.</summary>
        /// <value>The gear rating level safety factor group.</value>
        public RIP ADO
        {
            get
            {
                RIP safetyFactorGroup;
                if (!this.Cache.FT<RIP>("SafetyFactorGroup", out safetyFactorGroup))
                {
                    // When either QHL or JHL is false, an empty group is stored and cached in the
                    // same way as a computed one.
                    this.Cache["SafetyFactorGroup"] = safetyFactorGroup = (!MFW.QTGT.QHL || !MFW.QTGT.JHL) ? new RIP() : HQG.CT(this, IHV);
                }
                return safetyFactorGroup;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the specified value for this Gear ratings at a higher stress and, or, load level (worst).</summary>
        /// <param name="type">Specifies how the dataset is to be sorted.</param>
        /// <param name="failureMode">The failure mode type for the value to be returned from.</param>
        /// <returns>The specified value for this Gear rating at a higher stress and, or, load level (worst).</returns>
        public double GXGT(ChartType type, FailureModes failureMode)
        {
            // A mode that is not rateable gives 0 instead of NaN for every chart type.
            if (!IHV.Contains(failureMode))
            {
                return 0;
            }
            switch (type)
            {
                case ChartType.Damage:
                    return ESO(failureMode, GearFlanks.Worst);
                case ChartType.SafetyFactor:
                    return HEO(failureMode, GearFlanks.Worst).OVZ;
                case ChartType.Reliability:
                    return HEO(failureMode, GearFlanks.Worst).ZIDG;
                case ChartType.HighestStress:
                    return JCGT(failureMode, GearFlanks.Worst);
                default:
                    // A chart type outside the four handled ones throws instead of returning a
                    // value.
                    throw JMV.EG(type);
            }
        }
        /// <summary>
        /// Nots the rateable due to non unique metals message for the requested failure mode.
        /// </summary>
        /// 
        /// <param name="type">The type of rateable failure mode.</param>
        /// 
        /// <returns>The not rateable due to non unique metals message.</returns>
        public override string NHV(FailureModes type)
        {
            return "Not Rateable";
        }
        /// <summary>
        /// Gets the sum of the value for the given flank over all gear ratings of this gear.
        /// </summary>
        /// 
        /// <param name="flank"><see cref="GearFlanks" /> for which the value is to be retrieved.</param>
        /// 
        /// <returns>
        /// The sum of the value for the given flank over all gear ratings of this gear.
        /// </returns>
        public override double EDV(GearFlanks flank)
        {
            // The flank value is summed over all ratings, so a gear with no ratings gives 0.
            double num = 0.0;
            foreach (YFG gearRating in BFGT)
            {
                num += gearRating.EDV(flank);
            }
            return num;
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the load case with the maximum contact stress.</summary>
        /// <value>The load case with the maximum contact stress.</value>
        [System.ComponentModel.Browsable(false)]
        [SFL("Load Case with Maximum Contact Stress", PropertyRestrictions.ReadOnly)]
        public ROV CKGT
        {
            get
            {
                return QCGT(FailureModes.Contact, GearFlanks.Worst).DT.GTO;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the load case with the maximum bending stress.</summary>
        /// <value>The load case with the maximum bending stress.</value>
        [System.ComponentModel.Browsable(false)]
        [SFL("Load Case with Maximum Bending Stress", PropertyRestrictions.ReadOnly)]
        public ROV FKGT
        {
            get
            {
                return QCGT(FailureModes.Bending, GearFlanks.Worst).DT.GTO;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the load case with the lowest static safety factor for contact.</summary>
        /// <value>The load case with the lowest static safety factor for contact.</value>
        [System.ComponentModel.Browsable(false)]
        [SFL("Load Case with Lowest Static Safety Factor (Contact)", PropertyRestrictions.ReadOnly)]
        public ROV XKGT
        {
            get
            {
                return RCGT(FailureModes.ContactStatic, GearFlanks.Worst).DT.GTO;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the load case with the lowest static safety factor for bending.</summary>
        /// <value>The load case with the lowest static safety factor.</value>
        [System.ComponentModel.Browsable(false)]
        [SFL("Load Case with Lowest Static Safety Factor (Bending)", PropertyRestrictions.ReadOnly)]
        public ROV AKGT
        {
            get
            {
                return RCGT(FailureModes.BendingStatic, GearFlanks.Worst).DT.GTO;
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the maximum contact stress.</summary>
        /// <value>The maximum contact stress.</value>
        [SFL("Maximum Contact Stress", MeasurementType.Pressure, StringToDisplayIfNaN = "Not Rateable")]
        public double SRGT
        {
            get
            {
                return JCGT(FailureModes.Contact, GearFlanks.Worst);
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the maximum bending stress.</summary>
        /// <value>The maximum bending stress.</value>
        [SFL("Maximum Bending Stress", MeasurementType.Pressure, StringToDisplayIfNaN = "Not Rateable")]
        public double HKGT
        {
            get
            {
                return JCGT(FailureModes.Bending, GearFlanks.Worst);
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the name with a link.</summary>
        /// <value>The name with a link.</value>
        [Browsable(false)]
        [SFL("Name with Link", PropertyRestrictions.ReadOnly, Shorthand = "Name")]
        public ROV VFGT
        {
            get
            {
                // The link comes from the first rating. With no ratings, a link is built from the
                // plain name.
                if (BFGT.Count != 0)
                {
                    return BFGT[0].VFGT;
                }
                return ROV.JLQG(Name);
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the full name of this Gear.</summary>
        /// <value>The full name of this Gear.</value>
        public string GCW
        {
            get
            {
                // The gear set's full name and this gear's name are joined by a backslash, for
                // example "Set A\Pinion".
                return QTGT.MFW.FullName + "\\" + Name;
            }
        }

        /// <summary>Gets the properties which are not to be reported.</summary>
        /// <returns>The properties which are not to be reported.</returns>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> invalidReportableProperty in base.invalidReportableProperties)
                {
                    yield return invalidReportableProperty;
                }
                // ACGT is reported only when at least one rating covers bending and at least one
                // covers contact.
                if (!(TXGT(FailureModes.Bending).Any<YFG>() && TXGT(FailureModes.Contact).Any<YFG>()))
                {
                    yield return () => ACGT;
                }
                // Bending-only properties are hidden when no rating covers bending.
                if (!TXGT(FailureModes.Bending).Any<YFG>())
                {
                    yield return () => HKGT;
                    yield return () => GKGT;
                }
                // Contact-only properties are hidden when no rating covers contact.
                if (!TXGT(FailureModes.Contact).Any<YFG>())
                {
                    yield return () => SRGT;
                    yield return () => DKGT;
                }
                // This matches the early return in HEO. The governing load case properties are
                // hidden whenever no rating result would be produced.
                if (!BFGT.TG<YFG>() || !QTGT.MFW.JHL)
                {
                    yield return () => CKGT;
                    yield return () => FKGT;
                    yield return () => AKGT;
                    yield return () => XKGT;
                }
            }
        }
        /// <summary>Gets the damage accumulation report for this gear rating.</summary>
        /// <value>The damage accumulation report for this gear rating.</value>
        [SFL("Damage Accumulation Report")]
        [VYV]
        public MRE DXGT
        {
            get
            {
                PRE pre = new PRE();
                pre.IXPT($"{GCW} Damage Accumulation Report", 8);
                // The header heading counts appear to be column span and then row span. Load Case
                // and Mesh take one column each, and the other three headings take two columns
                // each, which gives the 8 columns declared above.
                BRE report = pre.ONB(new WRE("Load Case", 1, 2), new WRE("Mesh", 1, 2), new WRE("Cycles", 2, 1), new WRE("Contact (Percentage of Total Damage)", 2, 1), new WRE("Bending (Percentage of Total Damage)", 2, 1));
                // The second header row supplies the FlankA and FlankB labels under Cycles,
                // Contact and Bending. Its order must match the value order in each data row.
                pre.ONB(new object[]
                {
                    MFW.CGV(GearFlanks.FlankA),
                    MFW.CGV(GearFlanks.FlankB),
                    MFW.CGV(GearFlanks.FlankA),
                    MFW.CGV(GearFlanks.FlankB),
                    MFW.CGV(GearFlanks.FlankA),
                    MFW.CGV(GearFlanks.FlankB)
                });
                CIP heo = HEO(FailureModes.Contact, GearFlanks.FlankA);
                CIP heo2 = HEO(FailureModes.Contact, GearFlanks.FlankB);
                CIP heo3 = HEO(FailureModes.Bending, GearFlanks.FlankA);
                CIP heo4 = HEO(FailureModes.Bending, GearFlanks.FlankB);
                // When a gear-level contact or bending result has an AFGT of zero, NaN goes to
                // CRDG in place of its OVZ. This applies to every row for that flank and mode.
                double val = (heo.AFGT == 0.0) ? double.NaN : heo.OVZ;
                double val2 = (heo2.AFGT == 0.0) ? double.NaN : heo2.OVZ;
                double val3 = (heo3.AFGT == 0.0) ? double.NaN : heo3.OVZ;
                double val4 = (heo4.AFGT == 0.0) ? double.NaN : heo4.OVZ;
                // There is one row per rating and material pair, in the order MDV yields them.
                foreach (XFG.RFG item in MDV)
                {
                    YFG rating = item.DT;
                    JXG material = item.GT;
                    pre.ONB(new object[]
                    {
                        rating.DDGT.QTGT.GTO,
                        material.DDGT.NYY,
                        SCV.RT.TEQG(rating.EDV(GearFlanks.FlankA), concatenateAndTrim: true),
                        SCV.RT.TEQG(rating.EDV(GearFlanks.FlankB), concatenateAndTrim: true),
                        ((CXP)rating.HEO(material, FailureModes.Contact, GearFlanks.FlankA)).CRDG(val),
                        ((CXP)rating.HEO(material, FailureModes.Contact, GearFlanks.FlankB)).CRDG(val2),
                        ((CXP)rating.HEO(material, FailureModes.Bending, GearFlanks.FlankA)).CRDG(val3),
                        ((CXP)rating.HEO(material, FailureModes.Bending, GearFlanks.FlankB)).CRDG(val4)
                    });
                }
                pre.JXPT();
                // "Safety Factor" spans the first four columns, and the four gear-level safety
                // factors fill the remaining four.
                pre.ONB(new object[]
                {
                    new WRE("Safety Factor", 4, 1),
                    HQG.P(this, FailureModes.Contact, GearFlanks.FlankA),
                    HQG.P(this, FailureModes.Contact, GearFlanks.FlankB),
                    HQG.P(this, FailureModes.Bending, GearFlanks.FlankA),
                    HQG.P(this, FailureModes.Bending, GearFlanks.FlankB)
                });
                return pre;
            }
        }
        /// <summary>
        /// Gets an enumerator that returns the gear ratings and 
        /// <see cref="T:CALLEMEX.JXG" />s running within this gear rating, in 
        /// order.
        /// </summary>
        /// 
        /// <returns>An enumerator that returns the gear ratings and 
        /// <see cref="T:CALLEMEX.JXG" />s running within this gear rating, in 
        /// order.</returns>
        protected override IEnumerable<XFG.RFG> MDV
        {
            get
            {
                // The pairs are yielded rating by rating, and within each rating in the order of
                // its materials.
                foreach (YFG item in BFGT)
                {
                    foreach (JXG metalSpecificGearMaterial in item.JTGT)
                    {
                        yield return new XFG.RFG(item, metalSpecificGearMaterial);
                    }
                }
            }
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>
        /// Gets the specified value for this Gear ratings and failure mode 
        /// considered.
        /// </summary>
        /// <param name="mode">The failure mode for the value to be returned 
        /// from.</param>
        /// <param name="flank">The flank for the value to be returned 
        /// from.</param>
        /// <param name="lowerIsBetter">
        /// Whether a lower value is considered a better result.
        /// </param>
        /// <returns>The specified value for this Gear set at a higher 
        /// stress and, or, load level (worst).</returns>
        public override CIP HEO(FailureModes mode, GearFlanks flank = GearFlanks.Worst, bool lowerIsBetter = true)
        {
            // No rating result is produced, and nothing is cached, when TG rejects the ratings or
            // JHL is false.
            if (!BFGT.TG<YFG>() || !QTGT.MFW.JHL)
            {
                return new CIP();
            }
            // The cache key joins mode, flank and lowerIsBetter, for example "Contact : FlankA :
            // True". Changing any one of them computes and caches a separate result.
            return Cache.LT<CIP>(mode + " : " + flank + " : " + lowerIsBetter, delegate ()
            {
                // Worst is never aggregated directly. It is built from the two single-flank
                // results, each of which is cached under its own key.
                if (flank == GearFlanks.Worst)
                {
                    RIP rIP = new RIP();
                    rIP.ET(HEO(mode, GearFlanks.FlankA, lowerIsBetter));
                    rIP.ET(HEO(mode, GearFlanks.FlankB, lowerIsBetter));
                    return rIP.FT;
                }
                IEnumerable<CIP> input = from rating in BFGT
                                         select ((XFG)rating).HEO(mode, flank, lowerIsBetter);
                // Each rating's result for the same mode and flank goes through XXP.P, and the
                // result at KT[0] is the one kept.
                List<CIP> items = input.ToList();
                CIP result = XXP.P(items).KT[0];
                // Miner: the load cases' fatigue damages and durations add up over the duty cycle (it kept the worst
                // case's); the life at a safety factor is the duration over the cases' damages there, and the safety
                // factor is where their shares of the damage add up to 100 %, found by halving between the worst
                // case's (where that case alone takes 100 %) and a factor where they fall below.
                if (result is CAP worst && items.Count > 1 && items.All(item => item is CXP))
                {
                    List<CXP> cases = items.Cast<CXP>().ToList();
                    double duration = cases.Sum(item => item.HTO);
                    Func<double, double> shares = safetyFactor => cases.Sum(item => item.CRDG(safetyFactor));
                    double low = worst.OVZ, high = worst.OVZ;
                    if (shares(high) > 100 && shares(1e-6 * high) <= 100)
                    {
                        while (shares(low) > 100) low /= 2;
                        for (int i = 0; i < 60; i++)
                        {
                            double middle = Math.Sqrt(low * high);
                            if (shares(middle) > 100) high = middle; else low = middle;
                        }
                    }
                    result = new CAP(worst.Damage, worst.StaticItem, duration, safetyFactor => 100 * duration / shares(safetyFactor))
                    {
                        OVZ = low, BIDG = worst.BIDG, ITT = worst.ITT, YIDG = worst.YIDG, ZIDG = worst.ZIDG,
                        AFGT = cases.Sum(item => item.AFGT)
                    };
                }
                return result;
            });
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>
        /// Gets the life assessments for a given 
        /// <see cref="T:CALLEMEX.Materials.FailureModes" />.
        /// </summary>
        /// 
        /// <param name="mode">The failure mode of interest.</param>
        /// <param name="flank">The gear flank of interest.</param>
        /// <param name="lowerIsSuperior">
        /// <see langword="true" /> if a lower value is considered superior.
        /// </param>
        /// <param name="grouped">
        /// <see langword="true" /> if the results are grouped; otherwise, 
        /// <see langword="false" /> if they are cumulative.
        /// </param>
        /// 
        /// <returns>
        /// The life assessments for a given 
        /// <see cref="T:CALLEMEX.Materials.FailureModes" />.
        /// </returns>
        public CEN UXGT(FailureModes mode, GearFlanks flank, bool lowerIsSuperior, bool grouped)
        {
            // Only the first measure's MUV is checked. If it is false, the result is an empty
            // curve even when other measures would pass.
            if (ZFGT.Any() && !ZFGT.First().MUV)
            {
                return new CEN();
            }
            List<LCG> list = MXGT(mode, flank, lowerIsSuperior);
            CEN retVal = new CEN();
            // If TG rejects the merged list, an empty curve is returned before either branch runs.
            if (!list.TG())
            {
                return new CEN();
            }
            if (grouped)
            {
                LCG physicalLifeTorqueInfo = list.DG();
                // When the head entry's CT is infinite, its own AT result replaces the whole
                // grouped curve.
                if (double.IsInfinity(physicalLifeTorqueInfo.CT()))
                {
                    return physicalLifeTorqueInfo.AT();
                }
                double item = physicalLifeTorqueInfo.FT();
                // When the head entry's FT is infinite, it is written once at offset 0 before the
                // loop. The loop then stops at that same entry.
                if (double.IsInfinity(item))
                {
                    physicalLifeTorqueInfo.XT(retVal, 0.0);
                }
                List<Tuple<LCG, double>> list2 = new List<Tuple<LCG, double>>();
                double total = 0.0;
                // The entries are in descending QT order. The first entry whose FT is infinite
                // ends the grouped pass, and no entries after it are written.
                foreach (LCG item2 in list)
                {
                    double value = item2.FT();
                    bool flag = double.IsInfinity(value);
                    if (flag)
                    {
                        break;
                    }
                    // The offset uses the total CT of the entries before this one, so the first
                    // entry gets offset 0. For example, with CT values 2 and 3, the second entry
                    // gets offset FT × 2, and the total after it is 5.
                    item2.XT(retVal, value * total);
                    total += item2.CT();
                    // This records the running total including this entry, and the SortedList
                    // below is built from it.
                    RSO.TT(list2, item2, total);
                }
                // The comparer reverses CompareTo, so keys run from highest to lowest.
                // SortedList.Add throws on a duplicate key, which relies on MXGT having already
                // merged entries with equal QT.
                SortedList<double, double> sorted = new SortedList<double, double>(new DIL<double>((double first, double second) => second.CompareTo(first)));
                list2.ForEach(entry => sorted.Add(entry.Item1.QT, entry.Item2));
                // This walks the head entry's UPDG points in reverse, skipping the first and the
                // last point.
                foreach (UZP current in physicalLifeTorqueInfo.RT.UPDG.Skip(1).Reverse().Skip(1))
                {
                    int added = 0;
                    // A missing ROA gets a NaN placeholder so that IndexOf can find where it falls
                    // in the descending key order. Once inserted, the placeholder stays in the
                    // list for later points.
                    if (!sorted.ContainsKey(current.ROA))
                    {
                        sorted.Add(current.ROA, double.NaN);
                        added = 1;
                    }
                    int index = sorted.Keys.IndexOf(current.ROA);
                    // For a new key, added = 1 takes the value stored one slot before it, which is
                    // the next larger key. An existing key uses its own stored total.
                    int valueIndex = index - added;
                    // A negative index means ROA is larger than every key, so the loop stops
                    // there.
                    if (valueIndex < 0)
                    {
                        break;
                    }
                    // Each key index maps to every second slot of retVal. For example, index 3
                    // writes to position 6.
                    int position = 2 * index;
                    // The point keeps its ROA, and its QOA is scaled by the cumulative total
                    // stored for that key.
                    retVal.FCJT(position, new UZP(current.QOA * sorted.Values[valueIndex], current.ROA));
                }
            }
            else
            {
                double offset = 0.0;
                foreach (LCG item4 in list)
                {
                    // In the cumulative mode, each entry starts where the KT of all earlier
                    // entries ends. For example, KT values 100 and 250 give offsets 0, 100, and
                    // then 350 for a third entry.
                    item4.XT(retVal, offset);
                    offset += item4.KT;
                }
            }
            return retVal;
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>
        /// Gets a sorted list of life torque entries, merging entries 
        /// that compare equal.
        /// </summary>
        /// 
        /// <param name="mode">The failure mode of interest.</param>
        /// <param name="flank">The gear flank of interest.</param>
        /// <param name="lowerIsSuperior">
        /// <see langword="true" /> if a lower value is considered superior.
        /// </param>
        /// 
        /// <returns>
        /// A sorted list of life torque entries.
        /// </returns>
        private List<LCG> MXGT(FailureModes mode, GearFlanks flank, bool lowerIsSuperior)
        {
            List<LCG> list = new List<LCG>();
            foreach (XFG.RFG item in MDV)
            {
                LCG physicalLifeTorqueInfo = new LCG(mode, flank, lowerIsSuperior, item);
                // Entries whose JT is false are dropped before sorting and never reach the curve.
                if (physicalLifeTorqueInfo.JT)
                {
                    list.Add(physicalLifeTorqueInfo);
                }
            }
            // The comparison uses QT alone. Entries with equal QT count as equal even when their
            // other data differs.
            DIL<LCG> comparer = new DIL<LCG>((LCG first, LCG second) => first.QT.CompareTo(second.QT));
            list.Sort(comparer);
            // Sorting ascending and then reversing gives descending QT order. List.Sort is not
            // stable, but that does not matter here because equal entries are merged below.
            list.Reverse();
            if (!list.TG())
            {
                return list;
            }
            LCG physicalLifeTorqueInfo2 = list.DG();
            List<LCG> list2 = new List<LCG>
        {
            physicalLifeTorqueInfo2
        };
            // Equal entries are adjacent after the sort, so each run of equal QT values folds into
            // the first entry of the run. For example, QT values 5, 5 and 3 give two entries, and
            // the first absorbs the second.
            foreach (LCG item2 in list.Skip(1))
            {
                if (comparer.Compare(item2, physicalLifeTorqueInfo2) == 0)
                {
                    physicalLifeTorqueInfo2.ET(item2);
                    continue;
                }
                list2.Add(item2);
                physicalLifeTorqueInfo2 = item2;
            }
            return list2;
        }
        /// ------------------------------------------------------------------------------------------------- 
        /// <summary>Gets the gear ratings for this Gear from the duty cycle.</summary>
        private List<YFG> EXGT()
        {
            return YFGT.KXGT(this);
        }
    }
}
