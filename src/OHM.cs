/*
 * Defines a named tolerance with a spread and optional separate upper and lower limits. While RKXT
 * is false, QKXT and KKXT fall back to CKXT and FKXT. Switching ZRXT on while XKXT is false copies
 * those fallbacks into the stored limits. ReadAdditionalXml rewrites the name after loading, and
 * invalidReportableProperties picks which properties to check from the current mode.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Dallatia Tolerance Definition")]
    public sealed class OHM : HDV, IUL, CUL, QUL, RUL
    {
        public const string ZGE = "Default";
        [BJV("Spread")]
        Overridable<double> spread;
        [BJV("SpreadDouble")]
        readonly double spreadDouble;
        [BJV("Max")]
        double max;
        [BJV("Min")]
        double min;
        [BJV("MaxAndMinSpecified")]
        bool maxAndMinSpecified;
        [BJV("Name")]
        string name;
        [BJV("SpecifyUpperAndLowerLimitsSeparately")]
        bool specifyUpperAndLowerLimitsSeparately;
        double defaultMax;
        double defaultMin;
        bool maxAndMinHaveAlreadyBeenSpecifiedOnce;
        /// <summary>
        /// P is the name, TT the fixed spread value and GT the separate-limits flag; the flag is
        /// set on the field directly, so the default copy in ZRXT does not run here.
        /// </summary>
        public OHM(string P, double TT, bool GT)
        {
            Overridable < double > b;
            b = new Overridable<double>();
            b.CalculatedString = ZGE;
            spread = b;
            name = P;
            spreadDouble = TT;
            specifyUpperAndLowerLimitsSeparately = GT;
        }

        /// <summary>
        /// Leaves the name null and spreadDouble at zero, since spreadDouble is readonly and only
        /// the other constructor assigns it.
        /// </summary>
        public OHM()
        {
            Overridable < double > b;
            b = new Overridable<double>();
            b.CalculatedString = ZGE;
            spread = b;
        }

        public bool ZRXT
        {
            get
            {
                return specifyUpperAndLowerLimitsSeparately;
            }
            set
            {
                // Defaults are copied only when the flag is turned on and XKXT is false; turning
                // it off keeps the stored limits. This setter is the only one that raises
                // onPropertyChanged.
                if (value && !XKXT)
                {
                    min = FKXT;
                    max = CKXT;
                }
                specifyUpperAndLowerLimitsSeparately = value;
                onPropertyChanged();
            }
        }

        public Overridable<double> JKXT
        {
            get
            {
                // Every read reapplies spreadDouble as the calculated value labelled ZGE, even
                // after the setter has replaced the object.
                spread.SetCalculatedValue(spreadDouble, ZGE);
                return spread;
            }
            set
            {
                spread = value;
            }
        }

        public double QKXT
        {
            get
            {
                // RKXT picks between the stored max and CKXT; the setter always writes max, so a
                // value set while RKXT is false is kept but is not returned until RKXT becomes
                // true.
                if (RKXT)
                {
                    return max;
                }
                return CKXT;
            }
            set
            {
                max = value;
            }
        }

        public bool RKXT
        {
            get
            {
                return maxAndMinSpecified;
            }
            set
            {
                maxAndMinSpecified = value;
            }
        }

        public double KKXT
        {
            get
            {
                if (RKXT)
                {
                    return min;
                }
                return FKXT;
            }
            set
            {
                min = value;
            }
        }

        public double CKXT
        {
            get
            {
                return defaultMax;
            }
            set
            {
                defaultMax = value;
            }
        }

        public double FKXT
        {
            get
            {
                return defaultMin;
            }
            set
            {
                defaultMin = value;
            }
        }

        [BJV("MaxAndMinHaveAlreadyBeenSpecifiedOnce")]
        public bool XKXT
        {
            get
            {
                return maxAndMinHaveAlreadyBeenSpecifiedOnce;
            }
            set
            {
                maxAndMinHaveAlreadyBeenSpecifiedOnce = value;
            }
        }

        [SFL("Name")]
        public override string Name => name;

        public void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
        }

        public void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            // The stored name is passed through the legacy point name conversion after reading
            // XML, so the loaded name may differ from the one saved.
            name = DallatiaDataSheetTolerances.ConvertLegacyPointName(name);
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Example: with ZRXT true the list ends with KKXT then JKXT; with it false, it
                // ends with KKXT then QKXT.
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                yield return () => KKXT;
                if (ZRXT)
                {
                    yield return () => JKXT;
                }
                else
                {
                    yield return () => QKXT;
                }
            }
        }
    }
}
