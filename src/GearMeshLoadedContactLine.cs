#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI;
namespace CALLEMEX
{
/// <summary>
/// Defines a strip of contact along the face of a the gear teeth
/// </summary>
[Description("Gear Mesh Loaded Contact Line")]

    public abstract class ATU : OEV
    {
        protected List<VSD> ZLU = null;
        private double[] SLU;
        private double[] HWU;
        private double[] TWU;
        private MatrixMxN GWU;
        private double[] DWU;
        private EZP[] UWU;
        private EZP[,] MWU;//Top and bottom -> Left and right
        private EZP[,] EWU;//Top and bottom -> Left and right
        private double[] JWU;
        private EZP[,] QWU;
        private EZP[,] RWU;
        private double[] KWU;
        private EZP[] CWU;

        //Index is zero based, internal value is one based.
        private GTU MCG = null;
        private int FWU;
        private double AWU;

        //This has border nodes that are not real but can be used for the
        //extremes of the line.
        public abstract UZP[] TWV { get; }
        public abstract UZP[] GWV { get; }//Top and bottom -> Left and right
        public abstract UZP[] DWV { get; }//Top and bottom -> Left and right
        public abstract UZP[] UWV { get; }

        public abstract int MWV(PHU P);

        /// <summary>
        /// Number of active GearMeshStripSections within this contact line.
        /// i.e. excludes nippers
        /// </summary>
        public abstract int EWV { get; }
        /// <summary>
        /// Length of this contact line projected on the involute or the LDP
        /// </summary>
        public abstract double JWV { get; }
        /// <summary>
        /// Get length of the self and neighbouring strip widths
        /// </summary>
        public abstract double QWV(int P);
        /// <summary>
        /// Set the length of this strip and neighbours subtracting this amount from current length.
        /// Do not alter the length of the strip unless after SetStripWidth has been called
        /// </summary>
        public abstract void RWV(double P, bool TT);
        /// <summary>
        /// Get backlash of strip for the analysis side
        /// </summary>
        public abstract double XWV(int P);
        /// <summary>
        /// Get the base radius of the gear
        /// </summary>
        /// <param name="P">True for input, false for output</param>
        /// <param name="TT">True is analysis side, false if not</param>
        public abstract double AWV(int P, bool TT);
        /// <summary>
        /// Gap between the flanks at the given sample point and the stip ends calculated on the Normal direction
        /// Negative represents penetration. This is the highest measure of the gap without altering the angular
        /// position of the gears.
        /// </summary>
        public abstract double IWV(int P);
        public abstract double PWV(int P);
        //This has arange of points that have no gaps in between them.
        /// <summary>
        /// A selection of active line lengths
        /// </summary>
        public abstract IEnumerable<QZP> NWV(PHU P);
        /// <summary>
        /// Line lengths for the sampled points in the same reference frame as neighbour strips.
        /// Generally every point along the length of the strip.
        /// Output side starts from the final point and moves backwards
        /// </summary>
        public abstract IEnumerable<EZP> OWV(PHU P);
        public abstract EZP VWV(PHU P, int TT);
        /// <summary>
        /// delta m of the gear set
        /// </summary>
        public abstract double KLV { get; }
        /// <summary>
        /// Index of the mesh itself
        /// </summary>
        public abstract int LWV { get; }
        /// <summary>
        /// Referenced profile name
        /// </summary>
        public abstract double YWV(JCU P);
        /// <summary>
        /// The hertzian contact deflection method that this strip line should be using
        /// </summary>
        protected abstract HertzianContactDeflectionCalculationMethod BWV { get; }
        public abstract void SWV(double P, bool TT);
        /// <summary>
        /// Load at a given sample point along the line or along the strip.
        /// If end-on strip loads are turned off, then false should be passed.
        /// </summary>
        public abstract double HYV(int P);
        /// <summary>
        /// Shift of the strip by the amount given along its length.
        /// This will also generally reduce the strips width by the amount given to avoid overlapping between the strips.
        /// </summary>
        public abstract double TYV(double P, int TT);
        /// <summary>
        /// Reset variables to clear the tooth corridors etc
        /// </summary>
        public abstract void GYV();
        #region CachedVariables
        /// <summary>
        /// This is a dictionary of values calculated specifically for this contact strip
        /// </summary>
        protected HGV YLU = new HGV();
        #endregion
        /// <summary>
        /// Space for storing variables that are useful.
        /// </summary>
        protected HGV BLU = new HGV();
        private int XWU = -1;
        protected ATU()
        {
        }

        protected ATU(GTU P, int TT)
        {
            MCG = P;
            FWU = TT;
        }

        /// <summary>
        ///     Load on each strip of the contact line.
        /// </summary>
        public double[] DOQT { get => SLU; set => SLU = value; }
        /// <summary>
        ///     Array which contains the expanding of the gear bodies due to centrifugal forces.
        /// </summary>
        public double[] UOQT { get => HWU; set => HWU = value; }
        /// <summary>
        ///     Array which contains the elastic deflection of the tooth pairs.
        /// </summary>
        public double[] MOQT { get => TWU; set => TWU = value; }

        public string Name => "Contact Line " + VOQT;

        public virtual bool HWV => false;
        [NamedObjectList("Loaded Contact Strip End Points")]
        [Browsable(false)]
        public new IReadOnlyList<VSD> EOQT
        {
            get
            {
                // End points are built lazily on first access and rebuilt after OAV or ZOQT clear
                // them.
                if (ZLU == null) WWV();
                return ZLU;
            }
        }
        protected double[] JOQT
        {
            get
            {
                string name = "gapsBetweenFlanksNormal";
                // Gaps are cached in BLU under a fixed key, so they stay stale until BLU is
                // cleared.
                if (BLU.FT(name, out double[] ret))
                    return ret;
                double[] v = new double[RVV];
                for (int i = 0; i < RVV; ++i)
                    v[i] = IWV(i);
                BLU[name] = v;
                return v;
            }
        }
        public double[] YKQT
        {
            get
            {
                string str = "GapsBetweenFlanksTransverse";
                if (BLU.FT<double[]>(str, out var value)) return value;
                double[] doubleArray = new double[this.RVV];
                for (int index = 0; index < this.RVV; ++index) doubleArray[index] = this.PWV(index);
                this.BLU[str] = (object)doubleArray;
                return doubleArray;
            }
        }

        /// <summary>
        ///     The transverse gaps between the flanks at the ends of the line.
        /// </summary>
        public double[] QOQT
        {
            get
            {
                string name = "GapsBetweenFlanksTransverseStripEnds";
                if (BLU.FT(name, out double[] ret))
                    return ret;
                double[] v = UVQT(YKQT, false);
                BLU[name] = v;
                return v;
            }
        }
        public MatrixMxN ROQT { get => GWU; set => GWU = value; }
        public double[] KOQT { get => DWU; set => DWU = value; }
        public EZP[] COQT { get => UWU; set => UWU = value; }
        public EZP[,] FOQT { get => MWU; set => MWU = value; }
        public EZP[,] XOQT { get => EWU; set => EWU = value; }
        public double[] AOQT { get => JWU; set => JWU = value; }
        public EZP[,] IOQT { get => QWU; set => QWU = value; }
        public EZP[,] POQT { get => RWU; set => RWU = value; }
        public double[] NOQT { get => KWU; set => KWU = value; }
        public EZP[] OOQT { get => CWU; set => CWU = value; }


        public GTU EUGT { get => MCG; protected set => MCG = value; }

        /// <summary>
        ///   The number of the contact line on the current mating.
        /// </summary>
        [SFL("Contact Line Index")]
        public int SKQT => VOQT + 1;
        public int VOQT { get => FWU; set => FWU = value; }
        public void LOQT()
        {
        }
        /// <summary>
        /// The number of strips on the active line
        /// </summary>
        public virtual int RVV
        {
            get
            {
                // -1 marks the count as not yet read. Once read, it is cached and not refreshed if
                // the mesh's strip count changes later.
                if (XWU == -1)
                {
                    XWU = EUGT.RVV;
                }
                return XWU;
            }
        }
        /// <summary>
        /// Angular position of the strip, normally on the line of action, but can be changed with DCT
        /// </summary>
        public double XPQT { get => AWU; set => AWU = value; }
        /// <summary>
        ///     The total tangential load on the current contact line [N].
        /// </summary>
        public double WOQT => DOQT.Sum();

        /// <summary>
        ///  The total unsupported width on the contact line [m]
        /// </summary>
        public double YOQT
        {
            get
            {
                double retV = 0;
                for (int i = 0; i != this.RVV; i++)
                {
                    retV += this.QWV(i);
                }
                return retV;
            }
        }

        /// <summary>
        /// Get the length of the line from the start and accumulate the length of previous strips.
        /// </summary>
        public double BOQT(int P)
        {
            double accumulatedWidth = 0;
            //Length of preceeding strips
            for (int i = 0; i != P; i++)
            {
                accumulatedWidth += this.QWV(i);
            }
            //Length of this strip.
            accumulatedWidth += this.QWV(P) / 2;
            return accumulatedWidth;
        }

        /// <summary>
        /// Reset any results the analysis is using to store stuff.
        /// </summary>
        public void OAV()
        {
            this.XPQT = 0;
            this.BLU.AT();
            this.ZLU = null;
        }
        public void ZOQT()
        {
            this.BLU.AT();
            this.ZLU = null;
        }

        /// <summary>
        ///     Calculates the unsupported strip widths along the contact lines.
        /// </summary>
        public void SOQT()
        {
            int numStrips = this.RVV;
            double[] stripsTemp = EUGT.XXQT;

            double[] flatnessFactors = DOQT;
            for (int i = 0; i < numStrips; i++)
            {
                double tempoarySum = 0;
                for (int j = 0; j < numStrips; j++)
                {
                    // The strip's own load is left out here because its self deflection is handled
                    // by the Hertzian calculator in TVQT.
                    if (i != j)
                    {
                        double flatnessFactor = stripsTemp[Math.Abs(i - j)];

                        tempoarySum += flatnessFactor * flatnessFactors[j];
                    }
                }
                // Each strip's value is the sum over all other strips of the coupling factor for
                // their index distance times that strip's load, divided by this strip's width. The
                // factor table is indexed by |i - j|, so it must hold at least RVV entries.
                this.KOQT[i] = tempoarySum / this.QWV(i);
            }

            //Do the support check, but only for the full amount
            if (!this.EUGT.AXQT)
            {
                double sum = this.KOQT.Sum();
                double av = sum / numStrips;

                for (int i = 0; i < numStrips; i++)
                    this.KOQT[i] = this.KOQT[i] - av;
            }
        }

        /// <summary>
        /// Get the calculator for getting penetration distances for a given place on the contact line
        /// </summary>
        protected HQN HVQT(int P)
        {
            // One calculator is cached per strip index, so after a width or backlash change BLU
            // must be cleared, through OAV or ZOQT, before it reflects the new values.
            return this.BLU.LT("HertzianContactCalculator" + P, () => this.KWV(P));
        }
        protected virtual HQN KWV(int P)
        {
            switch (this.BWV)
            {
                case HertzianContactDeflectionCalculationMethod.Weber:
                    {
                        return new JQN(this.QWV(P), this.XWV(P), this.AWV(P, true), this.AWV(P, false),
                                                    this.EUGT.ITGT.SDV.ELO, this.EUGT.ITGT.SDV.DWHT,
                                                    this.EUGT.PTGT.SDV.ELO, this.EUGT.PTGT.SDV.DWHT,
                                                    false);
                    }
                case HertzianContactDeflectionCalculationMethod.SimplifiedWeber:
                    {
                        return new JQN(this.QWV(P), this.XWV(P), this.AWV(P, true), this.AWV(P, false),
                                                    this.EUGT.ITGT.SDV.ELO, this.EUGT.ITGT.SDV.DWHT,
                                                    this.EUGT.PTGT.SDV.ELO, this.EUGT.PTGT.SDV.DWHT,
                                                    true);
                    }
                case HertzianContactDeflectionCalculationMethod.Palmgren:
                    {
                        return new TQN(this.QWV(P),
                                                    this.EUGT.ITGT.SDV.ELO, this.EUGT.ITGT.SDV.DWHT,
                                                    this.EUGT.PTGT.SDV.ELO, this.EUGT.PTGT.SDV.DWHT);
                    }
                case HertzianContactDeflectionCalculationMethod.ModifiedPalmgren:
                    {
                        return new GQN(this.QWV(P), this.RVV,
                                                    this.EUGT.ITGT.SDV.ELO, this.EUGT.ITGT.SDV.DWHT,
                                                    this.EUGT.PTGT.SDV.ELO, this.EUGT.PTGT.SDV.DWHT);
                    }
                // Any calculation method not listed above throws, so adding a method needs a case
                // here.
                default:
                    throw JMV.EG(this.BWV);
            }
        }
        /// <summary>
        /// Object to calculate the stress on the strips
        /// </summary>
        private BJN JCQT
        {
            get { return this.BLU.LT<BJN>("HertzianPostProcessCalculator", this.NVQT); }
        }
        /// <summary>
        ///     Reset the material deflections of a given contact line.
        /// </summary>
        public void TVQT()
        {
            double[] flatnessFactors =  this.DOQT;
            for (int i = 0; i < this.RVV; i++)
            {
                double tempoarySum = flatnessFactors[i];
                double manufac = CWV(tempoarySum, i);
                HQN calc = this.HVQT(i);
                // The deflection and the diagonal stiffness term use the same load and the same
                // scaling by ZWV and by the per-strip factor from CWV. This keeps MOQT and ROQT
                // consistent for a given strip.
                this.MOQT[i] = calc.OT(tempoarySum) * ZWV * manufac;
                this.ROQT[i, i] = calc.VT(tempoarySum) * ZWV * manufac;
            }
        }
        protected virtual double CWV(double P, int TT)
        {
            return 1;
        }
        //AKA Penetrations
        public VectorND GVQT(bool P)
        {
            int count = this.RVV;
            VectorND retV = new VectorND(count);
            for (int i = 0; i < count; i++)
            {
                if (P)
                {
                    // For P true, only penetrations are kept: the combined gap plus expansion,
                    // deflection and coupled support minus the shift from HYV is clamped to zero
                    // or below.
                    double value = Math.Min(0, this.IWV(i) + this.UOQT[i] + this.MOQT[i] + this.KOQT[i] - this.HYV(i));
                    retV[i] = value;
                }
                else
                {
                    // For P false, the full signed value is reported, but only for strips carrying
                    // load. Unloaded strips report zero whatever their gap.
                    retV[i] = this.DOQT[i] > 0 ? this.IWV(i) + this.UOQT[i] + this.MOQT[i] + this.KOQT[i] - this.HYV(i) : 0;
                }
            }
            return retV;
        }
        /// <summary>
        /// Matrix for flat surfaces, default if effects of curvature not considered
        /// </summary>
        public MatrixMxN DVQT()
        {
            // A copy of the factor table is taken before use.
            double[] flatness = VUV.XG<double>(this.EUGT.XXQT);
            MatrixMxN retV = new MatrixMxN(this.RVV, this.RVV);
            for (int ii = 0; ii < this.RVV; ii++)
            {
                //OK, coupling factors are symmetrical
                for (int jj = 0; jj < ii; jj++)
                {
                    // Only the lower triangle is iterated and mirrored, so the diagonal stays
                    // zero. Each cell is divided by the width of its own row strip.
                    retV[ii, jj] = (ii != jj) ? flatness[Math.Abs(ii - jj)] / this.QWV(ii) : 0;
                    retV[jj, ii] = (ii != jj) ? flatness[Math.Abs(ii - jj)] / this.QWV(jj) : 0;
                }
            }
            return retV;
        }
        /// <summary>
        ///     Determines if the result is truly a result of being in contact. If true the line is in contact.
        /// </summary>
        public bool GQB => this.DOQT.Any(load => load > 0);
        /// <summary>
        /// Clear any stored results and prepare for the next run.
        /// </summary>
        public virtual void FWV()
        {
            // All per-strip arrays are resized to the current RVV. This must run before SOQT, TVQT
            // or GVQT, which index them without checking.
            this.DOQT = new double[this.RVV];
            this.UOQT = new double[this.RVV];
            this.MOQT = new double[this.RVV];
            this.ROQT = new MatrixMxN(this.RVV, this.RVV);
            this.KOQT = new double[this.RVV];
            this.COQT = new EZP[this.RVV];
            this.OOQT = new EZP[this.RVV];
            this.AOQT = new double[this.RVV];
            this.NOQT = new double[this.RVV];

        }
        /// <summary>
        /// Turns RVV strip-centre values into RVV + 1 strip-end values. The two ends are linearly
        /// extrapolated from the two nearest centres; inner ends are interpolated at the midpoint
        /// between neighbouring centres. For example, centres at 0.5 and 1.5 with values 2 and 4
        /// give 3 at 1.0 and 1 at the start, 0.
        /// </summary>
        private double[] UVQT(double[] P, bool TT = true)
        {
            if (this.RVV == 0)
            {
                // An empty line yields an empty array rather than one end point.
                return [];
            }
            // A single strip has no slope to extrapolate, so both ends copy its value.
            if (this.RVV == 1)
            {
                double[] singleRet = new double[2];
                singleRet[0] = P[0];
                singleRet[1] = P[0];
                return singleRet;
            }
            double[] retA = new double[this.RVV + 1];
            
            double w0 = this.BOQT(0);
            double w1 = this.BOQT(1);
            double p0 = P[0];
            double p1 = P[1];
            double est0 = XBP.ED(w0, p0, w1, p1, 0);
            // When TT is true, negative estimates are clamped to zero; gaps pass TT false so they
            // can stay negative.
            retA[0] = (est0 > 0 || !TT) ? est0 : 0;

            w0 = this.BOQT(this.RVV - 1);
            w1 = this.BOQT(this.RVV - 2);
            p0 = P[this.RVV - 1];
            p1 = P[this.RVV - 2];
            // The far end is evaluated at the total width YOQT, which is where the last strip
            // ends.
            double estN = XBP.ED(w0, p0, w1, p1, this.YOQT);
            retA[this.RVV] = (estN > 0 || !TT) ? estN : 0;

            /*Interpolate the remaning values */
            for (int i = 0; i < this.RVV - 1; ++i)
            {
                w0 = this.BOQT(i);
                w1 = this.BOQT(i + 1);
                p0 = P[i];
                p1 = P[i + 1];
                double est = XBP.ED(w0, p0, w1, p1, (w0 + w1) / 2);
                retA[i + 1] = (est > 0 || !TT) ? est : 0;
            }
            return retA;
        }

        /// <summary>
        /// The loads along the line from the strip results
        /// </summary>
        public double[] MVQT
        {
            get
            {
                double[] loads = new double[this.RVV];
                for (int i = 0; i != loads.Length; i++)
                {
                    loads[i] = this.DOQT[i] / this.QWV(i);
                }
                return loads;
            }
        }
        /// <summary>
        /// Max of the results type on the line
        /// </summary>
        public double EVQT(ContactResultType P)
        {
            double[] values = KVQT(P);
            return XBP.TG(values);
        }
        public double[] JVQT
        {
            get
            {
                string name = "StripEndsLoadsPerFaceWidths";
                if (!this.BLU.FT(name, out double[] w))
                {
                    this.BLU[name] = w = this.UVQT(MVQT);
                }
                return w;
            }
        }
        public TTD MCQT => EUGT.ITGT.MFW.SDV;
        public TTD ECQT => EUGT.PTGT.MFW.SDV;
        /// <summary>
        /// Calculate the surface deflection for each strip end, and extrapolate ends.
        /// </summary>
        public double[] QVQT
        {
            get
            {
                string name = "StripEndsTotalDeflection";
                if (!this.BLU.FT(name, out double[] w))
                {
                    this.BLU[name] = w = this.UVQT(WKQT);
                }
                return w;
            }
        }
        public double[] WKQT
        {
            get
            {
                double[] ret = new double[this.RVV];
                for (int i = 0; i != ret.Length; i++)
                {
                    ret[i] = this.RVQT[i] + this.UOQT[i];
                }
                return ret;
            }
        }
        /// <summary>
        /// The total deflection of the contact strip ends of the mesh, using normal assumption for surface deflection loss
        /// </summary>
        public double[] RVQT
        {
            get
            {
                double[] ret = new double[this.RVV];
                for (int i = 0; i != ret.Length; i++)
                {
                    ret[i] = this.MOQT[i] + this.KOQT[i];
                }
                return ret;
            }
        }
        /// <summary>
        /// Get the values of each strip for the given results type residing on the contact line.
        /// </summary>
        public double[] KVQT(ContactResultType P)
        {
            string name = "StripEndsResultsFor" + P;
            if (this.BLU.FT(name, out double[] w))
            {
                return w;
            }
            if (this.RVV == 0)
            {
                this.BLU[name] = w = [];
            }
            else
            {
                // Holds one value per strip end, so the length is RVV + 1, built from the end
                // points.
                this.BLU[name] = w = this.EOQT.Select(x => x.SOV(P)).ToArray();
            }
            return w;
        }
        /// <summary>
        /// Collection of loads on the strip line
        /// </summary>
        public IEnumerable<EZP> CVQT(PHU P)
        {
            double[] loadAttribute = DOQT;
            EZP[] dirs = OWV(P).ToArray();
            for (int j = 0; j < RVV; ++j)
            {
                yield return EZP.SOIT(loadAttribute[j], ref dirs[j]);
            }
            yield break;
        }
        /// <summary>
        /// Index of the mesh position
        /// </summary>
        [SFL("Mesh Position Index")]
        public int HCQT => LWV + 1;
        /// <summary>
        /// Get the reaction forces/moments along the mesh line or strip
        /// </summary>
        public Vector6D YPQT(in QZP P, PHU TT)
        {
            if (RVV == 0) { return new Vector6D(); }
            // Loads and points are moved into the frame given by the transform, and moments are
            // taken about P. Each strip adds its force to the linear part and the cross product
            // with its arm to the angular part.
            BBP transform = TT.QVV(this.KLV, EUGT, MWV(TT));
            EZP[] loads = CVQT(TT).ToArray();
            QZP[] points = NWV(TT).ToArray();
            Vector6D result = new Vector6D();
            for (int j = 0; j != RVV; ++j)
            {
                QZP point = QZP.SOIT(transform, points[j]);
                EZP itemA = QZP.HVIT(point, P); // moment arm
                EZP itemB = EZP.SOIT(transform, loads[j]); // reaction forces
                EZP linear = result.LinearDirection;
                result.LinearDirection = EZP.FUCT(ref linear, itemB);
                EZP angular = result.Angular;
                result.Angular = EZP.FUCT(ref angular, itemB.DYDG(ref itemA));
            }
            return result;
        }
        /// <summary>
        /// Make a collection of end points of each strip
        /// </summary>
        protected virtual void WWV()
        {
            ZLU = [];
            for (int index = 0; index != RVV + 1; ++index)
            {
                ZLU.Add(new VSD(index, this));
            }
        }
        /// <summary>
        /// Get the contact points of each strip using cakculated results if appropriate
        /// </summary>
        private QZP[] FVQT(PHU P, double TT)
        {
            QZP[] array = this.NWV(P).ToArray<QZP>();
            // Points are offset only when AXQT is set and the bending deflection is calculated accurately; otherwise the
            // raw line points are returned.
            if (!(!this.EUGT.AXQT || this.EUGT.QLV != DeflectionFromBendingOption.AccurateCalculation))
            {
                EZP[] directions = this.OWV(P).ToArray<EZP>();
                QZP[] points = VUV.XG<QZP>(array);
                QZP[] result = new QZP[this.RVV];
                for (int i = 0; i != this.RVV; i++)
                {
                    QZP point = points[i];
                    if (!this.EUGT.UUGT.MFRT(P.MFW))
                    {
                        EZP direction = directions[i];
                        // The input gear uses AOQT and the other gear uses NOQT, each scaled by
                        // TT.
                        double distance = ((P == this.EUGT.ITGT) ? this.AOQT[i] : this.NOQT[i]) * TT;
                        EZP offset = EZP.SOIT(distance, ref direction);
                        result[i] = QZP.FUCT(ref point, ref offset);
                    }
                    else
                    {
                        double scale = TT;
                        EZP offset = this.VWV(P, i);
                        EZP direction = EZP.SOIT(scale, ref offset);
                        result[i] = QZP.FUCT(ref point, ref direction);
                    }
                }
                return result;
            }
            return array;
        }
        /// <summary>
        /// Draw strip deflections
        /// </summary>
        public void XVQT(PHU P, GRM TT, TOM GT, bool DT, bool UT)
        {
            using (new QVM.GVM())
            {
                if (RVV == 0) { return; }
                double[] loadPerFaceWidth = JVQT;
                double parameter = this.EUGT.YXQT.Max;
                QZP[] lineLengths = this.FVQT(P, TT.WFAT);
                EZP[] directions = OWV(P).ToArray();
                for (int j = 0; j != this.RVV; ++j)
                {
                    QZP vector3D = lineLengths[j];
                    if (TT.SOL)
                    {
                        // The arrow length is the load per face width scaled by VFAT and by 10000
                        // times the line's maximum value YXQT.Max, so a zero maximum gives
                        // infinite length.
                        MNM loadForce = new MNM(DOQT[j] / this.QWV(j) * TT.VFAT / (parameter * 10000), double.PositiveInfinity)
                        {
                            AZL = { ZVOT = directions[j], LJIT = vector3D },
                            HSL = Color.Gray
                        };
                        loadForce.JAL(GT);
                    }

                    if (WOL.CT(UVL.UI_PhaseContactAnalysisResults))
                    {
                        // Lines cycle through six colours by index, so lines 0 and 6 share a
                        // colour.
                        Color col = GuiSettings.Instance.ColourProvider.GetOrderedColours(6, false)[this.VOQT % 6];
                        QVM.OG(col, true);
                    }
                    else
                    {
                        QVM.OG(Color.Red, true);
                    }

                    if (TT.KFAT)
                    {
                        QVM.KG(ref vector3D, 350.0E-6);
                    }
                }
            }
        }
        public static void AVQT(List<ATU> P)
        {
            // An empty or absent list is left unchanged.
            if (!P.TG()) { return; }
            ATU max1 = P.MT(line => line.JWV);
            EBM longestLine = new EBM(max1.TWV.DG(), max1.TWV.WT());
            P.Sort((first, second) =>
            {
                EBM firstLine = new EBM(first.TWV.DG(), first.TWV.WT());
                EBM secondLine = new EBM(second.TWV.DG(), second.TWV.WT());
                UZP firstMid = firstLine.AE(0.5);
                UZP secondMid = secondLine.AE(0.5);
                UZP direction = longestLine.HE;
                // Lines are ordered by the offset between their midpoints, measured perpendicular
                // to the longest line's direction, so all lines are ranked along one common axis.
                double num = HZP.PT(direction, Math.PI / 2).MYDG(UZP.HVIT(firstMid, secondMid));
                return num.CompareTo(0);
            });
        }
        public double IVQT => this.EVQT(ContactResultType.MaxPressure);
        protected virtual double ZWV => 1;
        public void PVQT(PHU P, GRM TT)
        {
            RHU corridors = (P == this.EUGT.ITGT) ? this.EUGT.CXQT : this.EUGT.FXQT;
            FHU[,] array = corridors.HFQT(0, this.EUGT.XVV);
            // The grid is sized from the corridor's UZV and DZV counts plus one. Entries flagged
            // VFQT are skipped.
            FHU[,] ret = new FHU[corridors.LVQT.UZV + 1, corridors.LVQT.DZV + 1];
            for (int i = 0; i < array.GetLength(0); ++i)
            {
                for (int j = 0; j < array.GetLength(1); ++j)
                {
                    if (array[i, j] != null && !array[i, j].VFQT)
                    {
                        ret[array[i, j].IFQT, array[i, j].OFQT] = array[i, j];
                    }
                }
            }
            QZP[,] array2 = new QZP[corridors.LVQT.UZV + 1, corridors.LVQT.DZV + 1];
            for (int k = 0; k < ret.GetLength(0); ++k)
            {
                for (int l = 0; l < ret.GetLength(1); ++l)
                {
                    if (ret[k, l] != null)
                    {
                        QZP point = ret[k, l].LJIT;
                        int pFQT = ret[k, l].PFQT;
                        int nFQT = ret[k, l].NFQT;
                        EZP deflection = (P == this.EUGT.ITGT) ? this.FOQT[pFQT, nFQT] : this.IOQT[pFQT, nFQT];
                        EZP scaled = EZP.SOIT(ref deflection, TT.WFAT);
                        array2[k, l] = QZP.FUCT(ref point, ref scaled);
                    }
                }
            }
            using (new QVM.GVM())
            {
                // The surface is drawn twice: first filled, semi-transparent and coloured by gear,
                // then in red with QU set, which is reset afterwards.
                Color col = Color.FromArgb(100, (P == this.EUGT.ITGT) ? Color.Blue : Color.Green);
                QVM.OG(col, true);
                QVM.LG(array2);
                QVM.AD();
                QVM.QU = true;
                QVM.ZT(Color.Red);
                QVM.LG(array2);
                QVM.QU = false;
                QVM.OD();
            }
        }
        public override string ToString()
        {
            return string.Format("Analysis: {0}, Contact number: {1}", this.EUGT.Name, this.VOQT);
        }
        private BJN NVQT()
        {
            return new BJN(this.EUGT.ITGT.SDV.ELO, this.EUGT.ITGT.SDV.DWHT, this.EUGT.PTGT.SDV.ELO, this.EUGT.PTGT.SDV.DWHT);
        }
    }
/// <summary>
/// Defines the basic gear set load distrbution processes, using the substructure simulation
/// to take the LTCA results back to global node deflection for the gear analysis.
/// </summary>
[Description("Gear Set Load Distribution Analysis")]
    public abstract class ITU : RKG
    {
        /// <summary>
        /// True if this analysis is part of a system deflection analysis.
        /// </summary>
        [SFL("Is a System Deflection Analysis?")]
        public bool OVQT => this.IWU;
        private readonly bool IWU;

        /// <summary>
        /// Construct an analysis
        /// </summary>
        /// <param name="GT">True if this is part of a system deflection analysis</param>
        protected ITU(CKG P, LDU TT, bool GT = false)
            : base(P, TT)
        {
            IWU = GT;
        }

        protected ITU(XmlElement P, DCU TT)
            : base(P, TT)
        {
        }

        public virtual bool DYV => false;

        protected override void FTV(TaskProgress P, bool TT = true)
        {
            // The task count is one per mesh when TT is true, otherwise the count of JTGT.
            int countTasks = this.Meshes.Count; //Once for each mesh.
            if (TT)
            {
                countTasks = this.Meshes.Count; //Once for each mesh.
            }
            else
            {
                countTasks = this.MFW.JTGT.Count();//Single fundamental mesh
            }

            using (TaskProgress tp = (P ?? TaskProgress.NullTaskProgress).CreateNewTask("Basic Perform Analysis", countTasks, false, false, false))
            {
                foreach (GTU item in this.Meshes.Cast<GTU>())
                {
                    // Stopping on abort leaves the later meshes unanalysed.
                    if (tp.IsAborting)
                        return;
                    // Non-bitwise |: when TT is true every mesh runs; otherwise only meshes
                    // without WCW run.
                    if (!item.WCW | TT)
                    {
                        int v = item.VTGT;
                        // With TT false, OKW meshes are reindexed by their MFW position in JTGT.
                        if (item.OKW & !TT) v = this.MFW.JTGT.IndexOf(item.MFW);
                        item.WXW(tp, v, countTasks);
                    }
                }
            }
        }
    }
}
