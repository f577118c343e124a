/*
 * Stores the wheel cutter radius and blade-group count given at construction alongside the
 * CutterMethod held by the EOV base. LOO writes those two values back onto the design's wheel
 * cutter.
 */
using System.ComponentModel;
using CALLEMEX.GleasonCALLEMEXLink;

namespace CALLEMEX
{
    [Description("Manufacturing Processed Changed Args")]
    public sealed class ULU : EOV<CutterMethod>
    {
        [BJV("OldWheelCutterRadius")]
        private double oldWheelCutterRadius;
    
        [BJV("OldWheelCutterNumberOfBladeGroups")]
        private int oldWheelCutterNumberOfBladeGroups;
    
    #region Constructors
        [System.Obsolete("This constructor should only be called through reflection by CALLEMEXUtility.ReadPersistentFields")]
        public ULU() { }

        public ULU(DDL design, CutterMethod cutterMethod, double wheelCutterRadius, int wheelCutterNumberOfBladeGroups)
            : base(design, cutterMethod)
        {
            this.oldWheelCutterRadius = wheelCutterRadius;
            this.oldWheelCutterNumberOfBladeGroups = wheelCutterNumberOfBladeGroups;
        } 
        #endregion

        /// <summary>
        /// Restores the stored wheel cutter values after the base undo; assumes the design's gear
        /// holds an FaceHobbingCutterDesign cutter, else the cast throws.
        /// </summary>
        public override void LOO(object obj)
        {
            // The base call comes first, so the two writes below come last and override any change
            // it makes to the same cutter.
            base.LOO(obj);
            DDL design = SVQG(obj);
            AGMAGleasonConicalGearSetDesign gear = design.MT<AGMAGleasonConicalGearSetDesign>();
            FaceHobbingCutterDesign wheelCutter = (FaceHobbingCutterDesign)gear.DAGT.MQL;
            wheelCutter.NumberOfBladeGroups = oldWheelCutterNumberOfBladeGroups;
            gear.DAGT.MQL.OXV = oldWheelCutterRadius;
        }
    }
}
