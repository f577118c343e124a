/*
 * A constraint solver (KQG) packs variable values into one vector and uses a bounded
 * Newton-Raphson solve (KRN) to move them until every constraint meets its target. CQG coordinates
 * the nominal thickness setting across a group, so that at most one member defines it and the
 * others are marked SpecifiedElsewhere. OQG stores a planet layout: count, spacing, first angle,
 * diameter and load sharing factor, and raises AU when a setter changes a value. VQG wraps a GDE
 * surface and a coordinate system, and hands most queries to the surface.
 */
namespace CALLEMEX
{
    /// <summary>
    /// Both lists keep insertion order, and that order is what lines things up. JT joins the values
    /// of the variables in list order, CurrentValues joins the constraint outputs in list order,
    /// and CT builds its targets in the same constraint order.
    /// </summary>
    public sealed class KQG
    {
        private readonly System.Collections.Generic.List<TQG> variables = new System.Collections.Generic.List<TQG>();
        private readonly System.Collections.Generic.List<DQG> constraints = new System.Collections.Generic.List<DQG>();
        /// <summary>
        /// The default is 1e-10. KT exposes it, and CT uses it as the residual tolerance and also
        /// derives its solver step from it.
        /// </summary>
        private double tolerance = 1e-10;
        public KQG()
        {
        }
        /// <summary>
        /// List.Add accepts the same constraint twice, and each copy then adds its own outputs to
        /// CurrentValues and its own entry to the targets.
        /// </summary>
        public void DT(DQG constraint)
        {
            constraints.Add(constraint);
        }
        public void UT(TQG variable)
        {
            variables.Add(variable);
        }
        /// <summary>
        /// List.Remove drops only the first matching entry and does nothing if the constraint is
        /// absent. The same holds for ET with variables.
        /// </summary>
        public void MT(DQG constraint)
        {
            constraints.Remove(constraint);
        }
        public void ET(TQG variable)
        {
            variables.Remove(variable);
        }
        /// <summary>
        /// The getter joins the Data of each variable whose RSO is positive. The setter hands out
        /// consecutive slices of RSO length. Example: for sizes 2, 0 and 3, the getter builds 5
        /// values; the setter gives elements 0–1 to the first variable and 2–4 to the third, and
        /// skips the second.
        /// </summary>
        public CALLEMEX.MathUtility.VectorND JT
        {
            get
            {
                System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>();
                foreach (TQG variable in variables)
                {
                    if (variable.RSO > 0)
                    {
                        values.AddRange((System.Collections.Generic.IEnumerable<double>)((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)variable.QSO).Data);
                    }
                }
                return new CALLEMEX.MathUtility.VectorND((System.Collections.Generic.IEnumerable<double>)values);
            }
            private set
            {
                // The offset moves forward only after a non-empty slice, so each variable reads
                // the slice that directly follows the previous variable's slice.
                int offset = 0;
                foreach (TQG variable in variables)
                {
                    int size = variable.RSO;
                    if (size != 0)
                    {
                        variable.QSO = value.IYDG(offset, size);
                        offset += size;
                    }
                }
            }
        }
        /// <summary>
        /// CurrentValues builds a new vector on every call, so the in-place XHUG with the targets
        /// changes only this temporary and never the constraints.
        /// </summary>
        private CALLEMEX.MathUtility.VectorND Residual(CALLEMEX.MathUtility.VectorND targets)
        {
            CALLEMEX.MathUtility.VectorND residual = CurrentValues();
            ((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)residual).XHUG((CALLEMEX.MathUtility.MatrixMxN)targets);
            return residual;
        }
        /// <summary>
        /// The LSO outputs are flattened in constraint order. Their total length has to match the
        /// target vector that CT builds from WSO, since the two are combined element by element.
        /// </summary>
        private CALLEMEX.MathUtility.VectorND CurrentValues()
        {
            return new CALLEMEX.MathUtility.VectorND(System.Linq.Enumerable.SelectMany<DQG, double>((System.Collections.Generic.IEnumerable<DQG>)constraints, constraint => constraint.LSO()));
        }
        public double KT
        {
            get
            {
                return tolerance;
            }
            set
            {
                tolerance = value;
            }
        }
        /// <summary>
        /// Sets one constraint's target to value and re-solves the variables. Every other
        /// constraint keeps its current WSO target. It returns false without solving if the
        /// starting vector holds NaN or Infinity, or if the WSDG check of JT against the targets
        /// fails. If the solve fails and the values do not land within 1e-6 of the targets, it
        /// restores the starting values and returns false.
        /// </summary>
        public bool CT(MQG value, DQG constraint)
        {
            // This snapshot is both the solver's starting point and the values restored when the
            // solve fails.
            CALLEMEX.MathUtility.VectorND initial = JT;
            if (((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)initial).ContainsNaNOrInfinity)
            {
                return false;
            }
            // Select is lazy, so WSO runs only when YG flattens the sequence. If constraint
            // matches no entry, every target stays at its current value.
            System.Collections.Generic.IEnumerable<MQG> targetValues = System.Linq.Enumerable.Select<DQG, MQG>((System.Collections.Generic.IEnumerable<DQG>)constraints, other =>
            {
                if (!other.Equals((object)constraint))
                {
                    return other.WSO();
                }
                return value;
            });
            CALLEMEX.MathUtility.VectorND targets = new CALLEMEX.MathUtility.VectorND(VUV.YG<double>((System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<double>>)targetValues));
            // Debugger.Break fires only when a debugger is attached. Without one, the method just
            // returns false.
            if (!((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)JT).WSDG<double, CALLEMEX.MathUtility.MatrixMxN>((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)targets))
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                return false;
            }
            // At the default tolerance this is 1e-10 × 1e-5 = 1e-15.
            double step = KT * 1e-05;
            // The solve is skipped only when the current values are all finite and the residual
            // passes the BQIT check with 0 and KT.
            if (((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)CurrentValues()).ContainsNaNOrInfinity || !((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)Residual(targets)).BQIT(0d, KT, 0d))
            {
                // Each evaluation writes the candidate into the variables through the JT setter
                // before it recomputes the residual. After the solve, the variables therefore hold
                // the last vector the solver tried.
                DRN function = new DRN(values =>
                {
                    JT = values;
                    return Residual(targets);
                });
                KRN solver = new KRN(function, false);
                // The bounds are the KSO ranges of every variable, flattened in variable order.
                solver.NG = System.Linq.Enumerable.ToArray<CALLEMEX.MathUtility.DoubleRange>(System.Linq.Enumerable.SelectMany<TQG, CALLEMEX.MathUtility.DoubleRange>((System.Collections.Generic.IEnumerable<TQG>)variables, variable => variable.KSO()));
                solver.ST(initial, KT, step, 0d, 100, (CALLEMEX.MathUtility.VectorND)null, false, false);
                // A status other than Success is still accepted when the targets and the
                // recomputed values pass BQIT with 1e-6.
                if (solver.YG != CALLEMEX.MathUtility.FunctionInterpolation.NewtonRaphsonStatus.Success && !((CALLEMEX.MathUtility.GenericMatrix<double, CALLEMEX.MathUtility.MatrixMxN>)targets).BQIT((CALLEMEX.MathUtility.MatrixMxN)CurrentValues(), 1e-06, 0d))
                {
                    // Putting the snapshot back through the JT setter undoes every write the
                    // solver made.
                    JT = initial;
                    return false;
                }
            }
            return true;
        }
    }
    /// <summary>
    /// A JQG with three measurements that keeps the Nominal thickness type consistent across the
    /// members of its group.
    /// </summary>
    internal sealed class CQG : JQG
    {
        private const int MeasurementCount = 3;
        public CQG(int index, QIL<CALLEMEX.Gears.ToleranceMeasurement, CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType> thicknessTypes) : base(index, thicknessTypes, MeasurementCount)
        {
        }
        /// <summary>
        /// Used only by HHV, which then adjusts the copy's Nominal setting.
        /// </summary>
        private CQG(CQG other) : base((JQG)other)
        {
        }
        /// <summary>
        /// Notes whether JWTT(Nominal) held before the base update. If that result changes, the
        /// whole group is relabelled through LYTT. Otherwise, a notified Nominal change that leaves
        /// this member defining the thickness, while WYTT finds an earlier defining member, makes
        /// every other member SpecifiedElsewhere.
        /// </summary>
        protected override void BSO(CALLEMEX.Gears.ToleranceMeasurement measurement, CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType thicknessType, bool notify)
        {
            bool wasSet = JWTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal);
            base.BSO(measurement, thicknessType, notify);
            if (wasSet != JWTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal))
            {
                LYTT(notify);
            }
            else if (notify && measurement == CALLEMEX.Gears.ToleranceMeasurement.Nominal && DefinesNominalThickness && (object)WYTT() != (object)this)
            {
                // The user's own nominal takes the group's from the member that held it.
                foreach (CQG member in Members)
                {
                    if ((object)member != (object)this)
                    {
                        member.GYTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal, CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.SpecifiedElsewhere, notify);
                    }
                }
            }
        }
        /// <summary>
        /// False for SpecifiedElsewhere. True for any type other than ProfileShiftCoefficient, or
        /// when EWTT() equals RYTT. Example: the type is ProfileShiftCoefficient, EWTT() differs
        /// from RYTT and FYTT(Nominal) is true, so the result is false.
        /// </summary>
        private bool DefinesNominalThickness
        {
            get
            {
                if (this[CALLEMEX.Gears.ToleranceMeasurement.Nominal] == CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.SpecifiedElsewhere)
                {
                    return false;
                }
                if (this[CALLEMEX.Gears.ToleranceMeasurement.Nominal] != CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.ProfileShiftCoefficient || EWTT() == RYTT)
                {
                    return true;
                }
                return !FYTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal);
            }
        }
        /// <summary>
        /// True only when this member does not define the nominal itself and YYTT names another
        /// member as owner.
        /// </summary>
        private bool TakesThicknessFromOther
        {
            get
            {
                if (DefinesNominalThickness)
                {
                    return false;
                }
                return !((object)YYTT() == (object)this);
            }
        }
        /// <summary>
        /// After joining a group, the members are relabelled without notification so that the group
        /// has a consistent definer.
        /// </summary>
        public override void SSO(GJG group)
        {
            base.SSO(group);
            LYTT(false);
        }
        /// <summary>
        /// The copy is marked SpecifiedElsewhere if this member takes its thickness from another
        /// member. Otherwise it gets ProfileShiftCoefficient when JWTT(Nominal) holds, and is left
        /// unchanged in any other case. QYTT then finishes the copy.
        /// </summary>
        public override JQG HHV()
        {
            CQG copy = new CQG(this);
            if (TakesThicknessFromOther)
            {
                copy.DYTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal, CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.SpecifiedElsewhere);
            }
            else if (JWTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal))
            {
                copy.DYTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal, CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.ProfileShiftCoefficient);
            }
            return QYTT(copy);
        }
        /// <summary>
        /// After the base invalidation, IOO runs on every group member, including this one.
        /// </summary>
        protected override void ZSO()
        {
            base.ZSO();
            InvalidateMembers();
        }
        private void InvalidateMembers()
        {
            foreach (CQG member in Members)
            {
                member.IOO();
            }
        }
        /// <summary>
        /// True when this member is the group's owner as YYTT picks it.
        /// </summary>
        protected override bool THV
        {
            get
            {
                return (object)YYTT() == (object)this;
            }
        }
        /// <summary>
        /// The first defining member keeps its setting. If one exists, every other member becomes
        /// SpecifiedElsewhere. If none exists, definer is null, so no member is skipped and all of
        /// them are set to ProfileShiftCoefficient.
        /// </summary>
        internal void LYTT(bool notify)
        {
            CQG definer = WYTT();
            CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType thicknessType = definer == null ? CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.ProfileShiftCoefficient : CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.SpecifiedElsewhere;
            foreach (CQG member in Members)
            {
                if ((object)member != (object)definer)
                {
                    member.GYTT(CALLEMEX.Gears.ToleranceMeasurement.Nominal, thicknessType, notify);
                }
            }
        }
        /// <summary>
        /// Returns the first member in Members order whose DefinesNominalThickness is true, or null
        /// if there is none.
        /// </summary>
        public CQG WYTT()
        {
            return System.Linq.Enumerable.FirstOrDefault<CQG>((System.Collections.Generic.IEnumerable<CQG>)Members, member => member.DefinesNominalThickness);
        }
        /// <summary>
        /// Prefers the defining member. If there is none, the owner is whatever VUV.UT selects from
        /// Members using each member's HYTT.
        /// </summary>
        public CQG YYTT()
        {
            CQG owner = WYTT();
            if (owner == null)
            {
                owner = VUV.UT<CQG, int>((System.Collections.Generic.IEnumerable<CQG>)Members, member => member.HYTT);
            }
            return owner;
        }
        /// <summary>
        /// Builds a new list on each call. When VUV.TG holds for MYTT, the list contains the CQG
        /// entries of VUV.DG(MYTT).UWTT; otherwise it contains only this member.
        /// </summary>
        private System.Collections.Generic.List<CQG> Members
        {
            get
            {
                if (VUV.TG<GJG>((System.Collections.Generic.IReadOnlyCollection<GJG>)MYTT))
                {
                    return System.Linq.Enumerable.ToList<CQG>(System.Linq.Enumerable.OfType<CQG>((System.Collections.IEnumerable)VUV.DG<GJG>((System.Collections.Generic.IReadOnlyList<GJG>)MYTT).UWTT));
                }
                return new System.Collections.Generic.List<CQG>() { this };
            }
        }
    }
    /// <summary>
    /// Each public setter calls CTV only when the value actually changes. IBTT and NBTT write the
    /// fields directly and raise AU once. HBTT and OBTT write fields without raising AU.
    /// </summary>
    [System.ComponentModel.Description("Planetary Detail")]
    public sealed class OQG : CUL, QUL, TXL
    {
        /// <summary>
        /// Angles of planets 2 to N relative to planet 1. The stored value is used only when
        /// spacing is irregular, and QBTT rebuilds it when it is missing or has the wrong length.
        /// </summary>
        [BJV("PlanetDeltaAngles")]
        private double[] planetDeltaAngles;
        [BJV("FirstPlanetAngle")]
        [YZO]
        private double firstPlanetAngle;
        [BJV("IsRadial")]
        private bool isRadial;
        /// <summary>
        /// The defaults describe three regularly spaced planets on a 0.05 diameter with a load
        /// sharing factor of 1.
        /// </summary>
        [BJV("RegularlySpacedPlanets")]
        private bool regularlySpacedPlanets = true;
        [BJV("NumberOfPlanets")]
        private int numberOfPlanets = 3;
        [BJV("Diameter")]
        private double diameter = 0.05;
        [BJV("UserDefinedLoadSharingFactor")]
        private double userDefinedLoadSharingFactor = 1d;
        public OQG(bool isRadial)
        {
            this.isRadial = isRadial;
        }
        public OQG()
        {
        }
        public event System.Action AU;
        /// <summary>
        /// Invokes AU with no arguments when it has subscribers. Every change notification in this
        /// class goes through here.
        /// </summary>
        public void CTV()
        {
            if (AU != null)
            {
                AU();
            }
        }
        public bool ZYTT
        {
            get
            {
                return isRadial;
            }
            set
            {
                isRadial = value;
            }
        }
        [SFL("Planet Diameter", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
        public double EEW
        {
            get
            {
                return diameter;
            }
            set
            {
                // Changes count only when XBP.UD reports that the old and new diameters differ.
                if (!XBP.UD(EEW, value))
                {
                    diameter = value;
                    CTV();
                }
            }
        }
        [SFL("Number of Planets", new UVL[] { })]
        public int VTL
        {
            get
            {
                return numberOfPlanets;
            }
            // Values below 1 throw. A new count does not resize the stored deltas here; QBTT
            // regenerates them the next time the length no longer equals VTL − 1.
            set
            {
                if (value < 1)
                {
                    throw new System.ArgumentException("A planetary component must have at least one planet.");
                }
                if (numberOfPlanets != value)
                {
                    numberOfPlanets = value;
                    CTV();
                }
            }
        }
        /// <summary>
        /// Adds the optional alignment angle to the stored first angle, then normalises the angle
        /// with XBP.FU whether or not the attribute was present.
        /// </summary>
        public void ReadAdditionalXml(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress)
        {
            HRV.HG(element.OwnerDocument);
            if (element.HasAttribute("AdditionalAngleToAlignWithShaftFEA"))
            {
                double additionalAngle = HRV.ReadAttribute<double>(element, "AdditionalAngleToAlignWithShaftFEA");
                firstPlanetAngle += additionalAngle;
            }
            firstPlanetAngle = XBP.FU(firstPlanetAngle);
        }
        /// <summary>
        /// Built from radius EEW / 2 and angle DBTT. The setter applies a new position only when
        /// UJUG reports that it differs from the current one.
        /// </summary>
        public UZP SYTT
        {
            get
            {
                return UZP.YEUG(EEW / 2d, DBTT);
            }
            set
            {
                if (!SYTT.UJUG(value))
                {
                    HBTT(value);
                    CTV();
                }
            }
        }
        /// <summary>
        /// The stored diameter is twice XEY and the angle is normalised. This method raises no AU,
        /// so the SYTT setter raises it afterwards.
        /// </summary>
        public void HBTT(UZP position)
        {
            diameter = position.XEY * 2d;
            firstPlanetAngle = XBP.FU(position.PXET);
        }
        public double TBTT
        {
            get
            {
                return userDefinedLoadSharingFactor;
            }
            set
            {
                // An unchanged value returns early, so the range check applies only to new values:
                // 0 or a negative value throws.
                if (value != userDefinedLoadSharingFactor)
                {
                    if (value <= 0d)
                    {
                        throw new System.ArgumentException("User Defined Load Sharing Factor must be greater than zero.");
                    }
                    userDefinedLoadSharingFactor = value;
                    CTV();
                }
            }
        }
        [SFL("Regularly Spaced Planets?", new UVL[] { })]
        public bool GBTT
        {
            get
            {
                return regularlySpacedPlanets;
            }
            set
            {
                if (regularlySpacedPlanets != value)
                {
                    regularlySpacedPlanets = value;
                    CTV();
                }
            }
        }
        [SFL("First Planet Angle", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle, new UVL[] { })]
        public double DBTT
        {
            get
            {
                return firstPlanetAngle;
            }
            set
            {
                // Differences within 1e-8 are ignored. Values that are applied are stored after
                // XBP.FU normalisation.
                if (!XBP.ZG(DBTT, value, 1e-08))
                {
                    firstPlanetAngle = XBP.FU(value);
                    CTV();
                }
            }
        }
        /// <summary>
        /// Example: with VTL = 4 the result is [π/2, π, 3π/2]. With VTL = 1 the array is empty.
        /// </summary>
        private double[] RegularDeltaAngles()
        {
            double[] angles = new double[this.VTL - 1];
            for (int i = 0; i < this.VTL - 1; i++)
            {
                angles[i] = (i + 1) * System.Math.PI * 2d / this.VTL;
            }
            return angles;
        }
        /// <summary>
        /// The first entry is DBTT as stored, and each later entry is normalised. Example: with 3
        /// regular planets and a first angle of 0.1, the angles are 0.1, FU(0.1 + 2π/3) and FU(0.1
        /// + 4π/3).
        /// </summary>
        public double[] MBTT
        {
            get
            {
                double[] angles = new double[this.VTL];
                angles[0] = DBTT;
                for (int i = 0; i < this.VTL - 1; i++)
                {
                    angles[i + 1] = XBP.FU(DBTT + QBTT[i]);
                }
                return angles;
            }
        }
        /// <summary>
        /// Normalises the angle and formats it through SCV.TT's TEQG inside the " (At …)" text.
        /// </summary>
        public static string EBTT(double angle)
        {
            return string.Format(" (At {0})", (object)((GFV)SCV.TT).TEQG(XBP.FU(angle), true));
        }
        public string JBTT(int planetIndex)
        {
            return EBTT(FBTT(planetIndex));
        }
        /// <summary>
        /// With regular spacing, every read returns a new computed array. With irregular spacing,
        /// it returns the stored array itself, so writes by index change the stored angles.
        /// </summary>
        public double[] QBTT
        {
            get
            {
                if (GBTT)
                {
                    return RegularDeltaAngles();
                }
                if (planetDeltaAngles == null || planetDeltaAngles.Length != this.VTL - 1)
                {
                    planetDeltaAngles = RegularDeltaAngles();
                }
                return planetDeltaAngles;
            }
            set
            {
                // The incoming array is copied, so later changes to the caller's array have no
                // effect. Storing null makes the getter regenerate regular deltas on the next
                // read.
                bool changed = !AGV.KT((System.Collections.IList)planetDeltaAngles, (System.Collections.IList)value).IT;
                if (changed)
                {
                    if (value == null)
                    {
                        planetDeltaAngles = null;
                    }
                    else
                    {
                        planetDeltaAngles = new System.Collections.Generic.List<double>((System.Collections.Generic.IEnumerable<double>)value).ToArray();
                    }
                    CTV();
                }
            }
        }
        /// <summary>
        /// Returns one XQG per delta, so N planets give N − 1 entries.
        /// </summary>
        [CALLEMEX.Utility.Property.NamedObjectListAttribute("Planet Delta Angles", new UVL[] { })]
        public System.Collections.Generic.IReadOnlyList<OQG.XQG> RBTT
        {
            get
            {
                System.Collections.Generic.List<OQG.XQG> angles = new System.Collections.Generic.List<OQG.XQG>();
                for (int i = 0; i < QBTT.Length; i++)
                {
                    angles.Add(new OQG.XQG(this, i));
                }
                return angles;
            }
        }
        /// <summary>
        /// Writes through the array that QBTT returns and raises AU in every case.
        /// </summary>
        public void KBTT(int index, double angle)
        {
            QBTT[index] = angle;
            CTV();
        }
        /// <summary>
        /// Regular spacing gives i/N·2π; for example, N = 4 and i = 2 give π. Irregular spacing
        /// gives 0 for planet 0 and the stored delta for the others. This offset is not normalised.
        /// </summary>
        public double CBTT(int planetIndex)
        {
            if (GBTT)
            {
                return (double)planetIndex / (double)this.VTL * 2d * System.Math.PI;
            }
            if (planetIndex == 0)
            {
                return 0d;
            }
            return QBTT[planetIndex - 1];
        }
        /// <summary>
        /// The absolute angle is not normalised here, unlike the entries of MBTT.
        /// </summary>
        public double FBTT(int planetIndex)
        {
            return DBTT + CBTT(planetIndex);
        }
        /// <summary>
        /// The candidates are 0 for planet 1, followed by the deltas, so the angle is compared with
        /// offsets relative to the first planet. KWP.WT returns the index it picks by XBP.HD of
        /// each candidate against angle.
        /// </summary>
        public int XBTT(double angle)
        {
            int index;
            KWP.WT<double>(VUV.XT<double>(System.Linq.Enumerable.Repeat<double>(0d, 1), QBTT), new System.Func<double, double>(delta => XBP.HD(delta, angle)), out index);
            return index;
        }
        /// <summary>
        /// Compares only the spacing flag, the deltas (only when irregular, within 1e-8), the count
        /// and the load sharing factor, which must match exactly. Diameter and first angle are not
        /// compared.
        /// </summary>
        public bool ABTT(OQG other)
        {
            if (GBTT != other.GBTT)
            {
                return false;
            }
            if (!GBTT && !KWP.UT((System.Collections.Generic.IEnumerable<double>)QBTT, (System.Collections.Generic.IEnumerable<double>)other.QBTT, 1e-08))
            {
                return false;
            }
            if (this.VTL != other.VTL)
            {
                return false;
            }
            if (TBTT != other.TBTT)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Copies the spacing data when it differs. The first angle is copied only for radial
        /// layouts and the diameter is never copied. The deltas are cloned, so the two objects
        /// never share an array.
        /// </summary>
        public void IBTT(OQG other)
        {
            if (!ABTT(other))
            {
                userDefinedLoadSharingFactor = other.TBTT;
                regularlySpacedPlanets = other.GBTT;
                numberOfPlanets = other.VTL;
                planetDeltaAngles = (double[])other.QBTT.Clone();
                if (ZYTT)
                {
                    firstPlanetAngle = other.DBTT;
                }
                CTV();
            }
        }
        /// <summary>
        /// Adds two checks to ABTT: the diameter, compared only for non-radial layouts, and the
        /// first angle, compared through XBP.MD.
        /// </summary>
        public bool PBTT(OQG other)
        {
            if (!ABTT(other))
            {
                return false;
            }
            if (!ZYTT && !XBP.UD(EEW, other.EEW))
            {
                return false;
            }
            if (!XBP.MD(DBTT, other.DBTT))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Both layouts must be the same kind. It copies everything ABTT compares plus the first
        /// angle, and also the diameter when the layout is not radial.
        /// </summary>
        public void NBTT(OQG other)
        {
            if (ZYTT != other.ZYTT)
            {
                throw new System.ArgumentException("Cannot synchronise radial planet definition with axial planet definition");
            }
            if (!PBTT(other))
            {
                userDefinedLoadSharingFactor = other.TBTT;
                regularlySpacedPlanets = other.GBTT;
                numberOfPlanets = other.VTL;
                planetDeltaAngles = (double[])other.QBTT.Clone();
                if (!ZYTT)
                {
                    diameter = other.EEW;
                }
                firstPlanetAngle = other.DBTT;
                CTV();
            }
        }
        public System.Collections.Generic.IEnumerable<string> InvalidReportablePropertyStrings
        {
            get
            {
                return System.Linq.Enumerable.Select<System.Linq.Expressions.Expression<GXL>, string>(VBTT, expression => YFL.MT((TXL)this, expression));
            }
        }
        public bool AllPropertiesAreInvalid
        {
            get
            {
                return false;
            }
        }
        public System.Collections.Generic.IEnumerable<string> ReadOnlyPropertyStrings
        {
            get
            {
                return System.Linq.Enumerable.Select<System.Linq.Expressions.Expression<GXL>, string>(LBTT, expression => YFL.MT((TXL)this, expression));
            }
        }
        public bool AllPropertiesAreReadOnly
        {
            get
            {
                return false;
            }
        }
        public System.Collections.Generic.IEnumerable<string> HiddenReportablePropertyStrings
        {
            get
            {
                return System.Linq.Enumerable.Select<System.Linq.Expressions.Expression<GXL>, string>(WBTT, expression => YFL.MT((TXL)this, expression));
            }
        }
        /// <summary>
        /// Sets the count with no range check and no AU, unlike the VTL setter.
        /// </summary>
        public void OBTT(int count)
        {
            numberOfPlanets = count;
        }
        /// <summary>
        /// In a radial layout, the spacing flag is reported as invalid.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> VBTT
        {
            get
            {
                if (ZYTT)
                {
                    yield return () => GBTT;
                }
            }
        }
        public System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> LBTT
        {
            get
            {
                yield break;
            }
        }
        /// <summary>
        /// The per-planet delta list is hidden while spacing is regular.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> WBTT
        {
            get
            {
                if (GBTT)
                {
                    yield return () => RBTT;
                }
            }
        }
        /// <summary>
        /// A live view of one delta: AAAT reads and writes the owner's QBTT at index on every
        /// access. The name is fixed when the view is created; index 0 gives "Planet 1 to Planet
        /// 2".
        /// </summary>
        [System.ComponentModel.Description("Named Planet Angle")]
        public sealed class XQG : OEV
        {
            private readonly OQG owner;
            private readonly int index;
            private readonly string name;
            public XQG(OQG owner, int index)
            {
                name = "Planet 1 to Planet " + (index + 2).ToString();
                this.index = index;
                this.owner = owner;
            }
            public double AAAT
            {
                get
                {
                    return owner.QBTT[index];
                }
                set
                {
                    owner.KBTT(index, value);
                }
            }
            public string Name
            {
                get
                {
                    return name;
                }
            }
            public override string ToString()
            {
                return Name;
            }
        }
    }
    /// <summary>
    /// Wraps a GDE surface with a coordinate system. The parameterless constructor leaves both
    /// null, so the members that use them need the two-argument constructor.
    /// </summary>
    [System.ComponentModel.Description("Gear Nurb Surface")]
    public sealed class VQG : UJG
    {
        private readonly RNU coordinateSystem;
        private readonly GDE surface;
        public VQG()
        {
        }
        public VQG(RNU coordinateSystem, GDE surface)
        {
            this.coordinateSystem = coordinateSystem;
            this.surface = surface;
        }
        public GDE SBTT
        {
            get
            {
                return surface;
            }
        }
        public override KNM YZO(double u, double v)
        {
            return SBTT.YZO(u, v);
        }
        public override RNU IZO
        {
            get
            {
                return coordinateSystem;
            }
        }
        /// <summary>
        /// A fixed tolerance of 1e-5 is reported whatever the surface.
        /// </summary>
        public override double TSO
        {
            get
            {
                return 1e-05;
            }
        }
        public override CBM LZO
        {
            get
            {
                return SBTT.LZO;
            }
        }
        public override CBM WZO(int uCount, int vCount)
        {
            return SBTT.WZO(uCount, vCount);
        }
        /// <summary>
        /// Evaluates the surface at the four parameter combinations of LPIT/WPIT with YPIT/BPIT, in
        /// an order that goes around the rectangle.
        /// </summary>
        public System.Collections.Generic.List<KNM> HZTT
        {
            get
            {
                System.Collections.Generic.List<KNM> corners = new System.Collections.Generic.List<KNM>();
                corners.Add(SBTT.YZO(SBTT.LPIT, SBTT.YPIT));
                corners.Add(SBTT.YZO(SBTT.WPIT, SBTT.YPIT));
                corners.Add(SBTT.YZO(SBTT.WPIT, SBTT.BPIT));
                corners.Add(SBTT.YZO(SBTT.LPIT, SBTT.BPIT));
                return corners;
            }
        }
        public CBM TZTT
        {
            get
            {
                return SBTT.LZO;
            }
        }
        public override KNM BZO(in QZP point, bool flag)
        {
            return SBTT.BZO(in point, flag);
        }
        /// <summary>
        /// Evaluates this surface at (QOA, ROA) and hands the UM point to the coordinate system's
        /// ZZO by reference.
        /// </summary>
        public override UZP ZZO(UZP parameters)
        {
            QZP point = this.YZO(parameters.QOA, parameters.ROA).UM;
            return this.IZO.ZZO(ref point);
        }
        public override GFV SZO
        {
            get
            {
                return SCV.SD;
            }
        }
        public override GFV HSO
        {
            get
            {
                return SCV.SD;
            }
        }
        /// <summary>
        /// Returns 0 whether or not NAGT holds, so the four corner properties below evaluate
        /// exactly at parameters 0 and 1.
        /// </summary>
        public double GZTT
        {
            get
            {
                double margin;
                if (this.IZO.NAGT)
                {
                    margin = 0d;
                }
                else
                {
                    margin = 0d;
                }
                return margin;
            }
        }
        public override KNM VZO
        {
            get
            {
                // Evaluated at parameters (1, 1). OZO, NZO and PZO use (0, 1), (1, 0) and (0, 0).
                return SBTT.YZO(1d - GZTT, 1d - GZTT);
            }
        }
        public override KNM OZO
        {
            get
            {
                return SBTT.YZO(0d + GZTT, 1d - GZTT);
            }
        }
        public override KNM NZO
        {
            get
            {
                return SBTT.YZO(1d - GZTT, 0d + GZTT);
            }
        }
        public override KNM PZO
        {
            get
            {
                return SBTT.YZO(0d + GZTT, 0d + GZTT);
            }
        }
        public override KNM[,] MSO(int uCount, int vCount)
        {
            // The counts are passed to DNIT in the order vCount, uCount.
            KNM[,] points = SBTT.DNIT(vCount, uCount);
            return points;
        }
        /// <summary>
        /// Fills position 0 with PZO and the last position with NZO. The interior points come from
        /// OOIT at values evenly spaced between the QOA of the two end points' UM. Example: for
        /// count 5 with ends at 0 and 1 the step is 0.25. For count 2 the loop never runs.
        /// </summary>
        public override KNM[] GSO(int count)
        {
            KNM[] points = new KNM[count];
            KNM last = points[count - 1] = NZO;
            KNM first = points[0] = PZO;
            double step = (last.UM.QOA - first.UM.QOA) / (count - 1);
            for (int i = 1; i != count - 1; i++)
            {
                double u = first.UM.QOA + i * step;
                points[i] = SBTT.OOIT(u);
            }
            return points;
        }
    }
}
