/*
 * Exposes seven contact result charts, each a deferred function built by IKRT from the stored
 * source and context; nothing is computed until a returned function is invoked.
 */
using System;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Gear LTCA Contact Charts")]
    public class HQU : DynamicReportableProperty
    {
        /// <summary>
        /// Both are captured once at construction and read again on every chart evaluation.
        /// </summary>
        private readonly GTU source;
        private readonly PHU context;

        public HQU(GTU source,PHU context)
        {
            this.source=source;
            this.context=context;
        }

        [CWV]
        [SFL("Max Pressure")]
        public Func<FZV> XKRT => IKRT(ContactResultType.MaxPressure);

        [CWV]
        [SFL("Force per Unit Length")]
        public Func<FZV> MVQT => IKRT(ContactResultType.ForcePerUnitLength);

        [CWV]
        [SFL("Hertzian Contact Half Width")]
        public Func<FZV> UZUT => IKRT(ContactResultType.HertzianContactHalfWidth);

        [CWV]
        [SFL("Max Shear Stress")]
        public Func<FZV> BOZ => IKRT(ContactResultType.MaxShearStress);

        [CWV]
        [SFL("Depth of Max Shear Stress")]
        public Func<FZV> DCQT => IKRT(ContactResultType.DepthOfMaxSheerStress);

        [CWV]
        [SFL("Total Deflection for Mesh")]
        public Func<FZV> WKQT => IKRT(ContactResultType.TotalDeflection);

        [CWV]
        [SFL("Gap Between Loaded Flanks - Transverse")]
        public Func<FZV> AKRT => IKRT(ContactResultType.GapBetweenLoadedFlanksTransverse);

        protected Func<FZV> IKRT(ContactResultType resultType)
        {
            // The lambda reads context.MFW and source.FVV only when invoked, so each call sees
            // their current values and repeats the ZT call; the last argument is always null.
            return () =>
                source.QCQT.ZT(context.MFW,resultType,source,source.FVV,null);
        }
    }
}
