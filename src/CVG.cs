/*
 * Holds one row of micro-pitting results for a single point of mesh, as a set of double values
 * with settable properties. Each property carries an SFL attribute with a label, a symbol written
 * in HTML entities and sub tags, and for most a MeasurementType. Callers fill the row through the
 * setters and then read it back. The row's text comes from its EVG point of mesh, so QSDT must be
 * set before Name, KSDT or ToString are read. QHUT picks which position value stands for the row,
 * and CompareTo sorts rows by pinion roll angle.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Every value is independent storage. No setter checks its input or derives another field, so
    /// related values such as EEW and OXV, or the three curvature radii, agree only if the code
    /// that fills the row keeps them so.
    /// </summary>
    [Description("Micro Pitting Results Row")]
    public sealed class CVG : IComparable, OEV
    {
        /// <summary>
        /// The constructor leaves this null. Until QSDT is assigned, reading KSDT, Name or ToString
        /// throws NullReferenceException.
        /// </summary>
        private EVG pointOfMesh;

        /// <summary>
        /// Plain text shown under the Mesh label. Apart from the RSDT getter, nothing in the class
        /// reads it.
        /// </summary>
        private string mesh;

        /// <summary>
        /// QHUT returns this value whenever it is asked for LineOfActionParameter, whatever the
        /// profile setting is.
        /// </summary>
        private double contactPoint;

        private double transverseRelativeRadiusOfCurvature;

        private double loadSharingFactor;

        private double localHertzianContactStress;

        private double localSlidingVelocity;

        /// <summary>
        /// The pinion radius and diameter are stored apart. QHUT returns one or the other depending
        /// on the profile setting, and neither setter keeps them at a 2:1 ratio.
        /// </summary>
        private double pinionRadius;

        private double pinionDiameter;

        private double pinionRollDistance;

        /// <summary>
        /// The roll angle is both CompareTo's sort key and QHUT's fallback for any profile
        /// measurement type it does not list.
        /// </summary>
        private double pinionRollAngle;

        private double pinionFlankRadiusOfCurvature;

        private double wheelFlankRadiusOfCurvature;

        /// <summary>
        /// This normal value is separate from FSDT's transverse value. Neither is computed here
        /// from OSDT and VSDT.
        /// </summary>
        private double normalRelativeRadiusOfCurvature;

        /// <summary>
        /// Both mesh diameters are stored apart from EEW. QHUT never returns them, so they appear
        /// only as their own tagged properties.
        /// </summary>
        private double meshDiameterOfWheel;

        private double meshDiameterOfPinion;

        private double sumOfTangentialVelocities;

        private double localVelocityParameter;

        private double localContactTemperature;

        private double localFlashTemperature;

        private double localLoadParameter;

        /// <summary>
        /// The labels place the lubricant values from here through dynamicViscosity at contact
        /// temperature. The class itself does not tie them to SSDT.
        /// </summary>
        private double kinematicViscosity;

        private double lubricantDensity;

        private double pressureViscosityCoefficient;

        private double dynamicViscosity;

        private double localSlidingParameter;

        private double localLubricantFilmThickness;

        /// <summary>
        /// Leaves every double at 0 and both references null. All values arrive later through the
        /// setters.
        /// </summary>
        public CVG()
        {
        }

        /// <summary>
        /// Puts "Point " in front of the point-of-mesh text. A point whose ToString gives "A"
        /// yields "Point A", and ToString returns the same text.
        /// </summary>
        public string Name
        {
            get
            {
                return "Point " + this.KSDT;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// It carries no SFL tag, so it has no label or unit of its own. Its text reaches the row
        /// only through KSDT.
        /// </summary>
        public EVG QSDT
        {
            get
            {
                return this.pointOfMesh;
            }
            set
            {
                this.pointOfMesh = value;
            }
        }

        [SFL("Mesh", new UVL[0])]
        public string RSDT
        {
            get
            {
                return this.mesh;
            }
            set
            {
                this.mesh = value;
            }
        }

        /// <summary>
        /// Read-only and rebuilt on every read from the current QSDT. Replacing QSDT therefore
        /// changes KSDT, Name and ToString at once.
        /// </summary>
        [SFL("Point of Mesh", new UVL[0])]
        public string KSDT
        {
            get
            {
                return this.QSDT.ToString();
            }
        }

        [SFL("Contact Point", "g<sub>Y</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double CSDT
        {
            get
            {
                return this.contactPoint;
            }
            set
            {
                this.contactPoint = value;
            }
        }

        [SFL("Transverse Relative Radius of Curvature", "&rho;<sub>t,Y</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double FSDT
        {
            get
            {
                return this.transverseRelativeRadiusOfCurvature;
            }
            set
            {
                this.transverseRelativeRadiusOfCurvature = value;
            }
        }

        [SFL("Load Sharing Factor", "X<sub>&Gamma;</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double XSDT
        {
            get
            {
                return this.loadSharingFactor;
            }
            set
            {
                this.loadSharingFactor = value;
            }
        }

        [SFL("Local Hertzian Contact Stress", "p<sub>H</sub>", MeasurementType.Stress, new UVL[0])]
        public double ASDT
        {
            get
            {
                return this.localHertzianContactStress;
            }
            set
            {
                this.localHertzianContactStress = value;
            }
        }

        [SFL("Local Sliding Velocity", "v<sub>g</sub>", MeasurementType.Velocity, new UVL[0])]
        public double ISDT
        {
            get
            {
                return this.localSlidingVelocity;
            }
            set
            {
                this.localSlidingVelocity = value;
            }
        }

        [SFL("Pinion Radius", "r", MeasurementType.LengthShort, new UVL[0])]
        public double OXV
        {
            get
            {
                return this.pinionRadius;
            }
            set
            {
                this.pinionRadius = value;
            }
        }

        [SFL("Pinion Diameter", "d", MeasurementType.LengthShort, new UVL[0])]
        public double EEW
        {
            get
            {
                return this.pinionDiameter;
            }
            set
            {
                this.pinionDiameter = value;
            }
        }

        [SFL("Pinion Roll Distance", "L", MeasurementType.LengthShort, new UVL[0])]
        public double PSDT
        {
            get
            {
                return this.pinionRollDistance;
            }
            set
            {
                this.pinionRollDistance = value;
            }
        }

        [SFL("Pinion Roll Angle", "&xi;", MeasurementType.Angle, new UVL[0])]
        public double NSDT
        {
            get
            {
                return this.pinionRollAngle;
            }
            set
            {
                this.pinionRollAngle = value;
            }
        }

        [SFL("Pinion Flank Radius Of Curvature", "&rho;<sub>1</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double OSDT
        {
            get
            {
                return this.pinionFlankRadiusOfCurvature;
            }
            set
            {
                this.pinionFlankRadiusOfCurvature = value;
            }
        }

        [SFL("Wheel Flank Radius Of Curvature", "&rho;<sub>2</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double VSDT
        {
            get
            {
                return this.wheelFlankRadiusOfCurvature;
            }
            set
            {
                this.wheelFlankRadiusOfCurvature = value;
            }
        }

        [SFL("Normal Relative Radius Of Curvature", "&rho;<sub>rel</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double LSDT
        {
            get
            {
                return this.normalRelativeRadiusOfCurvature;
            }
            set
            {
                this.normalRelativeRadiusOfCurvature = value;
            }
        }

        [SFL("Mesh Diameter of Wheel", "d<sub>2</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double WSDT
        {
            get
            {
                return this.meshDiameterOfWheel;
            }
            set
            {
                this.meshDiameterOfWheel = value;
            }
        }

        [SFL("Mesh Diameter of Pinion", "d<sub>1</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double YSDT
        {
            get
            {
                return this.meshDiameterOfPinion;
            }
            set
            {
                this.meshDiameterOfPinion = value;
            }
        }

        [SFL("Sum of Tangential Velocities", "v<sub>Σ</sub>", MeasurementType.Velocity, new UVL[0])]
        public double BSDT
        {
            get
            {
                return this.sumOfTangentialVelocities;
            }
            set
            {
                this.sumOfTangentialVelocities = value;
            }
        }

        /// <summary>
        /// This is the only attribute in the class that sets UseSmallNumberCutOff, and it sets it
        /// to false. Every other tagged property leaves it at its default.
        /// </summary>
        [SFL("Local Velocity Parameter", "U", MeasurementType.Dimensionless, new UVL[0], UseSmallNumberCutOff=false)]
        public double ZSDT
        {
            get
            {
                return this.localVelocityParameter;
            }
            set
            {
                this.localVelocityParameter = value;
            }
        }

        [SFL("Local Contact Temperature", "θ<sub>B</sub>", MeasurementType.Temperature, new UVL[0])]
        public double SSDT
        {
            get
            {
                return this.localContactTemperature;
            }
            set
            {
                this.localContactTemperature = value;
            }
        }

        [SFL("Local Flash Temperature", "θ<sub>fl</sub>", MeasurementType.Temperature, new UVL[0])]
        public double HHUT
        {
            get
            {
                return this.localFlashTemperature;
            }
            set
            {
                this.localFlashTemperature = value;
            }
        }

        [SFL("Local Load Parameter", "W", MeasurementType.Dimensionless, new UVL[0])]
        public double THUT
        {
            get
            {
                return this.localLoadParameter;
            }
            set
            {
                this.localLoadParameter = value;
            }
        }

        [SFL("Kinematic Viscosity of Lubricant at Contact Temperature", "ν<sub>θ</sub>", MeasurementType.KinematicViscosity, new UVL[0])]
        public double GHUT
        {
            get
            {
                return this.kinematicViscosity;
            }
            set
            {
                this.kinematicViscosity = value;
            }
        }

        [SFL("Lubricant Density at Contact Temperature", "ϱ", MeasurementType.Density, new UVL[0])]
        public double DHUT
        {
            get
            {
                return this.lubricantDensity;
            }
            set
            {
                this.lubricantDensity = value;
            }
        }

        [SFL("Pressure Viscosity Coefficient At Contact Temperature", "α<sub>θ</sub>", MeasurementType.HalfDimensionalPressureViscosityCoefficient, new UVL[0])]
        public double UHUT
        {
            get
            {
                return this.pressureViscosityCoefficient;
            }
            set
            {
                this.pressureViscosityCoefficient = value;
            }
        }

        [SFL("Dynamic Viscosity of the Lubricant at Contact Temperature", "η<sub>θ</sub>", MeasurementType.DynamicViscosity, new UVL[0])]
        public double MHUT
        {
            get
            {
                return this.dynamicViscosity;
            }
            set
            {
                this.dynamicViscosity = value;
            }
        }

        [SFL("Local Sliding Parameter", "S<sub>GF</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double EHUT
        {
            get
            {
                return this.localSlidingParameter;
            }
            set
            {
                this.localSlidingParameter = value;
            }
        }

        /// <summary>
        /// Film thickness is the only property here tagged LengthVeryShort. Every other length in
        /// the class uses LengthShort.
        /// </summary>
        [SFL("Local Lubricant Film Thickness", "h", MeasurementType.LengthVeryShort, new UVL[0])]
        public double JHUT
        {
            get
            {
                return this.localLubricantFilmThickness;
            }
            set
            {
                this.localLubricantFilmThickness = value;
            }
        }

        /// <summary>
        /// Returns the position value that places this row along the profile. With P equal to
        /// LineOfActionParameter it returns CSDT whatever the setting. With any other P and
        /// YDM.LYY.EWXT equal to Diameter it returns EEW. A field that was never set gives 0.
        /// </summary>
        public double QHUT(ScuffingMeshPointMeasurement P)
        {
            if (P == ScuffingMeshPointMeasurement.LineOfActionParameter)
            {
                return this.CSDT;
            }
            // Every P other than LineOfActionParameter reaches this shared setting. The same row,
            // read under two different settings, therefore returns two different coordinates for
            // the same P.
            switch (YDM.LYY.EWXT)
            {
                case CylindricalGearProfileMeasurementType.RollAngle:
                    return this.NSDT;
                case CylindricalGearProfileMeasurementType.Diameter:
                    return this.EEW;
                case CylindricalGearProfileMeasurementType.Radius:
                    return this.OXV;
                case CylindricalGearProfileMeasurementType.RollDistance:
                    return this.PSDT;
                // Profile types not listed above fall back to the roll angle, the same as the
                // RollAngle case.
                default:
                    return this.NSDT;
            }
        }

        /// <summary>
        /// Orders rows by ascending NSDT, so a row at roll angle 0.2 sorts before one at 0.5. Equal
        /// angles compare as 0, and a NaN angle sorts first because double.CompareTo ranks NaN
        /// below every number. obj must be a CVG: another type throws InvalidCastException, and a
        /// null obj throws NullReferenceException at other.NSDT.
        /// </summary>
        public int CompareTo(object obj)
        {
            CVG other = (CVG)obj;
            return this.NSDT.CompareTo(other.NSDT);
        }
    }
}
