using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using static System.Math;


namespace CALLEMEX
{
    /// <summary>
    /// Rack Manufacture Error.
    /// </summary>
    [Description("Rack Manufacture Error")]
    public class EXD : CALLEMEX.Utility.CallemexNotifiableObject
    {
        #region Private Fields
        /// <summary>
        /// Lengths are never negative; zero means no error was given and yields a zero variation
        /// angle.
        /// </summary>
        private double _leftFlankErrorLength;

        private double _rightFlankErrorLength;

        private double _leftFlankErrorReading;

        private double _rightFlankErrorReading;

        private readonly NWD _tool;

        /// <summary>
        /// Start index variation
        /// </summary>
        private BCV _startIndexVariation;
        #endregion

        /// <summary>
        /// Initial
        /// </summary>
        public EXD(NWD tool)
        {
            _tool = tool;
        }

        #region Properties
        /// <summary>
        /// Property to set the left flank's pressure angle error length
        /// </summary>
        [CALLEMEX.Utility.Property.DisplayNameWithUnit("Left Flank Pressure Angle Error Length", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double HBET
        {
            get => _leftFlankErrorLength;
            set
            {
                // Zero is allowed even though the message says greater than 0; only negative
                // values are rejected.
                if (value < 0)
                {
                    throw new ArgumentException("The Length must be greater than 0.");
                }

                _leftFlankErrorLength = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Property to set the right flank's pressure angle error length
        /// </summary>
        [CALLEMEX.Utility.Property.DisplayNameWithUnit("Right Flank Pressure Angle Error Length", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double TBET
        {
            get => _rightFlankErrorLength;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("The Length must be greater than 0.");
                }

                _rightFlankErrorLength = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Property to set the left flank's pressure angle error reading
        /// </summary>
        [CALLEMEX.Utility.Property.DisplayNameWithUnit("Left Flank Pressure Angle Error Reading", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double GBET
        {
            get => _leftFlankErrorReading;
            set
            {
                _leftFlankErrorReading = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Property to set the right flank's pressure angle error reading
        /// </summary>
        [CALLEMEX.Utility.Property.DisplayNameWithUnit("Right Flank Pressure Angle Error Reading", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double DBET
        {
            get => _rightFlankErrorReading;
            set
            {
                _rightFlankErrorReading = value;
                onPropertyChanged();
            }
        }
		
        /// <summary>
        /// Property to set the start index variation
        /// </summary>
        [CALLEMEX.Utility.Property.DisplayNameWithUnit("Start Index Variation")]
        public BCV UBET
        {
            get
            {
                // Created on first read, so the getter never returns null unless null was set and
                // then replaced here.
                if (_startIndexVariation == null)
                {
                    _startIndexVariation = new BCV(SCV.SU, "Start Index Variation");
                }

                // Refreshed from the tool on every read, so changes to TCJT show up without
                // setting the property again.
                _startIndexVariation.LYOT(_tool.TCJT);

                return _startIndexVariation;
            }
            set
            {
                _startIndexVariation = value;
                onPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// The thickness the tool leaves on its first and its second flank (a worm tooth adds it to
        /// the worm's thickness).
        /// </summary>
        public double FirstFlankAllowance { get; set; }

        public double SecondFlankAllowance { get; set; }

        #region Process Variation Values
        /// <summary>
        /// The start index variation error fan.
        /// </summary>
        public List<double> MBET => UBET.JCIT.Select(ToVariationAngle).ToList();

        /// <summary>
        /// The left flank's pressure angle variation
        /// </summary>
        public double EBET => PressureAngleVariation(GBET, HBET);


        /// <summary>
        /// The right flank's pressure angle variation
        /// </summary>
        public double JBET => PressureAngleVariation(DBET, TBET);

        /// <summary>
        /// Returns atan(reading / length × cos(JBO)); for example, reading 0.01, length 1 and JBO =
        /// 0 give atan(0.01) ≈ 0.0099999.
        /// </summary>
        private double PressureAngleVariation(double reading, double length)
        {
            // Returns zero for a zero length so it never divides by zero.
            if (length == 0)
            {
                return 0;
            }
            return Atan((reading / length) * Cos(_tool.JBO));
        }

        #endregion

        /// <summary>
        /// Whether there is error occured.
        /// </summary>
        protected bool RBET
        {
            get
            {
                if (EBET != 0 || JBET != 0)
                {
                    return true;
                }
                // Max and Min throw when the sequence is empty, so at least one start index entry
                // is required here.
                if (MBET.Max() != 0 || MBET.Min() != 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The name of the manufacturing error.
        /// </summary>
        public override string Name => "Rack Manufacture Error";

        /// <summary>
        /// Converts a length to a variation angle
        /// </summary>
        /// <param name="length">the current length</param>
        /// <returns> the variation angle</returns>
        private double ToVariationAngle(double length)
        {
            // A YDL of zero gives infinity or NaN here rather than throwing an exception.
            return length / (_tool.YDL / 2);
        }
    }

    /// <summary>
    /// Manufacture error for worm gear grinder.
    /// </summary>
    [Description("Worm Grinder Manufacture Error")]
    public sealed class JXD : EXD
    {
        /// <summary>
        /// Initial
        /// </summary>
        public JXD(JBD grinder)
            : base(grinder)
        {
        }

        /// <summary>
        /// Whether there is error occured.
        /// </summary>
        public bool CBET => RBET;

        /// <summary>
        /// The name of the manufacturing error.
        /// </summary>
        public override string Name => "Worm Grinder Manufacture Error";
    }

}
