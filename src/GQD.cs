/*
 * Presents the settings held in an HQD as user-facing machine values, some passed straight through
 * and some converted with the RNU design and DDD machine on every get and set. Converted setters
 * invert their getter and write only when the value differs from the current reading. KT is
 * computed from ET, and RT from both JT and ET, so changing the eccentric or spindle rotation
 * angle shifts the reported swivel and cradle angles unless those are set again afterwards.
 */
using System;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX {
    [System.ComponentModel.Description( "Cradle Style Conical Machine Settings Generated" )]
    public sealed class GQD {
        #region Fields

        private readonly DDD machine;
        private readonly HQD machineSettings;
        private readonly RNU design;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves all three fields null; every property dereferences them, so values can be read or
        /// set only on instances built by the other constructor.
        /// </summary>
        public GQD() {
        }

        public GQD( RNU design, HQD machineSettings, DDD machine ) {
            this.design = design;
            this.machineSettings = machineSettings;
            this.machine = machine;
        }

        #endregion

        #region Public properties

        [SFL( "Machine Root Angle", MeasurementType.Angle )]
        public double DT {
            get { return machineSettings.ZT; }
            set { machineSettings.ZT = value; }
        }

        [SFL( "Machine Centre to Back", MeasurementType.Length )]
        public double UT {
            get { return machineSettings.ST; }
            set { machineSettings.ST = value; }
        }

        [SFL( "Decimal Ratio", MeasurementType.Ratio )]
        public double MT {
            // Scales UG by design.SYO over 50: UG = 2 with SYO = 25 reads as 1.0, and the setter
            // stores 50 times value over SYO to invert it.
            get { return machineSettings.UG*design.SYO/50; }
            set { if (MT != value) {
                      machineSettings.UG = 50*value/design.SYO;
                  }
            
            }
        }

        [SFL( "Eccentric Angle", MeasurementType.Angle )]
        public double ET {
            get {
                // PT = IPMT/2 reads as 2 times asin(0.5), which is π/3; Math.Asin returns NaN when
                // the ratio leaves [-1, 1].
                return 2*System.Math.Asin( machineSettings.PT/machine.IPMT );
            }
            set {
                if( ET != value ) {
                    machineSettings.PT = machine.IPMT*System.Math.Sin(value/2);
                }
            }
        }

        public double JT {
            get {
                // At QT = 0 both the sine and 1 minus cosine are zero, so the guard returns 0
                // instead of evaluating atan of 0/0.
                if( QT == 0.0) {
                    return 0.0;
                }
                return System.Math.Atan( System.Math.Sin( QT )/( System.Math.Cos( machine.PPMT )*( 1 - System.Math.Cos( QT ) ) ) );
            }
        }

        [SFL( "Cutter Spindle Rotation Angle", MeasurementType.Angle )]
        public double QT {
            get {
                // Divides by sin(PPMT): when PPMT is π/2 the divisor is 1 and QT equals YT.
                return 2*System.Math.Asin( System.Math.Sin(0.5*machineSettings.YT)/System.Math.Sin( machine.PPMT) );
            }
            set {
                if( QT != value ) {
                    machineSettings.YT = 2*System.Math.Asin( System.Math.Sin(value/2)*System.Math.Sin(machine.PPMT));
                }
            }
        }

        [SFL( "Swivel Angle", MeasurementType.Angle )]
        public double RT {
            get {

                double result;

                // Left hand subtracts BT and adds π, right hand adds BT; the sum goes through
                // XBP.FU, and the setter compares against that returned value.
                if( design.YSRT == CALLEMEX.Gears.Hand.Left) {
                    result = JT- 0.5*ET - machineSettings.BT + Math.PI;
                    
                }
                else {
                    result = JT - 0.5 * ET + machineSettings.BT;
                }


                return XBP.FU(result);
            }
            set {

                // Accepts 0 to 2π radians inclusive; anything else throws before BT is touched.
                if (value < 0 | value > 2.0 * Math.PI)
                {
                    throw new System.InvalidOperationException("Value must be between 0 and 360 degrees");
                }

                if (RT != value) {
                    // Solves each hand's getter formula for BT using the current JT and ET, so
                    // those must already hold their final values.
                    if( design.YSRT == CALLEMEX.Gears.Hand.Left) {
                        machineSettings.BT = -value + JT - 0.5*ET + Math.PI;
                        
                    }
                    else {
                        machineSettings.BT = value - JT + 0.5 * ET;
                    }
                    
                }
            }
        
        }

        [SFL( "Cradle Angle", MeasurementType.Angle )]
        public double KT {
            get {
                if (design.YSRT == CALLEMEX.Gears.Hand.Left) {
                    // With ET = 0 and EG = 0 both hands read π/2; left adds EG, right subtracts
                    // it, and the setter inverts whichever applies.
                    return 0.5*( Math.PI - ET ) + machineSettings.EG;
                }
                return 0.5 * (Math.PI - ET) - machineSettings.EG;
            }
            set {
                if( KT != value ) {
                    if( design.YSRT == CALLEMEX.Gears.Hand.Left) {
                        machineSettings.EG = value - 0.5*( Math.PI - ET );
                    }
                    else {
                        machineSettings.EG = 0.5*(Math.PI - ET) - value;
                    }
                    
                }
            }
        }

        /// <summary>
        /// CT, FT, XT and AT, like DT and UT, map straight onto machineSettings fields with no
        /// conversion.
        /// </summary>
        [SFL( "Blank Offset", MeasurementType.Length )]
        public double CT {
            get { return machineSettings.JG; }
            set { machineSettings.JG = value; }
        }

        [SFL( "Sliding Base", MeasurementType.Length )]
        public double FT {
            get { return machineSettings.HG; }
            set { machineSettings.HG = value; }
        }

        [SFL( "Modified Roll Coefficient C", MeasurementType.Ratio )]
        public double XT {
            get { return machineSettings.QG; }
            set { machineSettings.QG = value; }
        }

        [SFL( "Modified Roll Coefficient D", MeasurementType.Ratio )]
        public double AT {
            get { return machineSettings.RG; }
            set { machineSettings.RG = value; }
        }

        #endregion
    }
}
