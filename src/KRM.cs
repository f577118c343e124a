using System;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Point representation of a tooth profile built from a <see cref="Proflare"/> curve.
    /// </summary>
    public class KRM
    {
        private readonly int T;

        private readonly int U;

        private readonly int M;

        private readonly int E;

        private CEN J;
        private CEN Q;
        private CEN R;
        private CEN K;
        private CEN F;
        private OEV O;
        private readonly Proflare X;

        /// <summary>
        /// Default Number of Points for the addendum-side curve
        /// </summary>
        public const int AT = 30;

        /// <summary>
        ///  Default Number of Points for the topland
        /// </summary>
        public const int IT = 5;

        /// <summary>
        ///  Default Number of Points for the dedendum-side curve
        /// </summary>
        public const int PT = 5;

        /// <summary>
        /// Default Number of Points for the root and tip curves
        /// </summary>
        public const int NT = 80;

        /// <summary>
        /// Passed to OG as the maximum number of cuts for every sampled curve.
        /// </summary>
        private int G = 4;

        /// <summary>
        /// Hidden Constructor
        /// </summary>
        private KRM()
        {

        }

        /// <summary>
        /// Generates <see cref="KRM"/> Class
        /// </summary>
        /// <param name="P">The Curve on which to Base the KRM Object</param>
        /// <param name="TT">Number of Points for the addendum-side curve.  Default is <see cref="AT"/> points</param>
        /// <param name="GT">Number of Points for the topland.  Default is <see cref="IT"/> points</param>
        /// <param name="DT">Number of Points for the dedendum-side curve.  Default is <see cref="PT"/> points</param>
        /// <param name="UT">Number of Points for the root and tip curves.  Default is <see cref="NT"/> points</param>
        public KRM(Proflare P, int TT = AT, int GT = IT, int DT = PT, int UT = NT)
        {
            X = P;
            T = TT;
            U = GT;
            this.M = DT;
            this.E = UT;
        }

     

        /// <summary>
        /// Returns the Number of Points used to draw the addendum-side curve
        /// </summary>
        public int VT { get { return T; } }

        /// <summary>
        /// Returns the Number of Points used to draw the topland
        /// </summary>
        public int LT { get { return U; } }

        /// <summary>
        /// Returns the Number of Points used to draw the dedendum-side curve
        /// </summary>
        public int WT { get { return M; } }

        /// <summary>
        /// Returns the Number of Points used to draw the root and tip curves
        /// </summary>
        public int YT { get { return E; } }

        /// <summary>
        ///  Helix Angle Of the Post Shift Tooth
        /// </summary>
        public double BT { get { return X.MaxY; } }

        /// <summary>
        /// Indicates whether this <see cref="KRM"/> object is from a Right-Hand Gear or not.
        /// </summary>
        public bool ZT { get { return X.IsInternal; } }

        /// <summary>
        /// The Points of the Tooth Forming the Topland (If applicable)
        /// </summary>
        public CEN ST { get { if (J == null) J = OG(X.ChamferProfile, U, G); return J; } }

        /// <summary>
        /// The Points of the Tooth forming the Clothoid Curve on the Addendum
        /// </summary>
        public virtual CEN OT { get { if (Q == null) Q = OG(X.MainProfile, T, G); return Q; } }

        /// <summary>
        /// The Points of the Tooth forming the Clothoid Curve on the Dedendum
        /// </summary>
        public CEN HG { get { if (R == null) R = OG(X.TransitionLine, M, G); return R; } }

        /// <summary>
        /// The Points of the Tooth forming the Unrelieved Root 
        /// </summary>
        public CEN TG { get { if (K == null) K = OG(X.FilletProfile, E, G); return K; } }

        /// <summary>
        /// The Points of the Tooth forming the Unrelieved Tip
        /// </summary>
        public CEN DG { get { if (F == null) F = OG(X.RootCircle, E, G); return F; } }

        /// <summary>
        /// The Closed path form for the <see cref="KRM"/>
        /// </summary>
        public OEV UG
        {
            get
            {
                return O;
            }   
            set 
            {
                O = value;
            }
        }

        public CEN EG
        {
            get
            {
                // A new list is built on every read, so callers get a fresh copy each time.
                CEN eCEN = new CEN();
                #region Full Route
                //Start with topland
                eCEN.ZXIT(ST.LT());
                //Add Addendum-most Clothoid 
                eCEN.ZXIT(OT);
                //Add Dedendum-most Clothoid (skipping the first point) 
                eCEN.ZXIT(HG.Skip(1));
                //Add Root Curves (skipping the first point) 
                eCEN.ZXIT(TG.Skip(1));
                //Add Tip Curves (skipping the first point)
                eCEN.ZXIT(DG.Skip(1));
                #endregion
                return eCEN;
            }
        }

        /// <summary>
        /// Indicates whether normal tip relief has been applied to the <see cref="EG"/> path
        /// </summary>
        public bool JG
        {
            get 
            {
                CEN aCEN = EG;
                // No relief is reported for an empty path, or when the addendum or root curve has
                // no points.
                if (aCEN.SQIT || OT.Count == 0 || TG.Count == 0)
                    return false;
                else 
                {
                    // Unless NBO.P is set, any point with QOA below -0.001 means tip relief is not
                    // applied.
                    if (!NBO.P)
                    {
                        foreach (UZP aUZP in aCEN)
                            if (aUZP.QOA < -0.00100) return false;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Indicates whether a topland exists
        /// </summary>
        public bool QG { get { return ST.Count > 0; } }

        /// <summary>
        /// The end of the Tip relief curve
        /// </summary>
        private UZP RG
        {
            get
            {
                CEN aCEN;
                if (QG)
                {
                    //for gears with a topland, the top of the tip relief is taken from the topland points
                    aCEN = new CEN(ST);
                }
                else
                {
                    //in cases where there is no topland, the top of the tip relief is taken from the addendum points
                    aCEN = new CEN(OT);
                }
                // Sorted first so that WT and DG pick the end points by order; which end is used
                // depends on the hand ZT.
                aCEN.VPUG();
                //Fetch the upper limit of the tip relief :
                if (!ZT)
                    return aCEN.WT();
                else
                    return aCEN.DG();
            }
        }

        /// <summary>
        /// The end of the root fillet curve.
        /// </summary>
        private UZP KG
        {
            get
            {
                // Uses the tip curve when DG.DPUG() holds for it, else the root curve.
                CEN aCEN = DG.DPUG() ? DG : TG;
                return aCEN.WT();
            }
        }

        /// <summary>
        /// indicates whether root relief has been applied to the <see cref="EG"/> path
        /// </summary>
        public bool FG
        {
            get
            {
                UZP aUZP = KG;
                // A right-hand gear has its fillet end on angle zero; a left-hand gear has it on
                // FT / BT. A difference above 1e-10 counts as relief.
                if (ZT)
                    return Math.Abs(Math.Atan2(aUZP.QOA, aUZP.ROA)) > 0.0000000001;
                else
                    return Math.Abs(Math.PI / BT - Math.Atan2(aUZP.QOA, aUZP.ROA)) > 0.0000000001;
            }
        }

        /// <summary>
        /// Returns the <see cref="HBM"/> on the Left Flank--which is the "Tooth" flank on a Right-hand gear, but
        /// the space flank on a left-hand gear.
        /// </summary>
        public HBM XG
        {
            get
            {
                return PG(true);
            }
        }

        /// <summary>
        /// Returns the <see cref="HBM"/> on the Right Flank--which is the "Space" flank on a Right-hand gear
        /// and the "Tooth" flank on a left-hand gear.
        /// </summary>
        public HBM AG { get { return PG(false); } }
        /// <summary>
        /// The Base Curve for the <see cref="KRM"/> Class
        /// </summary>

        public Proflare IG { get { return X; } }


        /// <summary>
        /// Create an <see cref="HBM"/>for the tip and the root
        /// </summary>
        /// <param name="P">If true then the tip will be relieved else the root will be relieved</param>
        /// <returns></returns>
        private HBM PG(bool P)
        {
            // TT holds when the flank side matches the hand, and then the span runs from the point
            // angle up to half of FT. Otherwise it runs from 0.5*FT - FT/BT up to the point angle.
            bool TT = P == ZT;
            UZP GT = P ? KG : RG;
            double DT = TT ? GT.PXET : (.5 * Math.PI - Math.PI / BT),
                UT = (TT ? .5 * Math.PI : GT.PXET) - DT;
            HBM MT = new HBM(UZP.KOA, GT.XEY, DT, UT);
            return MT;
        }

        /// <summary>
        /// Returns a KRM Object without any points defined
        /// </summary>
        /// <returns>Null Points <see cref="KRM"/> Object</returns>
        public static KRM NG()
        {
            CEN eCEN = new CEN();
            // All five lists share one empty instance, so the lazy getters never sample. UG stays
            // null, so ToString on this object throws.
            return new KRM() { J = eCEN, Q = eCEN, K = eCEN, F = eCEN, R = eCEN };
        }

        /// <summary>
        /// Generates a <see cref="CEN"/> object based on the closed-form curve.  If the curve is undefined we return an empty <see cref="CEN"/> object
        /// </summary>
        /// <param name="P">Closed-Form Curve to use in generating the <see cref="CEN"/>.  </param>
        /// <param name="TT">Number of points to use</param>
        /// <param name="GT">Max Precision: Maximum Infinitessimal Cuts</param>
        /// <returns>Returns the <see cref="CEN"/> generated from the closed-form curve <see cref="GSM"/>  </returns>
        private static CEN OG(GSM P, int TT, int GT)
        {
            // An undefined curve yields an empty list rather than null, so callers may test Count
            // directly.
            if (GSM.XC(P, null))
                return new CEN();
            else
                return P.SD(TT, GT, 1e-10, 1e-10);
        }

        public override string ToString()
        {
            // Throws if UG has not been set.
            return UG.Name;
        }
    }
}
