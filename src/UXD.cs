/*
 * Base for a process simulation that pairs an input of type TT with five calculation objects
 * (lead, pitch, profile, tooth shape, total modification) that a subclass supplies through
 * abstract getters. The two quality grade properties combine the per-flank grades of the lead,
 * profile and pitch calculations. The invalid-property list flags both grades whenever one of
 * those three has OWET false. KIV forwards to the input and then raises a change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Process Simulation New")]
    public abstract class UXD<TT> : HDV where TT : GXD
    {
        private readonly ZFD _leadCalculation;
        private readonly SFD _pitchCalculation;
        private readonly HXD _profileCalculation;
        private readonly BFD _toothShapeCalculation;
        private readonly MXD _totalModificationCalculation;
        private readonly TT _input;

        /// <summary>
        /// Each abstract getter is read once here, before any subclass constructor body runs, and
        /// its result is kept in a readonly field, so later changes to what a getter returns are
        /// not seen by this instance.
        /// </summary>
        protected UXD(TT input)
        {
            _input = input;
            _leadCalculation = IIV;
            _pitchCalculation = PIV;
            _profileCalculation = NIV;
            _toothShapeCalculation = OIV;
            _totalModificationCalculation = VIV;
        }

        protected abstract ZFD IIV { get; }

        protected abstract SFD PIV { get; }

        protected abstract HXD NIV { get; }

        protected abstract BFD OIV { get; }

        protected abstract MXD VIV { get; }

        [ExpandableProperty("Input")]
        public TT PYET => _input;

        [ExpandableProperty("Lead Calculation")]
        public ZFD NYET => _leadCalculation;

        [ExpandableProperty("Profile Calculation")]
        public HXD OYET => _profileCalculation;

        [ExpandableProperty("Pitch Calculation")]
        public SFD VYET => _pitchCalculation;

        [ExpandableProperty("Gear Tooth Shape Calculation")]
        public BFD LYET => _toothShapeCalculation;

        [ExpandableProperty("Total Modification Calculation")]
        public MXD WYET => _totalModificationCalculation;

        [DisplayNameWithUnit("Achieved ISO 1328-1:1995(E) Quality Grade", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        public double YYET
        {
            get
            {
                // Starts at NaN, and Math.Max returns NaN when either argument is NaN, so a number
                // appears only when the lead calculation has OWET true; for example lead grades 5
                // and 7, profile 6 and 8, pitch 4 and 5 give 8, the largest grade number.
                double result = double.NaN;
                if (_leadCalculation.OWET)
                {
                    result = System.Math.Max(_leadCalculation.NWET.TOET, _leadCalculation.PWET.TOET);
                }
                if (_profileCalculation.OWET)
                {
                    result = System.Math.Max(result, System.Math.Max(_profileCalculation.PWET.DVET, _profileCalculation.NWET.DVET));
                }
                if (_pitchCalculation.OWET)
                {
                    result = System.Math.Max(result, System.Math.Max(_pitchCalculation.NWET.POET, _pitchCalculation.PWET.POET));
                }
                return result;
            }
        }

        [DisplayNameWithUnit("Achieved ANSI/AGMA 2015-1-A01 Quality Grade", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        public double BYET
        {
            get
            {
                // Same combination as YYET, but using the AGMA grade members of each calculation's
                // NWET and PWET.
                double result = double.NaN;
                if (_leadCalculation.OWET)
                {
                    result = System.Math.Max(_leadCalculation.NWET.GOET, _leadCalculation.PWET.GOET);
                }
                if (_profileCalculation.OWET)
                {
                    result = System.Math.Max(result, System.Math.Max(_profileCalculation.PWET.UVET, _profileCalculation.NWET.UVET));
                }
                if (_pitchCalculation.OWET)
                {
                    result = System.Math.Max(result, System.Math.Max(_pitchCalculation.NWET.NOET, _pitchCalculation.PWET.NOET));
                }
                return result;
            }
        }

        /// <summary>
        /// The input's KIV returns before the change notification is raised, so listeners read
        /// values afterwards.
        /// </summary>
        public virtual void KIV()
        {
            PYET.KIV();
            onPropertyChanged();
        }

        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                // Base owners come first, then the input and all five calculations, so their
                // statuses are listed together with this object's own.
                var list = base.RelatedStatusOwners.ToList();
                list.Add(PYET);
                list.Add(_profileCalculation);
                list.Add(_leadCalculation);
                list.Add(_pitchCalculation);
                list.Add(_toothShapeCalculation);
                list.Add(_totalModificationCalculation);
                return list;
            }
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var ss in base.invalidReportableProperties)
                {
                    yield return ss;
                }

                // Only lead, profile and pitch are checked because only those feed the two grades;
                // if any has OWET false, both grades are reported invalid, since each would then
                // be NaN or built from fewer elements.
                if (!_profileCalculation.OWET || !_leadCalculation.OWET || !_pitchCalculation.OWET)
                {
                    yield return () => YYET;
                    yield return () => BYET;
                }
            }
        }

        public override string Name => "Process Simulation New";
    }
}
