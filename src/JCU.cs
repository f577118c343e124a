using System.Runtime.CompilerServices;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Materials;
using CALLEMEX.Gears;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System;
using CALLEMEX.Geometry.TwoD;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text; 
using System.Linq.Expressions;
using CALLEMEX.Geometry;

namespace CALLEMEX
{
    /// <summary>
    /// Gear in a good technical sense.
    /// </summary>
    [Description("Gear Design")]
    public abstract class JCU : RCU, PTW, OEV
    {
        /// <summary>
        /// Reportable Property Category Seperator
        /// </summary>
        public const string HJM = @"\";

        private readonly DCU RKG;
        /// <summary>
        /// The unique identifier of the this Gear,
        /// </summary>
        [BJV("GearID")]
        private int TJM;

        /// <summary>
        /// Gets the type of Gear defined by Gear Standards
        /// </summary>
        public abstract FEG STL { get; }

        public abstract string CGV(GearFlanks P);

        /// <summary>
        /// Gets the Gear Polar Geometry Specifier for the inverse involute flank profile
        /// </summary>
        public abstract QZP HGL(int P); 

        /// <summary>
        /// Get the Base Circle Diameter
        /// </summary>
        public abstract double UGL { get; }

        /// <summary>
        /// Get the Mating Bore Diameter.
        /// </summary>
        public abstract double MGL { get; }

        /// <summary>
        /// Gets the Leading Flank Factor.
        /// </summary>
        protected abstract double EGL { get; }

        /// <summary>
        /// Gets the pressure angle
        /// </summary>
        protected abstract double JGL { get; }

        /// <summary>
        /// Gets the Path Set
        /// </summary>
        public abstract IEnumerable<TKG> QGL { get; }

        /// <summary>
        /// Gets the Gear Breadth
        /// </summary>
        public abstract double RGL { get; }

        /// <summary>
        /// Gets the profile boundary maximum Section Shift Factor
        /// </summary>
        public abstract double KGL { get; }

        /// <summary>
        /// Determines if the profile is not pointed integrally
        /// </summary>
        public abstract bool XGL(GearFlanks P);

        /// <summary>
        /// Determines if it is appropriate to consider a profile contribution point
        /// </summary>
        public abstract bool AGL(CCU P);

        private readonly List<CCU> CKG = new List<CCU>();

        [BJV("FaceWidth")]
        private double FWG = 0.02;

        /// <summary>
        /// The number of teeth.
        /// </summary>
        [BJV("NumberOfTeeth")]
        private int CHG;

        /// <summary>
        /// Cache key of the mounting details.
        /// </summary>
        private readonly string UJM = "GearMountDetails";

        /// <summary>
        /// Centre positions by clone index; slot 0 holds the gear itself (index -1).
        /// </summary>
        private readonly List<UZP> positions = new List<UZP>();

        public UZP INFT(int P) => P + 1 < positions.Count ? positions[P + 1] : UZP.KOA;

        /// <summary>
        /// Moves a clone and tells the design only when the position really changed.
        /// </summary>
        public void PNFT(int P, UZP TT)
        {
            if (VKL(P, TT))
                LTGT();
        }

        /// <summary>
        /// Stores the position and returns whether it changed.
        /// </summary>
        public virtual bool VKL(int P, UZP TT)
        {
            if (P + 1 < positions.Count && positions[P + 1].UJUG(TT))
                return false;
            while (positions.Count <= P + 1)
                positions.Add(UZP.KOA);
            positions[P + 1] = TT;
            return true;
        }

        /// <summary>
        /// Default constructor for the Gear class
        /// </summary>
        protected JCU(DCU P)
        {
            // New gears take their identifier from the mesh's SLRT value.
            TJM = P.SLRT;
            this.RKG = P;
        }

        /// <summary>
        /// Deserializing constructor
        /// </summary>
        protected JCU(DCU P, XmlElement TT)
        {
            this.RKG = P;
            // Fields marked with BJV are read from the element, then the mesh is told to
            // recalculate before this gear is registered with it.
            HRV.UG(TT, this);
            LTGT();
            this.RKG.QDW(this);
        }

        /// <summary>
        /// Writes this gear to a new child element of <paramref name="P"/>.
        /// </summary>
        public void ZHV(XmlElement P)
        {
            // Writes the gear to a child named by RLO, then lets derived gears add their data
            // through NTL.
            XmlElement element = HRV.WT(P, RLO);
            AUL.ET(element, this, false, null);
            NTL(element);
        }

        /// <summary>
        /// Name of the element the gear is written to.
        /// </summary>
        public virtual string RLO
        {
            get { return "GearDesign"; }
        }

        /// <summary>
        /// Writes further data of derived gears.
        /// </summary>
        public virtual void NTL(XmlElement P)
        {
        }

        /// <summary>
        /// The unique identifier of this gear.
        /// </summary>
        public int HYTT
        {
            get { return TJM; }
        }

        /// <summary>
        /// The gear's name.
        /// </summary>
        public string UVD
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// The 3D drawing of the gear; <paramref name="P"/> asks for the drawing for print.
        /// </summary>
        public COM TZRT(bool P = false) => PCO(P);

        #region Clones 

        /// <summary>
        /// Number of clones this gear has
        /// </summary>
        [BJV("NumberOfClones")]
        private int MJM;

        /// <summary>
        /// Name of the clones
        /// </summary>
        [BJV("CloneNames")]
        private List<string> DJM = new List<string>();

        /// <summary>
        /// Creates a new clone.
        /// </summary>
        public void JBRT()
        {
            // The count is raised first, so the new clone's index is MJM - 1, the value given to
            // the new pairs below.
            MJM++;
            foreach (YRG meshForPerpendicularHypoid in QTGT.YLRT())
            {
                // Only meshes whose BHV flag is set get a contact for the new clone.
                if (meshForPerpendicularHypoid.BHV)
                {
                    NRG nrg = meshForPerpendicularHypoid.HTV(this);
                    nrg.UTGT = MJM - 1;
                    meshForPerpendicularHypoid.Gears.Add(nrg);
                }
            }

            // Mesh results depend on the clone count, so they are marked for recalculation.
            QTGT.AWRT();
        }

        /// <summary>
        /// Removes the clone at the specified index.
        /// </summary>
        /// <param name="P">Index of the clone to remove.</param>
        /// <exception cref="System.IndexOutOfRangeException">Given <paramref name="P"/> is out of range.</exception>
        public virtual void FGL(int P)
        {
            // The name, where the clone has one, and the count are reduced, keeping later clone
            // names on their indices shifted down by one.
            if (P < DJM.Count) DJM.RemoveAt(P);
            MJM--;
            QTGT.AWRT();
        }

        /// <summary>
        /// Returns true if this gear has clones
        /// </summary>
        public bool ETGT
        {
            get { return MJM > 0; }
        }

        /// <summary>
        /// Gets the clone coincidate optional gears. 
        /// </summary>
        public virtual IEnumerable<YTW> QTV()
        {
            if (SDV != null)
                yield return SDV;
        }

        /// <summary>
        /// Adds a clone name.
        /// </summary>
        /// <param name="P">The name of the clone.</param>
        /// <param name="TT">The index to add the clone at.</param>
        /// <exception cref="System.IndexOutOfRangeException">Given <paramref name="TT"/> is out of range.</exception>
        public void QBRT(string P, int TT)
        {
            DJM.Insert(TT, P);
        }

        /// <summary>
        /// Returns the name of the clone at the index without fall back to the gear's name. 
        /// </summary>
        /// <param name="P">The 0-based index.</param>
        /// <exception cref="System.IndexOutOfRangeException">Given <paramref name="P"/> is out of range.</exception>
        internal string RBRT(int P)
        {
            // Past the end of the name list, or where no name is set, a default name is made; for
            // example, index 2 on a gear named "Sun" gives "Sun (Clone 3)". Index -1 gives the plain
            // gear name, and other negative indices reach DJM[P] and throw.
            return DJM.Count <= P || (P > -1 && DJM[P] == null) ? Name + (P > -1 ? " (Clone " + (P + 1) + ")" : "") : DJM[P];
        }

        /// <summary>
        /// Sets the name of the clone at the specified index to the new name.
        /// </summary>
        /// <param name="P">The new clone name.</param>
        /// <param name="TT">The 0-based index of the clone to set the new name of.</param>
        public void KBRT(string P, int TT)
        {
            // The name list may be shorter than the clone count, so it is padded with nulls up to
            // EBRT entries while keeping existing names. An index at or past EBRT still throws.
            if (DJM.Count <= TT)
            {
                List<string> oldNames = new List<string>(new string[EBRT]);
                for (var i = 0; i < DJM.Count; i++) oldNames[i] = DJM[i];
                DJM = oldNames;
            }
            DJM[TT] = P;
        }

        /// <summary>
        /// Gets the name of the specified clone.
        /// </summary>
        /// <param name="P">The clone index whose to name to get.</param>
        /// <exception cref="System.IndexOutOfRangeException">Given <paramref name="P"/> is out of range.</exception>
        public string CBRT(int P)
        {
            return P == -1 ? Name : RBRT(P);
        }

        /// <summary>
        /// Determines whether the given clone name is actually a clone name that is or was in use by clones of this gear.
        /// </summary>
        internal bool FBRT(string P)
        {
            return DJM.Contains(P);
        }

        /// <summary>
        /// Returns the text for the gear name, as it should appear on configuration diagram.
        /// </summary>
        protected virtual string NGL(int P)
        {
            return RBRT(P);
        }

        internal virtual void IGL(int P, JCU TT)
        {
            // The gear takes the name of clone P and then loses all clones, so calling this twice
            // gives the second call no clone names left.
            UVD = RBRT(P);
            MJM = 0;
            DJM = new List<string>();
        }

        internal virtual void PGL(JCU P)
        {
            JBRT();
            // JBRT has already raised the count, so EBRT - 1 is the index of the clone it just
            // added.
            KBRT(P.Name, EBRT - 1);
        }

        /// <summary>
        /// Gets or sets the number of clones.
        /// </summary>
        public int EBRT
        {
            get { return MJM; }
            set { MJM = value; }
        }

        /// <summary>
        /// Returns the clone info string
        /// </summary>
        [SFL("Clone Info", UVL.ONS)]
        public string XBRT
        {
            get
            {
                if (!ETGT)
                    return "No Clones";
                // Each clone index 0 to EBRT - 1 is turned into its diagram text; derived gears
                // may override NGL.
                var names = Enumerable.Range(0, EBRT).Select(NGL);
                return EBRT + " Clones (" + LJV.JG(names) + ")";
            }
        }
        #endregion

        /// <summary>
        /// Returns the candidate gear pair that has indexes
        /// </summary>
        /// <param name="P">The gear</param>
        /// <param name="TT">Contact condition of this[0]</param>
        /// <param name="GT">Contact condition of P[0]</param>
        /// <returns>The candidate gear pair that matches the supplied inputs</returns>
        public CCU PYRT(JCU P, int TT, int GT)
        {
            return JTGT.FirstOrDefault(cg => cg.OTGT(this) == P && cg.UTGT(this) == TT && cg.QZRT(this) == GT);
        }

        /// <summary>
        /// The mesh this gear is a part of;
        /// Should <b>never</b> be <c>null</c>.
        /// </summary>
        public DCU QTGT
        {
            get { return RKG; }
        }

        /// <summary>
        /// A Collection of CandidateGearPairs that have indexes of -1.
        /// </summary>
        public IEnumerable<CCU> VQET
        {
            get { return JTGT.Where(cg => (cg.FTGT == -1) && (cg.XTGT == -1)); }
        }

        /// <summary>
        /// List of Candidate Gear Pairs 
        /// </summary>
        public IReadOnlyList<CCU> JTGT { get { return CKG; } }

        /// <summary>
        /// Removes a candidate contact gear pair from this gear.
        /// </summary>
        /// <param name="P">Candidate Gear Pair to remove</param>
        public void QGGT(CCU P)
        {
            CKG.Remove(P);
        }

        /// <summary>
        /// Adds a candidate contact gear pair to this gear.
        /// </summary>
        /// <param name="P">Candidate Gear Pair to add</param>
        public void JGGT(CCU P)
        {
            // A pair may only be added to one of its own two gears; any other gear throws and the
            // list stays unchanged.
            if (this != P.ITGT && this != P.PTGT)
                throw new InvalidOperationException("The gear does not belong to the mesh!");
            CKG.Add(P);
        }

        /// <summary>
        /// The object which protects this object's computed results from being sabotaged by outsiders.
        /// </summary>
        public override DynamicReportablePropertyCached CacheLockOwner
        {
            get { return QTGT; }
        }

        /// <summary>
        /// True if this gear in a non loading gear. False if not.
        /// </summary>
        public virtual bool OTL 
        { 
            get { return false; }
        }

        public virtual int VTL
        {
            get { return 0; }
            set { }
        }

        [SFL("Name")]
        [Browsable(false)]
        [ReadOnly(true)]
        [Category("Main")]
        public override string Name
        {
            get { return base.Name; }
            set
            {
                // Recalculation is requested only when the name really changes.
                if (base.Name != value)
                {
                    base.Name = value;
                    LTGT();
                }
            }
        }

        public override string FullName
        {
            get { return QTGT.OYY + HJM + Name; }
        }

        /// <summary>
        /// Gears meshing with this gear.
        /// </summary>
        public IEnumerable<JCU> NYRT
        {
            get { return JTGT.Select(cg => cg.OTGT(this)); }
        }

        public sealed override void Dispose()
        {
            // The material handler is removed after base disposal, so a disposed gear no longer
            // reacts to material changes.
            base.Dispose();
            PTL();
        }

        internal virtual void PTL()
        {
            ((WGW)BIT)?.UNS(this, IHGT);
        }

        #region Material

        private TTD BIT;

        /// <summary>
        /// Material.
        /// Throws <see cref="InvalidOperationException" /> if set to <c>null</c>.
        /// </summary>
        [Browsable(false)]
        public virtual TTD SDV
        {
            get { return BIT; }
            set
            {
                OYRT(value);
                LTGT();
            }
        }

        /// <summary>
        /// Sets the material.
        /// </summary>
        public void OYRT(TTD P)
        {
            // The check comes before the old handler is removed, so a null material leaves the old
            // subscription in place.
            if (P == null) throw new InvalidOperationException("Attempt to set bevel gear material to null");
            ((WGW)BIT)?.UNS(this, IHGT);
            this.BIT = P;
            ((WGW)BIT)?.DNS(this, IHGT);
        }

        /// <summary>
        /// Marks the results for recalculation when the material changes.
        /// </summary>
        protected void IHGT(object oldOrSender, EventArgs newOrArgs)
        {
            LTGT();
        }

        #endregion

        #region HelicalGears

        protected virtual void LTL(int P)
        {
            throw new InvalidOperationException();
        }

        protected virtual int WTL { get { throw new InvalidOperationException(); } }

        protected virtual int YTL { get { throw new InvalidOperationException(); } }

        #endregion

        /// <summary>
        /// The number of teeth.
        /// </summary>
        [SFL("Number of Teeth", "z", MeasurementType.NQM)]
        public int SYO
        {
            get
            {
                // When the mesh's GTL flag is set, the count comes from the derived gear's WTL,
                // and is 0 while SHL.EHGT holds. Otherwise DTL picks YTL, and only then is the
                // stored field used.
                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT) return 0;
                    return WTL;
                }

                if (QTGT.DTL) return YTL;

                return CHG;
            }
            set
            {
                // With GTL set, setting is passed to LTL and skips the validation and the mesh
                // update below.
                if (QTGT.GTL)
                {
                    LTL(value); 
                    return;
                }
                // This may not be the cleanest way of validating this but it is the easiest way.
                BTL(value);
                CHG = value;
                QTGT.FTL();
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get 
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;

                // With DTL set, the count comes from YTL, so the ratio-keeping count is reported
                // as invalid.
                if(QTGT.DTL) yield return () => VYRT;
            } 
        }

        /// <summary>
        /// The number of teeth, keeping the ratios to the meshing gears.
        /// </summary>
        [SFL("Number of Teeth Maintaining Ratio", "z", MeasurementType.NQM)]
        [Browsable(false)]
        public int VYRT
        {
            get { return SYO; }
            set
            {
                // Ratios are read before the tooth count changes, since changing it alters them.
                var ratios = JTGT.ToDictionary(cg => cg, cg => cg.IJMT(this));
                SYO = value;
                
                foreach (var cgPair in ratios)
                {
                    var meshableCandidateGear = cgPair.Key.OTGT(this);
                    // Each meshing gear gets the rounded count that keeps the old ratio; for
                    // example, 20 teeth at ratio 0.5 become 40 teeth. Setting a meshing gear's
                    // count does not walk on to further gears.
                    meshableCandidateGear.SYO = (int)Math.Abs(Math.Round(QHTT / cgPair.Value));
                }
            }
        }

        /// <summary>
        /// Sets the number of teeth without validation.
        /// </summary>
        public void LYRT(int P)
        {
            // No check and no recalculation notice, so the caller must keep the count valid and
            // refresh results.
            CHG = P;
        }

        /// <summary>
        /// Validates the number of teeth.
        /// </summary>
        protected virtual void BTL(int P)
        {
            if (P < 1) throw new ArgumentException("Gears cannot have fewer than one tooth. ");
        }

        /// <summary>
        /// Gets the number of revolutions it takes for this gear to complete its entire path of contact. 
        /// </summary>
        public double QHTT
        {
            // For example, 30 teeth with ZBV 1 give 30.
            get { return SYO * ZBV; }
        }

        /// <summary>
        /// Get the number of times the Mating Gear rotates for every revolution of this Gear.
        /// </summary>
        public virtual int ZBV { get { return 1; } }

        /// <summary>
        /// Gets the angle between adjacent teeth (assuming no modifications) going from the same flank. 
        /// </summary>
        public double WYRT
        {
            // Divides by the tooth count, so a count of 0 gives infinity.
            get { return Math.PI / SYO; }
        }

        /// <summary>
        /// Gets the angle between adjacent teeth (assuming no modifications) going between flanks. 
        /// </summary>
        public double YYRT
        {
            get { return (2.0 * Math.PI) / SYO; }
        }

        /// <summary>
        /// Measure of the breadth of this gear's teeth along the direction parallel to the axis.
        /// </summary>
        [SFL("Face Width", "F", MeasurementType.LGM)]
        public virtual double JRV
        {
            get { return FWG; }
            set
            {
                // NaN is rejected explicitly because "value <= 0.0" is false for NaN.
                if (value <= 0.0 || double.IsNaN(value))
                    throw new ArgumentException("Face Width must be greater than zero");

                FWG = value;
                LTGT();
            }
        }
        /// <summary>
        /// Readable name of the number of teeth.
        /// </summary>
        public int NumberOfTeeth => SYO;

        /// <summary>
        /// Whether a face position lies on the face width (0 to b).
        /// </summary>
        public bool VZFT(double P) => new DoubleRange(0, JRV).ContainsDistance(P);

        #region Shaft Dimensions

        /// <summary>
        /// The inner diameter of the shaft with this gear mounted. 
        /// May be negative if gear is mounted to the inside of the shaft.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [SFL("Shaft Inner Diameter", MeasurementType.LGM)]
        public double BYRT
        {
            // The stored diameter is always non-negative; the sign comes from ZBV.
            get { return TBRT.ET * ZBV; }
            set
            {
                // Even an unchanged value is written when MT is false. Results are invalidated
                // before the write.
                if (TBRT.ET != Math.Abs(value) || !TBRT.MT)
                {
                    LTGT();
                    TBRT.ET = Math.Abs(value);
                }
            }
        }

        /// <summary>
        /// The inner diameter of the shaft with this gear mounted. 
        /// </summary>
        [Browsable(false)]
        [SFL("Absolute Shaft Inner Diameter", MeasurementType.LGM)]
        public double ZYRT
        {
            get { return Math.Abs(BYRT); }
        }

        /// <summary>
        /// The outer diameter of the shaft with this gear mounted. 
        /// May be negative if gear is mounted to the inside of the shaft.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [SFL("Shaft Outer Diameter", MeasurementType.LGM)]
        public double SYRT
        {
            get { return TBRT.JT * ZBV; }
            // Unlike BYRT, this setter never invalidates results.
            set { TBRT.JT = Math.Abs(value); }
        }

        private NJG HBRT()
        {
            // With no LVRT on the mesh, default mounting details are used. The result is cached
            // under UJM until the cache is cleared.
            return QTGT.LVRT == null ? new NJG() : QTGT.LVRT.MHV(this);
        }

        /// <summary>
        /// Gets the mounting details of this gear.
        /// </summary>
        public NJG TBRT
        {
            get { return Cache.LT<NJG>(UJM, HBRT); }
        }

        /// <summary>
        /// True if gear is mounted on the inside of the shaft.
        /// </summary>
        public bool GBRT
        {
            get { return TBRT.QT; }
        }

        /// <summary>
        /// Whether the gear is internal or external.
        /// </summary>
        public virtual InternalExternalType QBO
        {
            get { return InternalExternalType.External; }
            set { }
        }

        /// <summary>
        /// Is this gear Internal gear
        /// </summary>
        public bool AGY
        {
            get { return QBO == InternalExternalType.Internal; }
            set { QBO = value ? InternalExternalType.Internal : InternalExternalType.External; }
        }

        #endregion

        /// <summary>
        /// Called whenever one of this gear's properties changes, indicating, amongst other things, that
        /// that the gear, the mesh it's part of, and the gears it is meshing with, need to recalculate their results.
        /// </summary>
        protected override void onPropertyChanged()
        {
            LTGT();
        }

        /// <summary>
        /// Call to notify the results that the gears & meshes it depends on need recalculation.
        /// </summary>
        internal void LTGT()
        {
            QTGT.AWRT();
        }

        public virtual bool ZTL(JCU P, StringBuilder TT)
        {
            return AGV.QT(this, P, TT, 1e-12, 1e-9);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Determines if <b>this</b> Gear and candidate Gear <paramref name="P"/> are the same,
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public bool DBRT(JCU P)
        {
            // Gears count as equal when their LDV keys match, which by default is only the tooth
            // count.
            return LDV == P.LDV;
        }

        /// <summary>
        /// This Gears Hash key for equal Gears Determination
        /// </summary>
        public virtual string LDV
        {
            get { return SYO.ToString(); }
        }

        /// <summary>
        /// Enumerates all linear gears away from this one.
        /// <paramref name="P"/> represents a gear already considered (to avoid backtracking),
        /// and <paramref name="TT"/> gives further gears to consider to have been already accounted for, 
        /// allowing for non linear meshes to be handled.
        /// </summary>
        public List<JCU> UBRT(JCU P, params JCU[] TT)
        {
            //End of the line (Handle the case where this gear is at the end of a mesh chain)
            if (MZO.P(JTGT, 2)) return new List<JCU>();

            var ets = new List<JCU> { this };

            // Gears listed in TT, together with gears already visited, are not walked through
            // again, so the walk ends on loops.
            var sauce = new List<JCU>(TT);
            // Only gears with exactly two contacts pass the walk along; for any other count only
            // this gear is returned.
            if (JTGT.Count == 2 && !sauce.Contains(this))
            {
                sauce.Add(this);
                //Walk outwards in one direction
                var cgX = JTGT[0];
                var cgY = JTGT[1];
                // P must be one of the two neighbours, otherwise the walk direction is unknown.
                if (cgX.OTGT(this) != P && cgY.OTGT(this) != P) throw new ArgumentException("Bad gear passed to LinearGearsAwayFrom");

                if (cgX.OTGT(this) != P) ets.AddRange(cgX.OTGT(this).UBRT(this, sauce.ToArray()));
                if (cgY.OTGT(this) != P) ets.AddRange(cgY.OTGT(this).UBRT(this, sauce.ToArray()));
            }

            return ets;
        }

        public virtual void ReplaceItem(object oldItem, object newItem)
        {
            if (SDV == oldItem)
                SDV = (TTD)newItem;
        }

        /// <inheritdoc />
        public override void TGL(VJG P)
        {
            QTGT.TGL(P);
        }

        /// <summary>
        /// Gets all coincidate meshes.
        /// </summary>
        [SFL("Names Of Meshing Gears", MeasurementType.SKM)]
        public string MBRT
        {
            get
            {
                var ret = "";

                foreach (var meshableGear in JTGT)
                {
                    if (ret != "") ret += ", ";

                    ret += meshableGear.OTGT(this).Name;
                }

                return ret;
            }
        }

        /// <inheritdoc />
        public virtual void GGL(RRV P)
        {
            var r = P.UT("GearGeometry");
            // Loading gears keep their tooth count, and OAU gears keep their face width, whatever
            // the import holds.
            if(P.FT != "SSDLoadingGear")
                SYO = r.JT("NumberOfTeeth").QT;
            if (GetType() !=  typeof(OAU)) 
                JRV = r.JT("FaceWidth").ET;
        }

        public PQU UUGT
        {
            get
            {
                if (QTGT.UUGT == null)
                    return null;
                return (PQU)QTGT.UUGT.PCW(this, -1);
            }
        }

        public PQU MXQT
        {
            get
            {
                if (QTGT.MXQT == null)
                    return null;
                return (PQU)QTGT.MXQT.PCW(this, -1);
            }
        }

        public virtual void RKO(double P, double TT)
        {
            // Only the face width is scaled, by the magnitude of TT; P is not used here, and a
            // factor of 0 throws in JRV.
            JRV = JRV * Math.Abs(TT);
        }

        /// <summary>
        /// Provides an approximation of the distance between two adjacent teeth as a fraction 
        /// of the module
        /// </summary>
        public virtual double DGL(CCU P)
        {
            throw new NotImplementedException("Not implemented for this gear type.");
        }

        /// <summary>
        /// CALLEMEX units factor for pinion noise limit calculation
        /// </summary>
        public double OKV
        {
            get
            {
                // Uses the leading flank factor and the pressure angle, with the angle taken in
                // radians by Math.Tan.
                return (7.93 - (0.004648 / EGL))
                         / Math.Sqrt(Math.Tan(JGL));
            }
        }

        /// <summary>
        /// The Mass of the Gear
        /// </summary>
        [SFL("Mass", MeasurementType.MQM)]
        public virtual double CGL { get { return 0.0; } }

        /// <summary>
        /// Zero-based index in the mesh's gears list.
        /// </summary>
        public int ABRT
        {
            get { return VUV.DT<JCU>(QTGT.NTGT, this); }
        }

        /// <summary>
        /// Gets the Gear Factor for the specified failure mode.
        /// </summary>
        public virtual double OGL(FailureModes P)
        {
            // Unlisted modes give a neutral factor of 1.0. Each mode takes the required safety
            // factor its label names (contact, bending, static contact, static bending, scuffing by
            // either temperature method, crack initiation, micropitting, tooth flank fracture).
            switch (P)
            {
                case FailureModes.Contact:
                    return QTGT.EHV;

                case FailureModes.Bending:
                    return QTGT.JHV;

                case FailureModes.StaticContact:
                    return QTGT.QHV;

                case FailureModes.StaticBending:
                case FailureModes.RimBendingStatic:
                    return QTGT.RHV;

                case FailureModes.Scuffing:
                case FailureModes.ScuffingFlashTemp:
                case FailureModes.ScuffingFlashTempSoftened:
                    return QTGT.CDGT.VSTT;

                case FailureModes.ScuffingIsotherm:
                    return QTGT.CDGT.VSTT;

                case FailureModes.CrackInitiation:
                    return QTGT.CDGT.LSTT;

                case FailureModes.Micropitting:
                    return QTGT.CDGT.PSTT;

                case FailureModes.ToothFlankFracture:
                    return QTGT.CDGT.WSTT;

                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// Depth First search from a to this returning the first found shortest route from a to this.
        /// </summary>
        private List<P> IBRT<P, TT>(TT a, int b, IEnumerable<P> GT) where P : CCU where TT : JCU
        {
            List<P> sauce = new List<P>(GT);
            // The route is complete once the search stands on the start gear at its main instance
            // (index -1); the chain built so far is the answer, empty when this is the start gear.
            if (this == a && b == -1)
                return sauce;

            //the candidates which are members of our meshes
            List<P> shellContacts = JTGT.Cast<P>().ToList();

            foreach (P cg in shellContacts)
            {
                // A direct contact with the start gear's main instance ends the search at once, so
                // a one-step route is never replaced by a longer one.
                if (cg.OTGT(this) == a
                    && cg.UTGT(this) == b
                    && cg.UTGT(a) == -1)
                {
                    sauce.Add(cg);
                    return sauce;
                }
            }
            List<P> best = null;
            foreach (P cg in shellContacts)
            {
                // Only contacts taken at the clone index the walk arrived on are followed, and a
                // contact already on the chain is skipped, which stops the walk from going round
                // in cycles.
                if (cg.UTGT(this) == b
                    && !sauce.Contains(cg))
                {
                    // The chain is copied for each branch so sibling branches do not share or
                    // change each other's routes.
                    List<P> sauce2 = VUV.XT(sauce, new[] { cg }).ToList();
                    // The walk continues on the meshing gear at the clone index this contact
                    // reaches there.
                    List<P> res = (cg.OTGT(this)).IBRT<P, TT>(a, cg.QZRT(this), sauce2);

                    // Keeps the shortest chain found; on equal length the first branch searched
                    // wins.
                    if (res != null && (best == null || best.Count > res.Count))
                    {
                        best = res;
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Attempts to find a path from us to a root gear.
        /// </summary>
        /// <remarks>Will actually return the shortest but max depth is small so don't care too much</remarks>
        public List<P> PBRT<P>(int a) where P : CCU
        {
            // Without a root gear on the mesh, this gear is taken as root, so its main instance
            // gets an empty route.
            var root = QTGT.YYTT ?? this;
            // The key holds the contact type, the root's identifier and the clone index, so routes
            // for different clones or root gears never share a cache entry.
            var cacheKey = "Path To Root Gear" + typeof(P).Name + root.HYTT + " " + a;

            List<P> ret;
            // A cached null is also returned here, so a missing route is not searched for again
            // until the cache is cleared.
            if (Cache.FT(cacheKey, out ret))
                return ret;

            ret = NBRT<JCU, P>(root, a);
            Cache[cacheKey] = ret;
            return ret;
        }

        /// <summary>
        /// Finds the shortest chain of contact pairs from <paramref name="a"/> to this gear.
        /// </summary>
        /// <typeparam name="P">The gear type</typeparam>
        /// <typeparam name="TT">The contact pair type</typeparam>
        /// <returns>The contact pairs of the chain, or null if there is none</returns>
        public List<TT> NBRT<P, TT>(P a, int b) where P:JCU where TT:CCU
        {
            // Starts the search with an empty chain; a null result means no chain of contact pairs
            // reaches this gear from a with the given clone index.
            return IBRT<TT, P>(a, b, Enumerable.Empty<TT>());
        }

        public bool OBRT
        {
            get { return (QTGT.YYTT == this); }
        }

        /// <summary>
        /// Determines whether this gear or any of its clones has no path to the root gear.
        /// </summary>
        /// <returns>True if a path is missing, otherwise false</returns>
        public bool UYRT()
        {
            // Starts at -1 so the main gear is checked as well as every clone index from 0 to EBRT
            // - 1.
            for (int i = -1; i < EBRT; i++)
            {
                if (this.PBRT<CCU>(i) == null)
                    return true;
            }
            return false;
        }
    }
}
