using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// The Design Object for a worm gear mesh.
    /// </summary>
    [Description("Worm Gear Mesh Design")]
    public sealed class WCU : CCU
    {
        [BJV("CentreDistance")]
        private double centreDistance = 0.216;

        [BJV("MeshingFrictionAngle")]
        private double meshingFrictionAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(4);

        #region Constructor
        /// <summary>
        /// Create a new instance of <see cref="WCU"/> from the
        /// worm and wheel.
        /// </summary>
        /// <param name="z1">Worm</param>
        /// <param name="z2">Wheel</param>
        /// <param name="managementGT">Grade Quality for the management teeth</param>
        /// <param name="activeDT">Grade Quality for the active teeth</param>
        internal WCU(ZCU z1, TFU z2, int managementGT, int activeDT) : base((JCU)z1, (JCU)z2, managementGT, activeDT) { }
        
        /// <summary>
        /// Create a worm gear type of <see cref="WCU"/>
        /// </summary>
        /// <param name="gearSet">Parent <see cref="LCU"/> of this design</param>
        public WCU(LCU gearSet) : base((DCU)gearSet) { 
        }
        #endregion

        /// <summary>
        /// Worm gears that mesh in this instance
        /// </summary>
        [NamedObjectList("Worm Gears", Interleave = true), Browsable(false)]
        public IReadOnlyList<HFU> NTGT
        {
            get
            {
                return base.NTGT.Cast<HFU>().ToList();
            }
        }

        /// <summary>
        /// Reference to the single parent <see cref="LCU"/> (worm gear set)
        /// for this instance of <see cref="WCU"/>
        /// </summary>
        [ExpandableProperty("Worm Gear Set"), Browsable(false)]
        public LCU QTGT { get { return (LCU)base.QTGT; } }

        /// <summary>
        /// The component of this mesh that is the worm
        /// </summary>
        [ExpandableProperty("Worm")]
        public ZCU GSRT
        {
            get
            {
                // The worm may be stored in either gear slot, ITGT or PTGT. If ITGT is not a ZCU,
                // then PTGT must be one, or the cast throws.
                return ITGT as ZCU ?? (ZCU)PTGT;
            }
        }

        /// <summary>
        /// The component of this mesh that is the wheel
        /// </summary>
        [ExpandableProperty("Wheel")]
        public TFU DAGT 
        { 
            get 
            { 
                return ITGT as TFU ?? (TFU)PTGT; 
            }
        }

        /// <summary>
        /// Gets the speed ratio of this mesh relative to <paramref name="gear"/>.
        /// </summary>
        /// <param name="gear">Component of the mesh</param>
        /// <returns>Negated ratio of the teeth of <paramref name="gear"/> to those of the opposite component</returns>
        public override double WGL(JCU gear)
        {
            // The sign is negative because the two members turn in opposite senses. For a 1-start
            // worm with a 40-tooth wheel, the worm's ratio is -1/40 = -0.025.
            return  -gear.SYO / (double)OTGT(gear).SYO;
        }

        #region Public Propeties
        /// <summary>
        /// Shaft angle of the mesh.
        /// </summary>
        [SFL("Shaft Angle", "&Sigma;", MeasurementType.Angle)]
        public double DWET
        {
            get
            {
                // This gives half of Math.PI, which is the shaft angle between the worm and the
                // wheel.
                return Math.PI / 2;
            }
        }

        /// <summary>
        /// Get/Set the Centre Distance of this gear mesh
        /// </summary>
        [SFL("Centre Distance", "a'", MeasurementType.Length)]
        public double HDUT
        {
            get { return centreDistance; }
            set
            {
                // LTGT runs after every change to the centre distance, so values that depend on it
                // get refreshed.
                centreDistance = value;
                LTGT();
            }
        }

        /// <summary>
        /// Get the centre distance based on the standard case where
        /// addendum modification factor for the wheel is zero.
        /// </summary>
        [SFL("Standard Centre Distance", "a", MeasurementType.Length)]
        public double MSRT
        {
            // This is a = 0.5 * (KSRT + z2) * m. With KSRT 10, a 44-tooth wheel and m 0.008, it
            // gives 0.5 * 54 * 0.008 = 0.216.
            get { return 0.5 * (GSRT.KSRT + DAGT.SYO) * QTGT.HSRT; }
            set
            {
                // Setting this changes the worm's KSRT, and the tooth count stays the same. The
                // inverse formula is KSRT = 2a/m - z2.
                GSRT.KSRT = 2 * value / QTGT.HSRT - DAGT.SYO;
            }
        }

        /// <summary>
        /// Get/Set the wheel addendum modification factor
        /// </summary>
        [SFL("Wheel Addendum Modification Factor", "x<sub>2</sub>", MeasurementType.Dimentionless)]
        public double ESRT
        {
            get
            {
                // x2 = (a' - a) / m. With a' 0.224, a 0.216 and m 0.008, it gives 1.0.
                return (HDUT - MSRT) / QTGT.HSRT;
            }
            set
            {
                // This moves the actual centre distance, and the setter of HDUT then runs LTGT.
                HDUT = MSRT + value * QTGT.HSRT;
            }
        }

        /// <summary>
        /// Get/Set the meshing friction angle of this <see cref="WCU"/>.
        /// This angle must be between 0°50' and 6°50' inclusive.
        /// </summary>
        [SFL("Meshing Friction Angle", "&rho;", MeasurementType.Angle)]
        public double JSRT
        {
            get
            {
                return meshingFrictionAngle;
            }
            set
            {
                // The range is inclusive at both ends, from 0°50' to 6°50', and any value outside
                // it throws before the field changes.
                if (value < CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(0, 50, 0)
                    || value > CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(6, 50, 0))
                {
                    throw new ArgumentException("Meshing friction angle must be between 0°50' and 6°50' inclusive");
                }
                meshingFrictionAngle = value;
                LTGT();
            }
        }

        /// <summary>
        /// Get/Set the friction coefficient of this <see cref="WCU"/>, the tangent
        /// of the meshing friction angle.
        /// </summary>
        [SFL("Coefficient Of Friction", "&mu;", MeasurementType.Dimentionless)]
        public double IQB
        {
            get
            {
                return Math.Tan(JSRT);
            }
            set
            {
                // The JSRT setter checks the angle, so a coefficient whose arctan falls outside
                // 0°50' to 6°50' throws. For example, 0.07 gives about 4.0°, which is accepted.
                JSRT = Math.Atan(value);
                LTGT();
            }
        }

        /// <summary>
        /// Manual calculation for the mesh efficiency
        /// <code>
        ///     e = tan(y) / tan(y + p)  if the worm is the driver
        ///     e = tan(y - p) / tan(y)  if the wheel is the driver
        /// </code>
        /// Where y is the worm's XSRT angle and p is the friction angle.
        /// </summary>
        /// <param name="wormDriving">true if the worm is the driver</param>
        /// <returns>Manualy calculated mesh efficiency.</returns>
        public double QSRT(bool wormDriving)
        {
            var y = GSRT.XSRT;
            if (wormDriving)
            {
                // With y = 10° and p = 4°, this gives tan10/tan14 ≈ 0.707.
                return Math.Tan(y) / Math.Tan(y + JSRT);
            }

            // When y is no greater than p, the result is zero or negative, meaning the wheel
            // cannot drive the worm.
            return Math.Tan(y - JSRT) / Math.Tan(y);
        }
        #endregion

        /// <summary>
        /// Display a warning when the wheel addendum modification factor is out of boundry.
        /// </summary>
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            var addendumModificationFactorInvalid = PXL.P(status, this, x => x.ESRT);

            // The corrections get attached only when BT finds x2 outside the range -1 to 1.
            if (addendumModificationFactorInvalid.BT(-1.0, 1.0))
            {
                addendumModificationFactorInvalid.QT.YBRG = CentreDistanceCorrections;
            }

            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }

        /// <summary>
        /// Calculate the efficiency of this mesh considering only losses from sliding and
        /// assuming no losses in the management teeth.
        /// </summary>
        /// <param name="method">Efficiency rating method</param>
        /// <param name="load">Value scaling the sliding losses</param>
        /// <param name="flank">Gear flank</param>
        /// <returns>Efficiency of this mesh</returns>
        public override double YGL(CALLEMEX.Materials.Efficiency.EfficiencyRatingMethod method, double load, GearFlanks flank)
        {
            // The worm driving, at the working lead angle, with the friction angle atan(load) of the
            // coefficient of friction the mesh rating passes (the mesh's IQB): tan(y') / tan(y' + p),
            // as QSRT (ISO/TS 14521 eta_z with the worm driving).
            return Math.Tan(GSRT.ISRT) / Math.Tan(GSRT.ISRT + Math.Atan(load));
        }

        #region Private Functions
        /// <summary>
        /// Statements that reset the centre distance to the standard centre distance and
        /// set the wheel teeth to match the current centre distance.
        /// </summary>
        /// <returns>A list of normalization strategies</returns>
        private IEnumerable<SPV> CentreDistanceCorrections()
        {
            var statements = new List<AOV>();
            statements.Add(PropertyFixes.Create(this, x => x.HDUT, MSRT));
            // This is the wheel tooth count that fits the current centre distance: n = 2a'/m -
            // KSRT, rounded. The tooth change is only offered when n is positive.
            var n = (int)Math.Round(2 * centreDistance / QTGT.HSRT - GSRT.KSRT, 0);
            if (n > 0)
            {
                statements.Add(PropertyFixes.Create(DAGT, x => x.SYO, n));
            }

            return statements;
        }
        #endregion
    }
}
