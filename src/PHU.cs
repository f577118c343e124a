/*
 * An abstract analysis base over ZRG that forwards several properties from MFW, caches SDV, and
 * copies stress results from a contact into the points along a path.
 */
using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;

namespace CALLEMEX
{
	#region PHU
	[Description("Gear Load Distribution Analysis")]
    public abstract class PHU : ZRG
    {
        #region Fields
        /// <summary>
        /// Holds MFW.SDV after the first read of SDV; null means it has not been fetched yet.
        /// </summary>
        private GIP BIT = null;
        #endregion

        #region Properties
        public abstract QZP JVV { get; }
        #endregion

        #region Methods : Abstract
        public abstract BBP QVV(double P, GTU TT, int GT);
        #endregion
        #region Constructors
        protected PHU(JCU P, ITU TT) : base(P, TT) { }
        #endregion
        #region Properties
        public JCU MFW { get { return base.MFW; } }
        public PQU UUGT { get { return MFW.UUGT; } }

        public PQU MXQT { get { return MFW.MXQT; } }
        /// <summary>
        /// If MFW.SDV itself returns null, nothing is cached and it is read again on the next
        /// access.
        /// </summary>
        public GIP SDV { get { if (BIT == null) { BIT = MFW.SDV; } return BIT; } }
        public RHU EXQT { get { return UUGT.EXQT; } }
        #endregion

        #region Methods

        protected void JXQT(RTU P, GRM TT)
        {
            // points along the contact path at which results are stored
            LGU[] pathPoints = P.PPQT(this.MFW);
            GTU contact = P.EUGT;

            CALLEMEX.NodalAnalysis.StressResultsType resultsType = TT.HXAT;
            // The final argument is true only when TT.CFAT is Both, so results cover both gears
            // rather than one.
            VVP results = contact.BIQT(this, resultsType, TT.CFAT == CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry.DrawDefiningGearOrBoth.Both);
            // Runs SFQT+1 times (for example, SFQT=3 fills points 0 to 3), so pathPoints needs at
            // least that many entries.
            for (int e = 0; e != P.SFQT + 1; e++)
            {
                // Every point receives the same results object and result type.
                pathPoints[e].WT(results, resultsType);
            }

        }

        #endregion

    }
    #endregion
}
