/*
 * Holds a fixed table of cutter configurations and selects entries from it by normal module. Each
 * entry has a machine, a cutter radius, a blade-group count and a normal-module range. The static
 * constructor scales every radius by 0.001 once, before any lookup can run. Each lookup multiplies
 * the incoming module by 1000 before testing it against the stored ranges, so 0.002 is tested as
 * 2. GetFirstWithRadiusAbove builds on GetCutterRanges, and GetBladeModuleRanges applies the same
 * test to the blade-module table.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Gears.GearDesigns.KlingelnbergConical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public sealed partial class CutterRange
    {
        private readonly int index;

        /// <summary>
        /// C# runs static field initializers, including the table in the other part of this class,
        /// before this body, so the list is already full. The setters are private, so no other code
        /// rescales a radius. The 25 in the table becomes 0.025 here, and Description multiplies by
        /// 1000 to show 25mm again.
        /// </summary>
        static CutterRange()
        {
            foreach (CutterRange cutterRange in CutterRanges)
            {
                cutterRange.CutterRadius *= 0.001;
            }
        }

        private CutterRange(int index)
        {
            this.index = index;
        }
        /// <summary>
        /// Works because each entry sits at the list position equal to its constructor index. An
        /// index outside 0 to 19 throws ArgumentOutOfRangeException.
        /// </summary>
        public static CutterRange GetByIndex(int index)
        {
            return CutterRanges[index];
        }
        /// <summary>
        /// Returns the entries whose NormalModuleRange matches, by calling the overload below with
        /// useDesired false.
        /// </summary>
        public static List<CutterRange> GetCutterRanges(double normalModule, double meanConeDistance, double faceWidth, double spiralAngle, DoubleRange cutterRadiusRange)
        {
            return GetCutterRanges(normalModule, false);
        }

        /// <summary>
        /// Returns matches in table order, or an empty list if nothing matches. useDesired switches
        /// the test to Desired. A module of 0.0005 (tested as 0.5) matches entry 3 only through its
        /// Desired range of 0.25–1.6, not its normal range of 0.75–1.6.
        /// </summary>
        public static List<CutterRange> GetCutterRanges(double normalModule, bool useDesired)
        {
            List<CutterRange> result = new List<CutterRange>();
            foreach (CutterRange cutterRange in CutterRanges)
            {
                if (useDesired ? cutterRange.Desired.ContainsDistance(normalModule * 1000) : cutterRange.NormalModuleRange.ContainsDistance(normalModule * 1000))
                {
                    result.Add(cutterRange);
                }
            }

            return result;
        }
        /// <summary>
        /// The ranges overlap, so one module can yield several entries. For example, 0.0011 is
        /// tested as 1.1, which lies inside both 1.075–1.2 and 1–1.35, giving blade modules 0.00115
        /// and 0.0012.
        /// </summary>
        public static List<BladeModuleRange> GetBladeModuleRanges(double normalModule)
        {
            List<BladeModuleRange> result = new List<BladeModuleRange>();
            foreach (BladeModuleRange bladeModuleRange in BladeModuleRanges)
            {
                if (bladeModuleRange.NormalModuleRange.ContainsDistance(normalModule * 1000))
                {
                    result.Add(bladeModuleRange);
                }
            }

            return result;
        }

        /// <summary>
        /// The bounds are on the same scale as the scaled radii: FK41B radii of 0.025–0.04 fall
        /// inside 0–0.07. A machine not listed gets the range from the parameterless DoubleRange
        /// constructor.
        /// </summary>
        public static DoubleRange GetMachineRange(KlingelnbergConicalCutterMachine cutterMachine)
        {
            DoubleRange range = new DoubleRange();
            switch (cutterMachine)
            {
                case KlingelnbergConicalCutterMachine.FK41B:
                    range = new DoubleRange(0.0000, 0.07);
                    break;
                case KlingelnbergConicalCutterMachine.KNC40:
                case KlingelnbergConicalCutterMachine.KNC60:
                    range = new DoubleRange(0.0000, 0.29);
                    break;
                case KlingelnbergConicalCutterMachine.AMK855:
                    range = new DoubleRange(0.0000, 0.46);
                    break;
                case KlingelnbergConicalCutterMachine.AMK1602:
                    range = new DoubleRange(0.25, 0.9);
                    break;

            }
            return range;
        }

        /// <summary>
        /// Returns the first match in table order, not the smallest radius above the limit, and
        /// null if nothing qualifies. The comparison is strictly greater-than. For module 0.003 and
        /// limit 0.06, entries 5 (0.055) and 6 (0.075) both match the module, and entry 6 is
        /// returned.
        /// </summary>
        public static CutterRange GetFirstWithRadiusAbove(double minimumCutterRadius, double normalModule, bool useDesired)
        {
            CutterRange result = null;
            foreach (CutterRange cutterRange in GetCutterRanges(normalModule, useDesired))
            {
                if (cutterRange.CutterRadius > minimumCutterRadius)
                {
                    return cutterRange;
                }
            }

            return result;
        }

        private KlingelnbergConicalCutterMachine cutterMachine;

        public KlingelnbergConicalCutterMachine CutterMachine
        {
            get { return cutterMachine; }
            private set { cutterMachine = value; }
        }
        private double cutterRadius;
        public double CutterRadius
        {
            get
            {
                return cutterRadius;
            }
            private set { cutterRadius = value; }
        }
        private double numberOfBladeGroups;
        public double NumberOfBladeGroups
        {
            get
            {
                return numberOfBladeGroups;
            }
            private set { numberOfBladeGroups = value; }
        }
        private DoubleRange normalModuleRange;

        public DoubleRange NormalModuleRange
        {
            get { return normalModuleRange; }
            private set { normalModuleRange = value; }
        }

        private DoubleRange desired = new DoubleRange(0);

        public int Index
        {
            get { return index; }
        }

        public DoubleRange Desired
        {
            get
            {
                // A range whose Min and Max are both 0 counts as unset, so the getter falls back
                // to NormalModuleRange. Assigning such a range later restores that fallback.
                if (desired.Min == 0 && desired.Max == 0) return NormalModuleRange;
                return desired;
            }
            set { desired = value; }
        }

        public string Description
        {
            get
            {
                // CutterRadius is scaled, so it is multiplied by 1000 here to print in
                // millimetres.
                string description = $"{JMV.ZT(CutterMachine)}: {1000 * CutterRadius}mm / {NumberOfBladeGroups}";
                return description;
            }
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
