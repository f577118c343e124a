/*
 * Supplies the two static tables that CutterRange's search methods read: cutter configurations and
 * blade modules, each tied to a normal-module range. Both lists are built by static field
 * initializers, which C# runs before the static constructor in the other part of the class; that
 * constructor then rescales the cutter radii. The searches walk each list from front to back, so
 * list order decides which match comes first.
 */
using CALLEMEX.Gears.GearDesigns.KlingelnbergConical;
using CALLEMEX.MathUtility;
using System.Collections.Generic;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    public partial class CutterRange
    {
        /// <summary>
        /// Entries are grouped by machine (FK41B, KNC40, KNC60, AMK855, AMK1602) and, within each
        /// machine, listed by rising radius. The constructor argument equals the list position,
        /// which GetByIndex depends on, so inserting anywhere but the end shifts every later index.
        /// Radii are written unscaled (25, 30, and so on) and become 0.025 and 0.03 after the
        /// static constructor. Module ranges are in the form the searches test after multiplying by
        /// 1000: 0.25–1.6 matches modules from 0.00025 to 0.0016.
        /// </summary>
        private static readonly List<CutterRange> CutterRanges = new List<CutterRange>()
        {
            new CutterRange(0)
            {
                // Object initializers can use the private setters because they run inside the
                // class. Desired is given only on entries 3, 15, 16, 17 and 19, where it widens or
                // shifts the range used when useDesired is true. Entry 17 searches 8–17 instead of
                // 10–17, and entry 19 reaches 35 instead of 30. Radius 135 with range 3.5–8
                // appears separately for KNC40, KNC60 and AMK855, so one search can return the
                // same radius three times with different machines.
                CutterMachine = KlingelnbergConicalCutterMachine.FK41B,
                CutterRadius = 25,
                NumberOfBladeGroups = 1,
                NormalModuleRange = new DoubleRange(.25, 1.6)
            },
            new CutterRange(1)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.FK41B,
                CutterRadius = 25,
                NumberOfBladeGroups = 2,
                NormalModuleRange = new DoubleRange(.25, 1.6)
            },
            new CutterRange(2)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.FK41B,
                CutterRadius = 30,
                NumberOfBladeGroups = 3,
                NormalModuleRange = new DoubleRange(.25, 1.6)
            },
            new CutterRange(3)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.FK41B,
                CutterRadius = 40,
                NumberOfBladeGroups = 3,
                NormalModuleRange = new DoubleRange(.75, 1.6),
                Desired = new DoubleRange(.25, 1.6)
            },
            new CutterRange(4)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC40,
                CutterRadius = 30,
                NumberOfBladeGroups = 3,
                NormalModuleRange = new DoubleRange(1, 1.6)
            },
            new CutterRange(5)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC40,
                CutterRadius = 55,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(1.05, 4)
            },
            new CutterRange(6)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC40,
                CutterRadius = 75,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(2, 4.5)
            },
            new CutterRange(7)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC40,
                CutterRadius = 100,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(2.4, 5.5)
            },
            new CutterRange(8)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC40,
                CutterRadius = 135,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(3.5, 8)
            },
            new CutterRange(9)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC60,
                CutterRadius = 75,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(2, 4.5)
            },
            new CutterRange(10)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC60,
                CutterRadius = 100,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(2.4, 5.5)
            },
            new CutterRange(11)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC60,
                CutterRadius = 135,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(3.5, 8)
            },
            new CutterRange(12)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.KNC60,
                CutterRadius = 170,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(6.5, 13)
            },
            new CutterRange(13)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.AMK855,
                CutterRadius = 135,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(3.5, 8)
            },
            new CutterRange(14)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.AMK855,
                CutterRadius = 170,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(6.5, 13)
            },
            new CutterRange(15)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.AMK855,
                CutterRadius = 210,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(7, 13),
                Desired = new DoubleRange(7, 15.5)
            },
            new CutterRange(16)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.AMK855,
                CutterRadius = 260,
                NumberOfBladeGroups = 5,
                NormalModuleRange = new DoubleRange(7, 13),
                Desired = new DoubleRange(7, 15.5)
            },
            new CutterRange(17)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.AMK1602,
                CutterRadius = 270,
                NumberOfBladeGroups = 3,
                NormalModuleRange = new DoubleRange(10, 17),
                Desired = new DoubleRange(8, 17)
            },
            new CutterRange(18)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.AMK1602,
                CutterRadius = 350,
                NumberOfBladeGroups = 3,
                NormalModuleRange = new DoubleRange(14, 25)
            },
            new CutterRange(19)
            {
                CutterMachine = KlingelnbergConicalCutterMachine.AMK1602,
                CutterRadius = 450,
                NumberOfBladeGroups = 3,
                NormalModuleRange = new DoubleRange(17, 30),
                Desired = new DoubleRange(17, 35)
            }
        };

        /// <summary>
        /// Blade modules stay exactly as written, because the static constructor rescales only
        /// cutter radii and the BladeModuleRange fields are readonly. The ranges use the same ×1000
        /// form and follow rising blade module, but neighbours overlap, such as 0.925–1.075,
        /// 1.075–1.2 and 1–1.35. A value exactly on a shared bound like 1.075 matches one or both
        /// entries depending on DoubleRange.ContainsDistance. Appending new entries keeps earlier
        /// results in their current order.
        /// </summary>
        private static readonly List<BladeModuleRange> BladeModuleRanges = new List<BladeModuleRange>()
        {
            new BladeModuleRange(.0003, new DoubleRange(.25, .35)),
            new BladeModuleRange(.0004, new DoubleRange(.35, .45)),
            new BladeModuleRange(.0005, new DoubleRange(.45, .55)),
            new BladeModuleRange(.0006, new DoubleRange(.55, .65)),
            new BladeModuleRange(.0007, new DoubleRange(.65, .75)),
            new BladeModuleRange(.0008, new DoubleRange(.75, .85)),
            new BladeModuleRange(.0009, new DoubleRange(.85, .95)),
            new BladeModuleRange(.001, new DoubleRange(.925, 1.075)),
            new BladeModuleRange(.00115, new DoubleRange(1.075, 1.2)),
            new BladeModuleRange(.0012, new DoubleRange(1, 1.35)),
            new BladeModuleRange(.0013, new DoubleRange(1.2, 1.4)),
            new BladeModuleRange(.0015, new DoubleRange(1.35, 1.7)),
            new BladeModuleRange(.0018, new DoubleRange(1.7, 2)),
            new BladeModuleRange(.0022, new DoubleRange(2, 2.4)),
            new BladeModuleRange(.0026, new DoubleRange(2.4, 2.8)),
            new BladeModuleRange(.0032, new DoubleRange(2.8, 3.5)),
            new BladeModuleRange(.0036, new DoubleRange(3.3, 4)),
            new BladeModuleRange(.004, new DoubleRange(3.5, 4.5)),
            new BladeModuleRange(.005, new DoubleRange(4.5, 5.5)),
            new BladeModuleRange(.006, new DoubleRange(5.5, 6.5)),
            new BladeModuleRange(.007, new DoubleRange(6.5, 8)),
            new BladeModuleRange(.008, new DoubleRange(7, 9)),
            new BladeModuleRange(.01, new DoubleRange(9, 11)),
            new BladeModuleRange(.012, new DoubleRange(11, 13)),
            new BladeModuleRange(.014, new DoubleRange(13, 15.5)),
            new BladeModuleRange(.017, new DoubleRange(15.5, 18.5)),
            new BladeModuleRange(.02, new DoubleRange(18.5, 21.5)),
            new BladeModuleRange(.022, new DoubleRange(21.5, 25)),
            new BladeModuleRange(.023, new DoubleRange(25, 30)),
            new BladeModuleRange(.032, new DoubleRange(30, 35))
        };
    }
}
