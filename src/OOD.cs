using System;
using System.Collections.Generic;
using CALLEMEX.MathUtility;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
    /// <summary>
    /// One shaving calculation of a gear with one shaver (new or redressed): the crossed-axis
    /// meshing of the two, the roll-angle range of the gear that the shaver works over, and the
    /// relative forces on a tooth along that range.
    /// </summary>
    public abstract class OOD : HDV
    {
        private const int ForcePoints = 100;

        private readonly CSD gear;
        private readonly ITM meshing;

        // P is the gear, TT the shaver; GT and DT are the start and end diameters of the shaved
        // profile on the gear, UT tells whether the start follows from the shaver tip, MT names it.
        protected OOD(CSD P, GBD TT, double GT, double DT, bool UT, string MT)
        {
            gear = P;
            meshing = new NTM(P, TT, GT, DT, UT);
            Name = MT;
        }

        protected OOD(CSD P, GBD TT, double GT, double DT)
        {
            gear = P;
            meshing = new NTM(P, TT, GT, DT);
        }

        public NTM FUJT => (NTM)meshing;

        /// <summary>
        /// The gear's roll angles at the start and at the end of the shaved profile.
        /// </summary>
        public DoubleRange XUJT => new DoubleRange(RollAngle(meshing.PAXT / 2.0), RollAngle(meshing.NAXT / 2.0));

        /// <summary>
        /// A redressing can be chosen when its meshing with the gear has no errors.
        /// </summary>
        public bool TUJT => !meshing.Status.EHGT;

        public abstract Chart2dDefinition WIV(string P, double TT);

        /// <summary>
        /// The force on one tooth of the flank along the roll angle, as the share 1/n of the mesh
        /// force carried by the n teeth then in contact (TT), else as the number n itself.
        /// </summary>
        public List<UZP> IUJT(bool P, bool TT) => ForceCurve(P, TT, false);

        /// <summary>
        /// The same for the opposite flank, whose contact runs over the profile the other way.
        /// </summary>
        public List<UZP> AUJT(bool P, bool TT) => ForceCurve(P, TT, true);

        private List<UZP> ForceCurve(bool rightFlank, bool relative, bool oppositeFlank)
        {
            var result = new List<UZP>();
            DoubleRange range = XUJT;
            if (XBP.SU(range.Min, range.Max))
            {
                return result;
            }
            // One base pitch of the gear, as a roll angle: 2 pi / z.
            double pitch = 2.0 * Math.PI / Math.Abs(gear.RBO);
            double sign = rightFlank ? -1.0 : 1.0;
            foreach (double rollAngle in range.GriddedValues(ForcePoints, false))
            {
                double position = oppositeFlank ? range.Min + range.Max - rollAngle : rollAngle;
                int teeth = TeethInContact(position, range, pitch);
                double value = relative ? (teeth > 0 ? 1.0 / teeth : double.NaN) : teeth;
                result.Add(new UZP(sign * rollAngle, value));
            }
            return result;
        }

        // The teeth of the flank whose roll angles, one pitch apart, lie in the range at once.
        private static int TeethInContact(double rollAngle, DoubleRange range, double pitch)
        {
            double first = rollAngle - Math.Floor((rollAngle - range.Min) / pitch) * pitch;
            int count = 0;
            for (double angle = first; angle <= range.Max; angle += pitch)
            {
                if (angle >= range.Min)
                {
                    count++;
                }
            }
            return count;
        }

        private double RollAngle(double radius)
        {
            double baseRadius = CGM.GT(gear);
            return Math.Sqrt(radius * radius - baseRadius * baseRadius) / baseRadius;
        }
    }
}
