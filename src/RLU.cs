/*
 * Builds a YGM micro-geometry record for one flank point of a KGM profile, starting from a 3D roll
 * point. KT evaluates at the profile's XNV position. XT derives the position from the angular gap
 * between an end roll point and the helix rotation. Both then go through CreateAt, which either
 * measures a distance normal to the involute or locates the profile point at the start radius and
 * measures an arc there. The flank side mirrors angles and distances.
 */
using System;
using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;

namespace CALLEMEX
{
    public sealed class RLU
    {        
        public static YGM KT(in QZP startRoll, KGM tp, bool leftFlank, MicroGeometryDefinitionMethod microGeometryDefinitionMethod)
        {
            var mg = new RLU(startRoll, tp, leftFlank, microGeometryDefinitionMethod);
            return mg.Create();
        }

        public static YGM XT(in QZP startRoll, in QZP endRoll, KGM tp, bool leftFlank, MicroGeometryDefinitionMethod microGeometryDefinitionMethod)
        {
            var mg = new RLU(startRoll, tp, leftFlank, microGeometryDefinitionMethod);
            return mg.CreateTowards(endRoll);
        }        
                
        public RLU(QZP startRoll, KGM tp, bool leftFlank, MicroGeometryDefinitionMethod microGeometryDefinitionMethod)
        {
            StartRoll = startRoll;
            Profile = tp;
            LeftFlank = leftFlank;
            DefinitionMethod = microGeometryDefinitionMethod;
        }                               
                
        private QZP StartRoll { get; }
        private KGM Profile { get; }
        private bool LeftFlank { get; }
        private MicroGeometryDefinitionMethod DefinitionMethod { get; }

        private double Radius => JZP.YT(StartRoll);
        private double AxialPosition => StartRoll.IOA;

        /// <summary>
        /// Rotation grows linearly with axial position, so a start point at axial position 0 has no
        /// helix rotation.
        /// </summary>
        private double HelixRotation => CGM.AT((EYM)Profile) * AxialPosition;
                        
        private YGM Create()
        {
            return CreateAt(Profile.XNV);
        }
                                                                                                
        private YGM CreateTowards(QZP endRoll)
        {
            var angularHalfToothThickness = CGM.RT((EYM)Profile) / 2;
            // The halving and doubling cancel, so the gap is scaled by the full RT value; for
            // example, a gap of 0.5 with an RT of 0.2 gives 0.1 before the cosine factor.
            var angularDistance = Math.Abs(new UZP(endRoll.ROA, endRoll.QOA).PXET - HelixRotation) * angularHalfToothThickness * 2;
            var position = angularDistance * Math.Cos(((EYM)Profile).MBO);
            return CreateAt(position);
        }

        private YGM CreateAt(double position)
        {
            var baseRadius = CGM.GT((EYM)Profile);
            var rollAngle = CGM.NT(Profile, position);
            var adjustedRollAngle = rollAngle + RollAngleOffset;
            YGM microGeometry;
            if (DefinitionMethod == MicroGeometryDefinitionMethod.NormalToInvolute)
            {
                var arcLength = adjustedRollAngle * baseRadius;
                var tangentLength = Math.Sqrt(KWP.RT(Radius) - KWP.RT(baseRadius));
                // Because tangentLength minus normalDistance equals arcLength, the radius below
                // comes from the arc length and the base radius.
                var normalDistance = tangentLength - arcLength;
                var pointRadius = Math.Sqrt(KWP.RT(tangentLength - normalDistance) + KWP.RT(baseRadius));
                var polarAngle = (adjustedRollAngle - Math.Acos(baseRadius / pointRadius) - rollAngle) * (LeftFlank ? -1 : 1) + Math.PI / 2 - HelixRotation;
                var profilePoint = new QZP(Math.Cos(polarAngle) * pointRadius, Math.Sin(polarAngle) * pointRadius, AxialPosition);
                microGeometry = new YGM(AxialPosition, StartRoll, normalDistance, adjustedRollAngle, profilePoint);
            }
            else
            {
                var profileCurve = CGM.WD(Profile, position);
                var curvePoint = ((GSM)profileCurve).VQ(Radius);
                // Coordinates are swapped into the flank frame, x is mirrored for the left flank,
                // and the start point's axial position is kept.
                var flankPoint = new QZP(LeftFlank ? -curvePoint.QOA : curvePoint.QOA, curvePoint.ROA, StartRoll.IOA);
                var rotatedPoint = JZP.JT(flankPoint, -HelixRotation);
                var arcLength = Radius * (JZP.UG(rotatedPoint) - JZP.UG(StartRoll));
                if (LeftFlank)
                {
                    // Negating the arc keeps its sign consistent with the left-flank mirroring
                    // applied above.
                    arcLength = -arcLength;
                }
                microGeometry = new YGM(AxialPosition, StartRoll, arcLength, adjustedRollAngle, rotatedPoint);
            }
            return microGeometry;
        }
                                
        private double RollAngleOffset              
        {
            get
            {
                // Atan only covers a half-turn, so the sign of QOA picks the half-plane; a QOA of
                // 0 falls to -1, and the division then gives an infinite Atan argument.
                var sign = StartRoll.QOA > 0 ? 1 : -1;
                var pressureAngle = Math.Acos(CGM.GT((EYM)Profile) / Radius);
                var polarAngle = -Math.Atan(StartRoll.ROA / StartRoll.QOA) + Math.PI / 2 * sign - HelixRotation;
                // Example: QOA = ROA = 1 with no helix rotation gives polarAngle = -π/4 + π/2 =
                // π/4, which is added to the pressure angle for the left flank and subtracted for
                // the right.
                var rollAngleOffset = pressureAngle + (LeftFlank ? polarAngle : -polarAngle);
                return rollAngleOffset;
            }
        }
    }
}
