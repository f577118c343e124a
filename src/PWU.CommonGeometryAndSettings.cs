using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public partial class PWU : IInputUnitOfMeasurementChecking
    {
        IEnumerable<MacroGeometryD1> IInputUnitOfMeasurementChecking.gearDescrption => NTGT;

        IEnumerable<MacroGeometryD2> IInputUnitOfMeasurementChecking.gearDescrption2 => JTGT;

        /// <summary>
        /// The design constraints (VMFT) are checked first, their failures reported into the
        /// design's status, then the gears, meshes and the design's own checks.
        /// </summary>
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            VMFT.ApplyConstraints(this, status, stopOnFirstError, stopOnFirstErrorOrWarning, true);
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }

        /// <summary>
        /// Face width of the gears: sets all of them; blank (null) when they differ.
        /// </summary>
        [SFL("Face Width", MeasurementType.Length)]
        public double? JRV
        {
            get
            {
                DZU first = NTGT.FirstOrDefault();
                if (first == null || NTGT.Any(gear => !gear.JRV.UD(first.JRV)))
                    return null;
                return first.JRV;
            }
            set
            {
                if (value == null)
                    return;
                foreach (DZU gear in NTGT)
                    gear.JRV = value.Value;
            }
        }

        [ExpandableProperty("Scuffing")]
        public LGM QMUT
        {
            get => scuffingProperties;
            set => SSO.P(value, ref scuffingProperties, BEFT);
        }

        [ExpandableProperty("Micropitting")]
        public JSU YEFT
        {
            get => micropittingProperties;
            set => SSO.P(value, ref micropittingProperties, BEFT);
        }

        [ExpandableProperty("Usage")]
        public HHM WLUT
        {
            get => usageProperties;
            set => SSO.P(value, ref usageProperties, BEFT);
        }

        /// <summary>
        /// Hand of the root gear; the hands of the other gears follow from it.
        /// </summary>
        public Hand OWKT
        {
            get => hand;
            set
            {
                hand = value;
                AWRT();
            }
        }

        /// <summary>
        /// The ranges that the design values are held to: those given while the set is built, else
        /// the shared design constraint settings.
        /// </summary>
        public MHM VMFT
        {
            get => machineHandler ?? ODM.LYY.TVRT;
            set => machineHandler = value;
        }

        [SFL("Normal Module", "m<sub>n</sub>", MeasurementType.Length)]
        public double UBO
        {
            get => normalModule;
            set => KeepingThicknessSpecifications(() => normalModule = value);
        }

        [SFL("Normal Pressure Angle", "&alpha;<sub>n</sub>", MeasurementType.Angle)]
        public double JBO
        {
            get => normalPressureAngle;
            set => KeepingThicknessSpecifications(() => normalPressureAngle = value);
        }

        /// <summary>
        /// The module and the pressure angle change the nominal thickness a profile shift gives,
        /// while the solved thicknesses (maximum and minimum metal) are absolute: the gears'
        /// specifications (profile shift, reductions, tolerances) are kept from the tooth as it is,
        /// and the thicknesses are solved again for the new tooth.
        /// </summary>
        private void KeepingThicknessSpecifications(Action change)
        {
            if (NTGT.Count > 0)
            {
                NTGT[0].JSFT.SKL();
            }
            change();
            AWRT();
            if (NTGT.Count > 0)
            {
                NTGT[0].JSFT.ReSolve();
            }
        }

        [SFL("Helix Angle", "&beta;", MeasurementType.Angle)]
        public double MBO
        {
            get => helixAngle;
            set
            {
                helixAngle = value;
                AWRT();
            }
        }

        [SFL("Transverse Pressure Angle", "&alpha;<sub>t</sub>", MeasurementType.Angle)]
        public double DVGT => Math.Atan(Math.Tan(JBO) / Math.Cos(MBO));

        [SFL("Helix Angle At Base Circle", "&beta;<sub>b</sub>", MeasurementType.Angle)]
        public double XSGT => Math.Atan(Math.Tan(MBO) * Math.Cos(DVGT));

        [SFL("Normal Base Pitch", "p<sub>bn</sub>", MeasurementType.Length)]
        public double CTUT => Math.PI * UBO * Math.Cos(JBO);

        [SFL("Transverse Base Pitch", "p<sub>bt</sub>", MeasurementType.Length)]
        public double KTUT => Math.PI * UBO * Math.Cos(DVGT) / Math.Cos(MBO);

        [SFL("Transverse Module", "m<sub>t</sub>", MeasurementType.Length)]
        public double PSGT => UBO / Math.Cos(MBO);

        // The ratio of TT's tooth count to P's: P's tooth count is TT's divided by it.
        public double IMFT(DZU P, DZU TT) => (double)TT.SYO / P.SYO;

        /// <summary>
        /// The face width of the set's gears: setting it gives every gear that width; read as the
        /// widest gear's.
        /// </summary>
        public double TGO
        {
            get => NTGT.Count == 0 ? 0.0 : NTGT.Max(gear => gear.JRV);
            set
            {
                foreach (DZU gear in NTGT)
                {
                    gear.JRV = value;
                }
            }
        }

        // The first and last gear of the set that are not planets (of a planetary set with one sun
        // and one annulus: the sun and the annulus).
        private List<DZU> EndGears => NTGT.Where(gear => !(gear is KUM)).ToList();

        /// <summary>
        /// The last gear's tooth count over the first's, planets aside (of a planetary set: annulus
        /// over sun).
        /// </summary>
        [SFL("Gear Ratio", MeasurementType.Number)]
        public double OEFT => EndGears.Count < 2 ? double.NaN : IMFT(EndGears.First(), EndGears.Last());

        /// <summary>
        /// The first gear's speed over the last gear's (planets aside) with every gear centre held
        /// (a planetary set's carrier fixed): the gear ratio, negative when the two turn opposite
        /// ways, i.e. when the meshes from one to the other hold an odd number of external pairs.
        /// </summary>
        [SFL("Speed Ratio", MeasurementType.Number)]
        public double FEFT
        {
            get
            {
                List<DZU> ends = EndGears;
                if (ends.Count < 2)
                {
                    return double.NaN;
                }
                DZU first = ends.First(), last = ends.Last();
                var direction = new Dictionary<DZU, int> { { first, 1 } };
                var next = new Queue<DZU>();
                next.Enqueue(first);
                while (next.Count > 0 && !direction.ContainsKey(last))
                {
                    DZU gear = next.Dequeue();
                    foreach (DZU mate in gear.NYRT)
                    {
                        if (!direction.ContainsKey(mate))
                        {
                            // An internal pair turns the same way, an external pair the other way.
                            direction[mate] = gear.AGY || mate.AGY ? direction[gear] : -direction[gear];
                            next.Enqueue(mate);
                        }
                    }
                }
                return direction.TryGetValue(last, out int sign) ? sign * OEFT : double.NaN;
            }
        }

        public IReadOnlyList<VQM> YDKT => microGeometries;

        // The gear and clone index of a part of the optimisation data.
        private Tuple<DZU, int> GKFT(GZM P) => Tuple.Create((DZU)DWRT(P.PT), P.XT);

        // Whether the set has micro geometries.
        public bool YWKT => microGeometries.Count > 0;

        public List<KKD> MRFT => manufacturingConfigurations;

        // Makes the set valid by changing the helix angle, then the normal module, then the profile shift.
        public void KJFT()
        {
            FQFT();
            JQFT();
            AQFT(EHGT());
        }

        // Makes the set valid using any available fix: those of KJFT, then the pressure angle.
        public void QWRT()
        {
            KJFT();
            CQFT();
        }

        // Whether this set (a changed clone) is clear of every error that the status P reports.
        public bool PJFT(HAL P) => !Status.SZRG.Any(e => P.SZRG.Any(x => x.WBRG?.ToString() == e.WBRG?.ToString()));

        public bool HZRT() => HasWarnings();

        // The searches below try values through these setters and skip when nothing is wrong.
        private bool CJFT(bool P) => !RQFT(P);

        private void WRFT(double P) => UBO = P;

        private void BRFT(double P) => JBO = P;

        private void SRFT(double P) => MBO = P;

        private void HKFT(double P) => YYTT.JSFT.WNJT.JOXT = new Overridable<double>(P);

        // Suggestions to give another set the module, pressure angle or helix angle found here.
        private PropertyFixes LRFT(PWU P) => PropertyFixes.Create(P, x => x.UBO, UBO);

        private PropertyFixes YRFT(PWU P) => PropertyFixes.Create(P, x => x.JBO, JBO);

        private PropertyFixes ZRFT(PWU P) => PropertyFixes.Create(P, x => x.MBO, MBO);

        // Creates a manufacturing configuration and makes it the active one.
        private void DKFT() => SQFT = HRFT();

        // A change inside the scuffing, micropitting, usage or LTCA settings changes the set.
        private void BEFT(object sender, EventArgs e) => AWRT();
    }
}
