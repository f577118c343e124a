namespace CALLEMEX
{
    /// <summary>
    /// A gear set calculated outside the program (the Gleason CAGE link gear set): a conical set
    /// whose geometry comes from it reads the calculated values and is checked through its status.
    /// </summary>
    public abstract class QUE : CALLEMEX.Utility.DynamicReportablePropertyCached
    {
        // The calculation failed or gave values that cannot be used.
        public bool EHGT => Status.EHGT;

        // The calculated results.
        public GleasonCageResults PBIT { get; set; } = new GleasonCageResults();

        // The outer transverse module and the mean spiral angle passed to the calculation.
        public double GBO { get; set; }

        public double UWIT { get; set; }

        // How the tooth proportions are given to the calculation; with tip and root angles, the
        // addendum angles (pinion XYIT, wheel YPKT) and dedendum angles (pinion VDL, wheel ODL)
        // passed to it.
        public CALLEMEX.GleasonCALLEMEXLink.ToothProportionsSpecificationMethods VYIT { get; set; }

        public double XYIT { get; set; }

        public double YPKT { get; set; }

        public double VDL { get; set; }

        public double ODL { get; set; }

        // The cutting method passed to the calculation.
        public CALLEMEX.GleasonCALLEMEXLink.CutterMethod XUFT { get; set; }

        // The calculated finish cutter and machine settings of the pinion (GAGT) and the wheel (DAGT).
        public GleasonCageMemberSettings GAGT { get; set; } = new GleasonCageMemberSettings();

        public GleasonCageMemberSettings DAGT { get; set; } = new GleasonCageMemberSettings();

        // Whether the shaft angle of a hypoid mesh may be other than the 90° the program's own
        // hypoid calculation takes: when set, the mesh offers its shaft angle for input (it is
        // neither read-only nor hidden). Off unless switched on.
        public static bool GLIT { get; set; }

        // The flank and fillet data of both members on a grid of the given numbers of points
        // across (u) and along (v) the face, as the link calculates them.
        public abstract TUE TZIT(int uPoints, int vPoints);
    }
}
