/*
 * Records an edit made while keeping tooth proportions. It stores old and new values of the gear
 * set's normal module, normal pressure angle, helix angle and profile shift coefficient, plus each
 * gear's dedendum and addendum factors. LOO writes the old side and VOO the new side to the gear
 * set found through HLQG. Set-level values are written first, then each gear is looked up by id.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CALLEMEX
{
    [Description("Change property maintaining tooth proportions args")]
    public sealed class OMM : VNV
    {
        /// <summary>
        /// gearIds, both dedendum lists and both addendum lists are parallel: entry i of each
        /// belongs to the gear with id gearIds[i]. Every list must be at least as long as gearIds,
        /// or indexing throws.
        /// </summary>
        [BJV("GearIds")] private readonly List<int> gearIds;
        [BJV("OldBasicRackDedendumFactors")] private readonly List<Overridable<double>> oldDedendumFactors;

        [BJV("OldBasicRackAddendumFactors")] private readonly List<double> oldAddendumFactors;
        [BJV("NewBasicRackDedendumFactors")] private readonly List<Overridable<double>> newDedendumFactors;
        [BJV("NewBasicRackAddendumFactors")] private readonly List<double> newAddendumFactors;

        [BJV("OldNormalPressureAngle")] private readonly double oldNormalPressureAngle;
        [BJV("NewNormalPressureAngle")] private readonly double newNormalPressureAngle;

        [BJV("OldProfileShiftCoefficient")] private readonly Overridable<double> oldProfileShiftCoefficient;
        [BJV("NewProfileShiftCoefficient")] private readonly Overridable<double> newProfileShiftCoefficient;

        [BJV("OldHelixAngle")] private readonly double oldHelixAngle;
        [BJV("NewHelixAngle")] private readonly double newHelixAngle;

        public OMM() { }

        /// <summary>
        /// The normal module pair goes to the base and is read back in LOO and VOO as WVQG and
        /// YVQG. The lists are stored as given, not copied.
        /// </summary>
        public OMM(DDL design, double oldNormalModule, double newNormalModule, double oldNormalPressureAngle, double newNormalPressureAngle,
            double oldHelixAngle, double newHelixAngle, Overridable<double> oldProfileShiftCoefficient,
            Overridable<double> newProfileShiftCoefficient, IEnumerable<DZU> gears,
            List<Overridable<double>> oldDedendumFactors, List<Overridable<double>> newDedendumFactors,
            List<double> oldAddendumFactors, List<double> newAddendumFactors) : base(design, oldNormalModule, newNormalModule)
        {
            gearIds = gears.Select(gear => gear.HYTT).ToList();
            this.oldDedendumFactors = oldDedendumFactors;
            this.newDedendumFactors = newDedendumFactors;
            this.oldAddendumFactors = oldAddendumFactors;
            this.newAddendumFactors = newAddendumFactors;
            this.oldNormalPressureAngle = oldNormalPressureAngle;
            this.newNormalPressureAngle = newNormalPressureAngle;
            this.oldProfileShiftCoefficient = oldProfileShiftCoefficient;
            this.newProfileShiftCoefficient = newProfileShiftCoefficient;
            this.oldHelixAngle = oldHelixAngle;
            this.newHelixAngle = newHelixAngle;
        }

        public override void LOO(object unmanagedPtr)
        {
            PWU gearSet = HLQG<PWU>(unmanagedPtr);
            gearSet.UBO = WVQG;
            gearSet.JBO = oldNormalPressureAngle;
            gearSet.YYTT.JSFT.WNJT.JOXT = oldProfileShiftCoefficient;
            gearSet.MBO = oldHelixAngle;

            // Dedendum factors are written back as Overridable values, while addendum factors are
            // plain doubles.
            for (int i = 0; i < gearIds.Count; i++)
            {
                var gear = gearSet.GWRT(gearIds[i]);
                gear.RSFT.PPFT.HBHT = oldDedendumFactors[i];
                gear.RSFT.PPFT.ZYHT = oldAddendumFactors[i];
            }
        }

        /// <summary>
        /// Writes the same members as LOO in the same order, using the new values.
        /// </summary>
        public override void VOO(object unmanagedPtr)
        {
            PWU gearSet = HLQG<PWU>(unmanagedPtr);
            gearSet.UBO = YVQG;
            gearSet.JBO = newNormalPressureAngle;
            gearSet.YYTT.JSFT.WNJT.JOXT = newProfileShiftCoefficient;
            gearSet.MBO = newHelixAngle;

            for (int i = 0; i < gearIds.Count; i++)
            {
                var gear = gearSet.GWRT(gearIds[i]);
                gear.RSFT.PPFT.HBHT = newDedendumFactors[i];
                gear.RSFT.PPFT.ZYHT = newAddendumFactors[i];
            }
        }
    }
}
