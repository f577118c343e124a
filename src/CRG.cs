/*
 * Records one change to a gear pair's tooth counts, normal module, profile shift coefficient and
 * helix angle so that it can be undone and redone. VOO writes one set of values to the pair that
 * HLQG gets from its argument, and LOO writes the other. The speed ratios go only to the base
 * class.
 */
namespace CALLEMEX
{
    [System.ComponentModel.Description("Speed Ratio Changed Undoable Args")]
    public sealed class CRG : VNV
    {
        [BJV("OldGearATeeth")]
        private readonly int gearATeeth;
        [BJV("NewGearATeeth")]
        private readonly int previousGearATeeth;
        [BJV("OldGearBTeeth")]
        private readonly int gearBTeeth;
        [BJV("NewGearBTeeth")]
        private readonly int previousGearBTeeth;
        [BJV("OldNormalModule")]
        private readonly double normalModule;
        [BJV("NewNormalModule")]
        private readonly double previousNormalModule;
        [BJV("OldNominalProfileShiftCoefficient")]
        private readonly CALLEMEX.Utility.Property.Overridable<double> profileShiftCoefficient;
        [BJV("NewNominalProfileShiftCoefficient")]
        private readonly CALLEMEX.Utility.Property.Overridable<double> previousProfileShiftCoefficient;
        [BJV("OldHelixAngle")]
        private readonly double helixAngle;
        [BJV("NewHelixAngle")]
        private readonly double previousHelixAngle;

        /// <summary>
        /// The teeth, module and profile shift passed in are the values LOO applies. Their
        /// counterparts are read from gearPair here, so the object must be built before the pair is
        /// changed, or VOO would restore the new values. The caller supplies both helix angles.
        /// </summary>
        public CRG(ATL sender, QYU gearPair, int gearATeeth, int gearBTeeth, double normalModule, double oldSpeedRatio, double newSpeedRatio, CALLEMEX.Utility.Property.Overridable<double> profileShiftCoefficient, double helixAngle, double previousHelixAngle)
            : base(new DDL(sender, ""), oldSpeedRatio, newSpeedRatio)
        {
            this.gearATeeth = gearATeeth;
            this.gearBTeeth = gearBTeeth;
            previousGearATeeth = gearPair.ITGT.SYO;
            previousGearBTeeth = gearPair.PTGT.SYO;
            this.normalModule = normalModule;
            previousNormalModule = gearPair.QTGT.UBO;
            this.profileShiftCoefficient = profileShiftCoefficient;
            previousProfileShiftCoefficient = gearPair.QTGT.YYTT.JSFT.WNJT.JOXT;
            this.helixAngle = helixAngle;
            this.previousHelixAngle = previousHelixAngle;
        }
        /// <summary>
        /// Constructor for CALLEMEX.IO classes to assist in automatically adding/removing annotation from/to the dictionary so information remains up to date.
        /// </summary>
        public CRG()
        {
        }
        /// <summary>
        /// Restores the values captured at construction: module first, then the two tooth counts,
        /// the profile shift and the helix angle. LOO writes its values in the same order.
        /// </summary>
        public override void VOO(object obj)
        {
            QYU gearPair = HLQG<QYU>(obj);
            gearPair.QTGT.UBO = previousNormalModule;
            gearPair.ITGT.SYO = previousGearATeeth;
            gearPair.PTGT.SYO = previousGearBTeeth;
            gearPair.QTGT.YYTT.JSFT.WNJT.JOXT = previousProfileShiftCoefficient;
            gearPair.QTGT.MBO = previousHelixAngle;
        }
        public override void LOO(object obj)
        {
            QYU gearPair = HLQG<QYU>(obj);
            gearPair.QTGT.UBO = normalModule;
            gearPair.ITGT.SYO = gearATeeth;
            gearPair.PTGT.SYO = gearBTeeth;
            gearPair.QTGT.YYTT.JSFT.WNJT.JOXT = profileShiftCoefficient;
            gearPair.QTGT.MBO = helixAngle;
        }
    }
}
