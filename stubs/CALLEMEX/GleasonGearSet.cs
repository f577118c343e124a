using System;

namespace CALLEMEX
{
    /// <summary>
    /// Stand-in for the Gleason CAGE link gear set: the outside CAGE program that reads a saved
    /// CAGE design and calculates it is not here. It keeps the design's text, calculates nothing
    /// (its status is a CAGE exception, so reports and CAGE values are not offered), and opening a
    /// set from the CAGE link fails. Conical sets reach it only through the CAGE link geometry
    /// method, which the licence check keeps closed.
    /// </summary>
    public sealed class GleasonGearSet : QUE
    {
        public GleasonGearSet(string design, bool readOnly, bool metric)
        {
            Design = design;
        }

        /// <summary>
        /// A set opened from the running CAGE link by its name; the link is not here.
        /// </summary>
        public static GleasonGearSet CreateFromCageLink(string gearSetName) =>
            throw new GleasonException("The Gleason CAGE link is not available: '" + gearSetName + "' cannot be opened.");

        /// <summary>
        /// Checks that the CAGE link's version can design a set of the kind; the link is not here.
        /// </summary>
        public static void CheckVersion(string setKind) =>
            throw new GleasonException("The Gleason CAGE link is not available: it cannot design the " + setKind + ".");

        // The saved CAGE design text.
        public string Design { get; }

        public string GearSetType { get; set; } = "";

        public string RawData => Design;

        public bool IsCageException => true;

        public string DimensionSheet => "";

        public string StressReport => "";

        public GleasonGearSetResults Results { get; } = new GleasonGearSetResults();

        public GleasonCALLEMEXLink.CutterMethod ManufacturingMethod => XUFT;

        public event EventHandler CageDataChanged;

        public event EventHandler DataChanged;

        public override TUE TZIT(int uPoints, int vPoints) =>
            throw new GleasonException("The Gleason CAGE link is not available: no flank data.");
    }
}
