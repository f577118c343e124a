/*
 * Rates the loads on one gear of a conical mesh, as seen from that gear. It keeps the gear and its
 * owning mesh rating, and looks up the gear's own rating through the set rating. It picks Gleason
 * factors by comparing a load case flag with the gear's own flag. Forces come from the absolute
 * value of JAGT or QAGT times those factors, and the signs of the results choose the force-type
 * labels.
 */
using System;
using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{

    [Description("Conical Meshed Gear Rating")]
    public class COG : OEV
    {


        public COG(BNU meshedGear, FOG meshRatingOwner)
        {
            gear = meshedGear;
            meshRating = meshRatingOwner;
        }


        #region "INFORMATION"

        [SFL("Name")]
        public string Name => meshRating.AGW(gear.RIV) + " in mesh with " + meshRating.WTGT(gear.RIV);

        public override string ToString() => Name;

        private readonly BNU gear;
        public BNU MFW => gear;
        private readonly FOG meshRating;
        public FOG FIGT => meshRating;

        /// <summary>
        /// The cast throws if the rating found for this gear is not a KOG.
        /// </summary>
        public KOG BRGT => (KOG)FIGT.QTGT.PCW(MFW.RIV, FIGT.MFW.UTGT(MFW.RIV.HYTT));


        public double TTO => FIGT.DDGT.KGRT(BRGT.DDGT);
        public double TZO => FIGT.DDGT.SMUT(BRGT.MFW);
        public double QBDT => FIGT.DDGT.NTRT(BRGT.MFW);
        public double OKGT => FIGT.EDV(BRGT);
        public bool JBGT => FIGT.GQB;

        [SFL("Active Flank")]
        public ConicalFlanks XVV => MFW.RIV.MRCT(FIGT.DDGT.XVV);

        [SFL("Gleason Axial Factor", MeasurementType.Rating)]
        [Description("By definition this is a factor which when multiplied by the torque in pound force inches, gives the axial load in pounds")]
        public double RBDT => (FIGT.OBDT == MFW.NAGT) ? MFW.TACT : MFW.GACT;

        [Description("By definition this is a factor which when multiplied by the torque in pound force inches, gives the radial load in pounds")]
        [SFL("Gleason Separating Factor", MeasurementType.Rating)]
        public double KBDT => (FIGT.OBDT == MFW.NAGT) ? MFW.RACT : MFW.KACT;

        public double CBDT => (FIGT.OBDT == MFW.NAGT) ? MFW.SXCT : MFW.HACT;

        public double FBDT => (FIGT.OBDT == MFW.NAGT) ? MFW.JACT : MFW.QACT;

        [Description("This is the normal load at the mesh mean contact point")]
        [SFL("Normal Force", MeasurementType.Force)]
        public double XBDT => XBP.YT(IBDT, DZO, SBO);

        /// <summary>
        /// Taken as an absolute value, so the signs of DZO and SBO come only from CBDT and FBDT.
        /// </summary>
        public double ABDT { get { double Result = MFW.NAGT ? FIGT.JAGT : FIGT.QAGT; return Math.Abs(Result); } }

        [Description("This is the tangential load at the mesh mean contact point")]
        [SFL("Tangential Force", MeasurementType.Force)]
        public double IBDT { get { double Result = (MFW.NAGT ? FIGT.JAGT : FIGT.QAGT); double T = (Math.Abs(Result) / gear.VJL); return T; } }

        [Description("This is the axial load at the mesh mean contact point")]
        [SFL("Axial Force", MeasurementType.Force)]
        public double DZO => ABDT * CBDT;

        [SFL("Axial Force Type")]
        public string PBDT => DZO < 0 ? "Inner" : "Outer";

        [SFL("Radial Force Type")]
        public string NBDT => SBO < 0 ? "Attractive" : "Separating";

        [SFL("Radial Force", MeasurementType.Force)]
        [Description("This is the radial load at the mesh mean contact point")]
        public double SBO => ABDT * FBDT;

        #endregion

    }

}
