/*
 * Reports results for one contact point of a loaded cylindrical gear mesh. The point is selected
 * by ZKQT in the parent PDU's per-gear arrays YHRT and ZHRT. Each labelled result passes the
 * contact position, a load term and an optional coefficient of friction to one of the rating
 * calculators reached through EUGT. SOV maps a ContactResultType to the matching property. The
 * contact position comes from whichever gear's cached profile measurement has the smaller RIV.RBO.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Mesh Loaded Contact Point")]
    public sealed class NGU : VSD
    {
        public NGU(int index, PDU parent) : base(index, parent) { }
        public RDU EUGT => NKQT.EUGT;
        /// <summary>
        /// Reads QOA from this point's gear A entry; TYQT below reads the same field from the gear
        /// B array ZHRT.
        /// </summary>
        [SFL("Face Width Position Gear A", MeasurementType = MeasurementType.LinearMeasurement)]
        public double HYQT => NKQT.YHRT[ZKQT].QOA;
        [SFL("Face Width Position Gear B", MeasurementType = MeasurementType.LinearMeasurement)]
        public double TYQT => NKQT.ZHRT[ZKQT].QOA;
        /// <summary>
        /// Narrows the inherited parent to PDU so YHRT, ZHRT and EUGT can be reached; the cast
        /// throws if the parent is another type.
        /// </summary>
        public PDU NKQT => (PDU)base.NKQT;
        /// <summary>
        /// Stays null until GYQT is first read, then holds the measurement for the life of this
        /// object.
        /// </summary>
        private STM gearAProfileMeasurement;
        [ExpandablePropertyAttribute("Gear A Profile Measurement")]
        public STM GYQT
        {
            // Built once from gear A's MFW and this point's ROA passed through CGM.DD. Later reads
            // return the cached object, so it does not follow changes made to the parent
            // afterwards.
            get { if (gearAProfileMeasurement == null) gearAProfileMeasurement = STM.EGO(NKQT.EUGT.ITGT.MFW, CGM.DD(NKQT.EUGT.ITGT.MFW, NKQT.YHRT[ZKQT].ROA)); return gearAProfileMeasurement; }
        }
        private STM gearBProfileMeasurement;
        [ExpandablePropertyAttribute("Gear B Profile Measurement")]
        public STM DYQT
        {
            // Mirrors GYQT for gear B, using PTGT and the ZHRT entry.
            get { if (gearBProfileMeasurement == null) gearBProfileMeasurement = STM.EGO(NKQT.EUGT.PTGT.MFW, CGM.DD(NKQT.EUGT.PTGT.MFW, NKQT.ZHRT[ZKQT].ROA)); return gearBProfileMeasurement; }
        }
        [SFL("Sliding Velocity", MeasurementType = MeasurementType.Velocity)]
        public double BZDT => SlidingVelocity();
        [SFL("Pressure Velocity (PV)", MeasurementType = MeasurementType.PressureVelocityProduct)]
        public double UYQT => UCQT() * Math.Abs(SlidingVelocity());
        [SFL("Minimum Film Thickness (ISO/TR 15144-1:2014)", MeasurementType.LengthVeryShort)]
        public double TAB => EUGT.AZQT.QMMT(ContactPosition, UCQT(), MicropittingCoefficientOfFriction());
        [SFL("Specific Film Thickness (ISO/TR 15144-1:2014)", MeasurementType = MeasurementType.Number)]
        public double MYQT => EUGT.AZQT.ZUMT(ContactPosition, UCQT(), MicropittingCoefficientOfFriction());
        [SFL("Micropitting Safety Factor (ISO/TR 15144-1:2014)", MeasurementType.SafetyFactor)]
        public double EYQT => EUGT.AZQT.BUMT(ContactPosition, UCQT(), MicropittingCoefficientOfFriction());
        [SFL("Micropitting Flash Temperature (ISO/TR 15144-1:2014)", MeasurementType.Temperature)]
        public double JYQT => EUGT.AZQT.ZMMT(ContactPosition, UCQT(), MicropittingCoefficientOfFriction());
        [SFL("Micropitting Contact Temperature (ISO/TR 15144-1:2014)", MeasurementType.Temperature)]
        public double HJV => EUGT.AZQT.LMMT(ContactPosition, UCQT(), MicropittingCoefficientOfFriction());
        /// <summary>
        /// Makes the same VBQT.ORUT call as BenedictAndKelleyCoefficientOfFriction, so the reported
        /// coefficient ignores both friction-method settings.
        /// </summary>
        public double IQB => EUGT.VBQT.ORUT(ContactPosition, OKQT);
        [SFL("Sliding Power Loss", MeasurementType.Power)]
        public double QHZ => EUGT.VBQT.VRUT(ContactPosition, OKQT, VKQT);
        /// <summary>
        /// The scuffing results use OKQT rather than UCQT, plus the scuffing friction choice. ISO
        /// values come from AZQT, AGMA values from WVGT and DIN values from SQUT.
        /// </summary>
        [SFL("Scuffing Flash Temperature (ISO/TR 13989-1:2000)", MeasurementType.Temperature)]
        public double QYQT => EUGT.AZQT.QQV(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Scuffing Contact Temperature (ISO/TR 13989-1:2000)", MeasurementType.Temperature)]
        public double RYQT => EUGT.AZQT.VDUT(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Scuffing Safety Factor (ISO/TR 13989-1:2000)", MeasurementType.SafetyFactor)]
        public double KYQT => EUGT.AZQT.BGMT(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Scuffing Flash Temperature (AGMA 925-A03)", MeasurementType.Temperature)]
        public double CYQT => EUGT.WVGT.QQV(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Scuffing Contact Temperature (AGMA 925-A03)", MeasurementType.Temperature)]
        public double FYQT => EUGT.WVGT.VDUT(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Probability of Scuffing (AGMA 925-A03)", MeasurementType.Number)]
        public double XYQT => EUGT.WVGT.JLUT(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Scuffing Flash Temperature (DIN 3990-4:1987)", MeasurementType.Temperature)]
        public double AYQT => EUGT.SQUT.QQV(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Scuffing Contact Temperature (DIN 3990-4:1987)", MeasurementType.Temperature)]
        public double IYQT => EUGT.SQUT.VDUT(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        [SFL("Scuffing Safety Factor (DIN 3990-4:1987)", MeasurementType.SafetyFactor)]
        public double PYQT => EUGT.SQUT.BGMT(ContactPosition, OKQT, ScuffingCoefficientOfFriction());
        /// <summary>
        /// Each listed result type returns the property carrying the matching label; any other type
        /// is handled by the base class.
        /// </summary>
        public override double SOV(ContactResultType resultType)
        {
            switch (resultType)
            {
                case ContactResultType.SlidingVelocity:
                    return BZDT;
                case ContactResultType.MaxPressureTimesSlidingSpeed:
                    return UYQT;
                case ContactResultType.MinimumFilmThickness:
                    return TAB;
                case ContactResultType.SpecificFilmThickness:
                    return MYQT;
                case ContactResultType.MicroPittingSafetyFactor:
                    return EYQT;
                case ContactResultType.MicropittingFlashTemperature:
                    return JYQT;
                case ContactResultType.ContactTemperature:
                    return HJV;
                case ContactResultType.CoefficientOfFriction:
                    return IQB;
                case ContactResultType.SlidingPowerLoss:
                    return QHZ;
                case ContactResultType.ISO13989ScuffingFlashTemperature:
                    return QYQT;
                case ContactResultType.ISO13989ScuffingContactTemperature:
                    return RYQT;
                case ContactResultType.ISO13989ScuffingSafetyFactor:
                    return KYQT;
                case ContactResultType.AGMA925ScuffingFlashTemperature:
                    return CYQT;
                case ContactResultType.AGMA925ScuffingContactTemperature:
                    return FYQT;
                case ContactResultType.AGMA925ProbabilityOfScuffing:
                    return XYQT;
                case ContactResultType.DIN3990ScuffingFlashTemperature:
                    return AYQT;
                case ContactResultType.DIN3990ScuffingContactTemperature:
                    return IYQT;
                case ContactResultType.DIN3990ScuffingSafetyFactor:
                    return PYQT;
                default:
                    return base.SOV(resultType);
            }
        }
        private double SlidingVelocity()
        {
            return EUGT.AZQT.ZJMT(ContactPosition);
        }
        /// <summary>
        /// Chooses by the mesh's micropitting setting. CalculatedConstant returns null, so no
        /// per-point value is passed on. BenedictAndKelley returns the computed value. Any other
        /// enum value throws the exception built by JMV.EG.
        /// </summary>
        private double? MicropittingCoefficientOfFriction()
        {
            switch (EUGT.QTGT.MFW.YEFT.NGXT)
            {
                case MicropittingCoefficientOfFrictionCalculationMethod.CalculatedConstant:
                    return null;
                case MicropittingCoefficientOfFrictionCalculationMethod.BenedictAndKelley:
                    return BenedictAndKelleyCoefficientOfFriction();
                default:
                    throw JMV.EG<MicropittingCoefficientOfFrictionCalculationMethod>(EUGT.QTGT.MFW.YEFT.NGXT);
            }
        }
        /// <summary>
        /// Works like MicropittingCoefficientOfFriction but follows the scuffing setting QMUT.AVXT.
        /// The SelectedCoefficientMethod option yields null.
        /// </summary>
        private double? ScuffingCoefficientOfFriction()
        {
            switch (EUGT.QTGT.MFW.QMUT.AVXT)
            {
                case ScuffingCoefficientOfFrictionMethodsForContactChart.SelectedCoefficientMethod:
                    return null;
                case ScuffingCoefficientOfFrictionMethodsForContactChart.BenedictAndKelley:
                    return BenedictAndKelleyCoefficientOfFriction();
                default:
                    throw JMV.EG<ScuffingCoefficientOfFrictionMethodsForContactChart>(EUGT.QTGT.MFW.QMUT.AVXT);
            }
        }
        /// <summary>
        /// Shared by both friction selectors and by IQB, so all of them agree at a given contact
        /// position.
        /// </summary>
        private double BenedictAndKelleyCoefficientOfFriction()
        {
            return EUGT.VBQT.ORUT(ContactPosition, OKQT);
        }
        private double ContactPosition
        {
            get
            {
                // Reading this builds both profile measurements if they are not cached yet. On
                // equal RBO values gear B is used.
                bool useGearA = GYQT.RIV.RBO < DYQT.RIV.RBO;
                STM measurement = useGearA ? GYQT : DYQT;
                // Example: gear A RBO 0.4 and gear B RBO 0.7 select gear A, so its CNXT is
                // returned.
                return measurement.CNXT;
            }
        }
    }
}
