/*
 * Models a cylindrical gear blank whose tip diameter is an overridable value: the user override
 * lives in tipDiameter, while the calculated value is re-read from the DZU gear on each access.
 * SDET merges the two, and BDET and ZDET present the result as outer or inner diameter, the inner
 * form converted through RCL.DT in both directions. The blank can be built with or without an XML
 * element and written under a named child element with ZHV, and it reports as invalid whichever
 * diameter view gear.AGY selects.
 */
using System.ComponentModel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Blank")]
    public sealed class MQD : CALLEMEX.Utility.CallemexNotifiableObject
    {
        #region Constants

        private const string BlankName = "Cylindrical Gear Blank";

        #endregion

        #region Fields
        private readonly DZU gear;

        [BJV("TipDiameter")]
        private Overridable<double> tipDiameter = new Overridable<double>();
        #endregion

        #region Constructors

        public MQD(JKD design)
        {
            gear = design.BNL;
        }

        public MQD(JKD design, System.Xml.XmlElement element)
        {
            gear = design.BNL;
            // A null element leaves tipDiameter at its freshly constructed default.
            if (element != null)
            {
                HRV.UG(element, this);
            }
        }

        #endregion

        #region Internal methods
        public void ZHV(System.Xml.XmlElement parent, string elementName)
        {
            System.Xml.XmlElement xmlElement = HRV.WT(parent, elementName);
            AUL.ET(xmlElement, this, false, null);
        }
        #endregion

        #region Public properties

        public Proflare YDET
        {
            get
            {
                // Passes half of the diameter value from SDET, not the diameter itself.
                Proflare result = Proflare.Generate(OverridableBase<double>.TGUG(SDET) / 2.0, CGM.LG(gear));
                return result;
            }
        }

        [SFL("Outer Diameter", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public Overridable<double> BDET
        {
            get
            {
                var result = SDET;
                // When gear.FSFT is set, SDET has already forced Overridden on and the override
                // state is flagged as not user-specifiable.
                result.AllowOverrideStateToBeUserSpecified = !gear.FSFT;
                return result;
            }
            set
            {
                SDET = value;
            }
        }

        [SFL("Inner Diameter", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public Overridable<double> ZDET
        {
            get
            {
                var result = RCL.DT(SDET);
                result.AllowOverrideStateToBeUserSpecified = !gear.FSFT;
                return result;
            }
            set
            {
                SDET = RCL.DT(value);
            }
        }

        internal Overridable<double> SDET
        {
            get
            {
                Overridable<double> result = tipDiameter.Clone();
                // The calculated value prefers gear.SOFT and falls back to gear.RSFT.FCL when SOFT
                // is null.
                result.SetCalculatedValue((gear.SOFT ?? gear.RSFT.FCL));
                if (gear.FSFT)
                {
                    result.Overridden = true;
                }
                return result;
            }
            set
            {
                // When tipDiameter.IYRG(value) is true the setter returns before validation, so no
                // change notification is raised.
                if (tipDiameter.IYRG(value))
                {
                    return;
                }
                // Rejects a diameter whose sign is opposite to gear.ZBV: with ZBV = 1, 50 passes
                // and -50 throws; a zero product passes.
                if (gear.ZBV*OverridableBase<double>.TGUG(value) < 0.0)
                {
                    throw new System.ArgumentException(InvalidDiameterMessage.Format());
                }
                tipDiameter = value;
                this.onPropertyChanged();
            }
        }

        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // Exactly one of the two diameter views is reported, chosen by gear.AGY, after
                // everything the base class reports.
                if (gear.AGY)
                {
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => this.BDET);
                }
                else
                {
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => this.ZDET);
                }
            }
        }

        public override string Name
        {
            get
            {
                return BlankName;
            }
        }

        #endregion
        #region Private fields

        private static readonly CALLEMEX.Utility.Translation.TranslatableString0Parameters InvalidDiameterMessage = 
            "Blank Diameter must be greater than 0.";
        #endregion
    }
}
