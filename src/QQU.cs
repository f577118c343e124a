/*
 * Abstract per-tooth base that holds a gear mesher and a tooth id and builds node-set names from
 * the mesher's GXRT prefix. Node sets for both fillets, both flanks, the centre line and grounding
 * are each requested from a per-instance HGV (BT) through LT with a string key and a lambda. Each
 * lambda calls the mesher's RXRT before the subclass computation. Subclasses must supply the flank
 * (UT) and fillet (MT) computations; ET and JT are optional.
 */
using CALLEMEX.Utility;
using CALLEMEX.MathUtility;


namespace CALLEMEX
{
    public abstract class QQU
    {
        /// <summary>
        /// This constructor accepts the gear mesher and the id of the tooth.
        /// </summary>
        /// <param name="id">The id of the tooth.</param>
        protected QQU(PQU P, int id)
        {
            this.TT = P;
            this.GT = id;
        }

        /// <summary>
        /// Abstract for getting the flanks.
        /// </summary>
        protected abstract NNN UT(Gears.GearFlanks P);

        /// <summary>
        /// Abstract for getting a particular fillet
        /// </summary>
        protected abstract NNN MT(Gears.GearFlanks P);

        public int RT
        {
            get
            {
                return GT;
            }
        }

        public PQU KT { get { return TT; } }
        public JCU CT { get { return KT.MFW; } }
        public double FT { get { return (double)KT.PFRT; } }
        
        public string XT()
        {
            // Names are the mesher prefix, a fixed tag and the tooth id; for example, prefix "G"
            // with tooth 3 gives "GHalfwayFromCentreLineToFlank3".
            return KT.GXRT + "HalfwayFromCentreLineToFlank" + RT;
        }
        public string AT()
        {
            return KT.GXRT + "CentreLine" + RT;
        }
        public string IT(Gears.GearFlanks P)
        {
            // Inserts the flank's ZT text between the prefix and the tag, so fillets and flanks of
            // the two sides get different names.
            return KT.GXRT + P.ZT() + "Fillet" + RT;
        }
        public string PT(Gears.GearFlanks P)
        {
            return KT.GXRT + P.ZT() + "Flank" + RT;
        }

        #region Nodes on a fillet

        // This routine gets the A side fillet nodes
        public NNN NT
        {
            get
            {
                // Pairs a key that is distinct among this class's node sets with a lambda that
                // calls RXRT before computing the fillet nodes for flank A.
                return BT.LT(
                    "NodesOnFilletA"
                    , () =>
                    {
                        KT.RXRT();
                        return MT(Gears.GearFlanks.FlankA);
                    });
            }
        }

        // This routine gets the B side fillet nodes
        public NNN OT
        {
            get
            {
                return BT.LT(
                    "NodesOnFilletB"
                    , () =>
                    {
                        KT.RXRT();
                        return MT(Gears.GearFlanks.FlankB);
                    });
            }
        }

        /// <summary>
        /// Both defaults return null, so the centre-line and grounding node sets are null unless a
        /// subclass overrides these.
        /// </summary>
        protected virtual NNN ET()
        {
            return null;
        }
        protected virtual NNN JT()
        {
            return null;
        }
        #endregion


        #region Nodes on the centre line and flanks
        public NNN VT
        {
            get
            {
                return BT.LT(
                    "NodesToGroundForComplianceMinusComplianceWithGrounded"
                    , () =>
                    {
                        KT.RXRT();
                        return JT();
                    });
            }
        }

        // compute xyz nodes on the centerline
        public NNN LT
        {
            get
            {
                return BT.LT(
                    "NodesOnCentreLine"
                    , () =>
                    {
                        KT.RXRT();
                        return ET();
                    });
            }
        }

        // compute xyz nodes on flank A
        public NNN WT
        {
            get
            {
                return BT.LT(
                    "NodesOnFlankA"
                    , () =>
                    {
                        KT.RXRT();
                        return UT(Gears.GearFlanks.FlankA);
                    });
            }
        }

        // compute xyz nodes on flank B
        public NNN YT
        {
            get
            {
                return BT.LT(
                    "NodesOnFlankB"
                    , () =>
                    {
                        KT.RXRT();
                        return UT(Gears.GearFlanks.FlankB);
                    });
            }
        }

        /// <summary>
        /// This method returns the flank nodes.
        /// </summary>
        public NNN ZT(Gears.GearFlanks flankType)
        {
            // Any value other than FlankA yields the flank B nodes.
            return flankType == Gears.GearFlanks.FlankA ? WT : YT;
        }

        #endregion

        public override string ToString()
        {
            return "Tooth ID: " + RT;
        }

        /// <summary>
        /// Returns 0 unless a subclass overrides it.
        /// </summary>
        public virtual int QT { get { return 0; } }

        protected HGV BT { get { return P; } }

        private readonly int GT;
        private readonly PQU TT;
        /// <summary>
        /// Each tooth instance has its own HGV, so keyed node sets are not shared between teeth.
        /// </summary>
        private readonly HGV P = new HGV();
    }
}
