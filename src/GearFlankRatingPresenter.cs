/*
 * Wraps gear rating results for reporting. UFG is an immutable pair of bending and contact values
 * labelled as factors of safety. MFG exposes one flank of an XFG rating as attributed properties.
 * Each MFG property forwards to a method of the wrapped XFG, passing a failure mode and the stored
 * flank, so nothing is cached and every read queries the rating again. The SFL attributes give
 * each value a label and a measurement type.
 */
using System.ComponentModel;
using System.Collections.Generic;
using CALLEMEX.Utility.Property;
using CALLEMEX.Materials;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;

namespace CALLEMEX
{
    /// <summary>
    /// Immutable pair fixed at construction. GT returns the bending value and DT the contact value,
    /// and both are reported as factors of safety.
    /// </summary>
    [Description("Bending And Contact Reporting Object")]
    public sealed class UFG
    {
        #region Constructors
        public UFG(double bendingPower, double contactPower)
        { this.bending = bendingPower; this.contact = contactPower; }

        #endregion //Constructors

        #region Properties
        [SFL("Bending", MeasurementType.FactorOfSafety)]
        public double GT
        { get { return this.bending; } }

        [SFL("Contact", MeasurementType.FactorOfSafety)]
        public double DT
        { get { return this.contact; } }

        #endregion //Properties

        #region Fields

        private readonly double bending;
        private readonly double contact;
        #endregion
    }

    [Description("Gear Flank Rating")]
    public class MFG : DynamicReportableProperty
    {
        #region Constructors
        /// <summary>
        /// Stores the rating and flank without checks. Every property below reads through BRGT, so
        /// with a null rating each read throws NullReferenceException.
        /// </summary>
        public MFG(XFG P, GearFlanks TT)
        { this.gearRating = P; this.flank = TT; }

        #endregion //Constructors

        #region Properties
        public XFG BRGT
        { get { return this.gearRating; } }
        public GearFlanks ZRGT
        { get { return this.flank; } }

        #endregion //Properties

        #region Properties: defined
        /// <summary>
        /// The stress getters call JCGT on every read, passing a failure mode and this flank; the
        /// static variants differ only in the mode they pass.
        /// </summary>
        [SFL("Maximum Contact Stress", MeasurementType.Stress, StringToDisplayIfNaN = "Not Rateable")]
        public double SRGT
        { get { return BRGT.JCGT(FailureModes.Contact, ZRGT); } }
        [SFL("Maximum Static Contact Stress", MeasurementType.Stress, StringToDisplayIfNaN = "Not Rateable")]
        public double QV
        { get { return BRGT.JCGT(FailureModes.StaticContact, ZRGT); } }
        [SFL("Maximum Bending Stress", MeasurementType.Stress, StringToDisplayIfNaN = "Not Rateable")]
        public double HKGT
        { get { return BRGT.JCGT(FailureModes.Bending, ZRGT); } }
        [SFL("Maximum Static Bending Stress", MeasurementType.Stress, StringToDisplayIfNaN = "Not Rateable")]
        public double TKGT
        { get { return BRGT.JCGT(FailureModes.StaticBending, ZRGT); } }
        /// <summary>
        /// The reliability and safety factor properties each make a separate HEO call with the same
        /// true argument. Reliability reads ZIDG of the result, and the safety factors read OVZ.
        /// </summary>
        [SFL("Reliability (Bending)", MeasurementType.Percent, UVL.DisplayAsPercentage, StringToDisplayIfNaN = "Not Rateable")]
        [Description("The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
        public double GKGT
        { get { return BRGT.HEO(FailureModes.Bending, ZRGT, true).ZIDG; } }
        [Description("The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
        [SFL("Reliability (Contact)", MeasurementType.Percent, UVL.DisplayAsPercentage, StringToDisplayIfNaN = "Not Rateable")]
        public double DKGT
        { get { return BRGT.HEO(FailureModes.Contact, ZRGT, true).ZIDG; } }
        [SFL("Bending Safety Factor for Fatigue", MeasurementType.FactorOfSafety)]
        public double UKGT
        { get { return BRGT.HEO(FailureModes.Bending, ZRGT, true).OVZ; } }
        [SFL("Contact Safety Factor for Fatigue", MeasurementType.FactorOfSafety)]
        public double MKGT
        { get { return BRGT.HEO(FailureModes.Contact, ZRGT, true).OVZ; } }
        [SFL("Bending Safety Factor for Static", "S<sub>F</sub>", MeasurementType.FactorOfSafety)]
        public double EKGT
        { get { return BRGT.HEO(FailureModes.StaticBending, ZRGT, true).OVZ; } }
        [SFL("Contact Safety Factor for Static", "S<sub>H</sub>", MeasurementType.FactorOfSafety)]
        public double JKGT
        { get { return BRGT.HEO(FailureModes.StaticContact, ZRGT, true).OVZ; } }
        /// <summary>
        /// Reported with the Integer measurement type although the property is a double.
        /// </summary>
        [SFL("Cycles", MeasurementType.Integer)]
        public double QKGT
        { get { return BRGT.EDV(ZRGT); } }
        /// <summary>
        /// Damage values come from ESO, again per failure mode and flank, with the same true
        /// argument as HEO.
        /// </summary>
        [SFL("Damage (Bending)", MeasurementType.CumulativeDamage, StringToDisplayIfNaN = "Not Rateable")]
        public double RKGT
        { get { return BRGT.ESO(FailureModes.Bending, ZRGT, true); } }
        [SFL("Damage (Contact)", MeasurementType.CumulativeDamage, StringToDisplayIfNaN = "Not Rateable")]
        public double KKGT
        { get { return BRGT.ESO(FailureModes.Contact, ZRGT, true); } }
        /// <summary>
        /// Extends the base list through VUV.AT, passing the negated BRGT.QTGT.MFW.JHL flag and the
        /// result of SFL.QD for this object.
        /// </summary>
        public override IEnumerable<string> InvalidReportablePropertyStrings
        { get { return VUV.AT(base.InvalidReportablePropertyStrings, !BRGT.QTGT.MFW.JHL, SFL.QD(this, false)); } }
        /// <summary>
        /// The four load case properties are hidden from property grids and excluded from reports.
        /// Each returns null when DT of the looked-up entry is null, and otherwise that entry's
        /// DT.GTO.
        /// </summary>
        [SFL("Load Case with Maximum Contact Stress", PropertyRestrictions.IgnoreInReports)]
        [Browsable(false)]
        public ROV CKGT
        {
            get
            {
                // The maximum stress lookups use QCGT; the lowest static safety factor lookups
                // below use RCGT.
                XFG.RFG rating = this.BRGT.QCGT(FailureModes.Contact, this.ZRGT);
                return rating.DT == null ? null : rating.DT.GTO;
            }
        }
        [Browsable(false)]
        [SFL("Load Case with Maximum Bending Stress", PropertyRestrictions.IgnoreInReports)]
        public ROV FKGT
        {
            get
            {
                XFG.RFG rating = BRGT.QCGT(FailureModes.Bending, ZRGT);
                return rating.DT == null ? null : rating.DT.GTO;
            }
        }
        [Browsable(false)]
        [SFL("Load Case with Lowest Static Safety Factor (Contact)", PropertyRestrictions.IgnoreInReports)]
        public ROV XKGT
        {
            get
            {
                var rating = this.BRGT.RCGT(FailureModes.StaticContact, this.ZRGT);
                return rating.DT == null ? null : rating.DT.GTO;
            }
        }
        [Browsable(false)]
        [SFL("Load Case with Lowest Static Safety Factor (Bending)", PropertyRestrictions.IgnoreInReports)]
        public ROV AKGT
        {
            get
            {
                var rating = this.BRGT.RCGT(FailureModes.StaticBending, this.ZRGT);
                return rating.DT == null ? null : rating.DT.GTO;
            }
        }
        #endregion //Properties: defined

        #region Fields

        private readonly XFG gearRating;
        private readonly GearFlanks flank;
        #endregion
    }
}
