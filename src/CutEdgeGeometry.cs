/*
 * Computes five profile values (offset, projection, height, length, angle) for a cutting edge from
 * a shared set of static parameters. SetParameters must run first, because every other method
 * reads the stored fields. Each Calculate method sets width, derives a target distance from
 * triangle relations, then runs an outer search over a rotation that repeatedly calls inner
 * searches over a left and a right angle. Each inner search is driven by an Evaluate method that
 * returns a curvature residual, and every Solve method uses the same scheme: step from a start
 * value until the residual changes sign, then refine by false position. Results come back through
 * ref parameters.
 */
using System;

namespace CALLEMEX
{
    /// <summary>
    /// All state is static, so every call reads and overwrites the same fields, and solvers pass
    /// intermediate points, pivots and curvatures to each other through ref parameters rather than
    /// return values.
    /// </summary>
    public static class CutEdgeGeometry
    {

        /// <summary>
        /// Working width read by every evaluator; CalculateLeftProfile sets it to baseWidth and
        /// CalculateRightProfile to baseWidth - 0.04, so an evaluator called on its own uses
        /// whichever value was set last.
        /// </summary>
        private static double width;
        /// <summary>
        /// Set only by SetParameters; the angles feed Math.Sin, Math.Cos and Math.Tan directly, so
        /// they are in radians.
        /// </summary>
        private static double baseWidth, radius, radialOffset, depth, leftFilletRadius, rightFilletRadius, mateRadius, mateOffset, clearance, leftTipRadius, rightTipRadius, leftArcLength, rightArcLength, leftAngle, rightAngle, pitchAngle, tiltAngle, skewAngle;
        /// <summary>
        /// Filled in by SetParameters, so it stays 0 until that method has run.
        /// </summary>
        private static double pi;
        /// <summary>
        /// Stores the arguments unchanged, with no range checks, and computes pi as 4·atan(1),
        /// which equals π; call it before either Calculate method, since everything else reads
        /// these fields.
        /// </summary>
        public static void SetParameters(double baseWidth, double radius, double radialOffset, double depth, double leftFilletRadius, double rightFilletRadius, double mateRadius, double mateOffset, double clearance, double leftTipRadius, double rightTipRadius, double leftArcLength, double rightArcLength, double leftAngle, double rightAngle, double pitchAngle, double tiltAngle, double skewAngle)
        {
            CutEdgeGeometry.baseWidth = baseWidth; CutEdgeGeometry.radius = radius; CutEdgeGeometry.radialOffset = radialOffset; CutEdgeGeometry.depth = depth; CutEdgeGeometry.leftFilletRadius = leftFilletRadius; CutEdgeGeometry.rightFilletRadius = rightFilletRadius; CutEdgeGeometry.mateRadius = mateRadius; CutEdgeGeometry.mateOffset = mateOffset; CutEdgeGeometry.clearance = clearance; CutEdgeGeometry.leftTipRadius = leftTipRadius; CutEdgeGeometry.rightTipRadius = rightTipRadius; CutEdgeGeometry.leftArcLength = leftArcLength; CutEdgeGeometry.rightArcLength = rightArcLength; CutEdgeGeometry.leftAngle = leftAngle; CutEdgeGeometry.rightAngle = rightAngle; CutEdgeGeometry.pitchAngle = pitchAngle; CutEdgeGeometry.tiltAngle = tiltAngle; CutEdgeGeometry.skewAngle = skewAngle; pi = 4.0 * Math.Atan(1);
        }
        /// <summary>
        /// Left-side profile: finds a contact point at a target distance from the origin, solves
        /// for the rotation that balances the left and right curvatures, then turns the pivot,
        /// rotation and left fillet point into the five outputs.
        /// </summary>
        public static void CalculateLeftProfile(ref double offset, ref double projection, ref double height, ref double length, ref double angle)
        {
            width = baseWidth;
            // halfSpan shrinks with tilt: radius 10 and tilt 0 give 5. The other locals are filled
            // in by SolveRotation.
            double rotation = 0.0; double pivotX = 0.0; double pivotY = 0.0; double leftArcAngle = 0.0; double rightArcAngle = 0.0; double curvature = 0.0; double halfSpan = 0.5 * radius * Math.Cos(tiltAngle); double mateReach = mateRadius + mateOffset;
            // Length of the vector (mateRadius + halfSpan·cos tilt, halfSpan·sin tilt); with tilt
            // 0 it is simply mateRadius + halfSpan.
            double mateDistance = Math.Sqrt((mateRadius + halfSpan * Math.Cos(tiltAngle)) * (mateRadius + halfSpan * Math.Cos(tiltAngle)) + halfSpan * halfSpan * Math.Sin(tiltAngle) * Math.Sin(tiltAngle));
            // centreAngle uses the law of cosines for the angle between sides halfSpan and
            // pitchDistance opposite side radius. With radius 10 and tilt 0, halfSpan =
            // pitchDistance = 5, and the cosine is (25+25-100)/50 = -1, giving π; arguments
            // outside [-1, 1] make Math.Acos return NaN, which then spreads to every output.
            double pitchDistance = Math.Sqrt((radius - halfSpan * Math.Cos(tiltAngle)) * (radius - halfSpan * Math.Cos(tiltAngle)) + halfSpan * halfSpan * Math.Sin(tiltAngle) * Math.Sin(tiltAngle)); double centreAngle = Math.Acos((halfSpan * halfSpan + pitchDistance * pitchDistance - radius * radius) / (2.0 * halfSpan * pitchDistance));
            // arcAngle converts the arc length to an angle on a circle of radius halfSpan (length
            // 1 over halfSpan 5 gives 0.2 rad), and chord is the third side of the triangle with
            // sides pitchDistance and halfSpan enclosing sweepAngle.
            double mateAngle = Math.Acos((halfSpan * halfSpan + mateDistance * mateDistance - mateReach * mateReach) / (2.0 * halfSpan * mateDistance)) - Math.Acos((halfSpan * halfSpan + mateDistance * mateDistance - mateRadius * mateRadius) / (2.0 * halfSpan * mateDistance)); double arcAngle = leftArcLength / halfSpan; double sweepAngle = centreAngle - mateAngle + arcAngle; double chord = Math.Sqrt(pitchDistance * pitchDistance + halfSpan * halfSpan - 2.0 * pitchDistance * halfSpan * Math.Cos(sweepAngle));
            // Coefficients of d² + linearTerm·d + constantTerm = 0, obtained by expanding
            // |(width/2 + d·sin leftAngle, radius - depth + d·cos leftAngle)|² = chord², i.e. the
            // point at distance d along the flank line whose distance from the origin equals
            // chord.
            double linearTerm = width * Math.Sin(leftAngle) + 2.0 * (radius - depth) * Math.Cos(leftAngle); double constantTerm = 0.25 * width * width + (radius - depth) * (radius - depth) - chord * chord;
            // Despite its name, discriminant already holds the square root; only the larger root
            // is taken, and a negative value under the root gives NaN. The contact point is that
            // root's position along the flank line.
            double discriminant = Math.Sqrt(linearTerm * linearTerm - 4.0 * constantTerm); double distance = 0.5 * (-linearTerm + discriminant); double contactX = 0.5 * width + distance * Math.Sin(leftAngle); double contactY = radius - depth + distance * Math.Cos(leftAngle);
            // SolveRotation fills rotation, the pivot, both fillet angles and curvature. The
            // fillet point then uses a circle of radius leftFilletRadius whose centre sits at
            // (width/2 - r·tan(π/4 - leftAngle/2), radius - depth + r), so angle 0 gives the
            // lowest point of that circle.
            SolveRotation(ref rotation, ref contactX, ref contactY, ref pivotX, ref pivotY, ref leftArcAngle, ref rightArcAngle, ref curvature); double arcX = 0.5 * width - leftFilletRadius * Math.Tan(0.25 * pi - 0.5 * leftAngle) + leftFilletRadius * Math.Sin(leftArcAngle);
            double arcY = radius - depth + leftFilletRadius - leftFilletRadius * Math.Cos(leftArcAngle);
            // Distance of the pivot from the origin, less radius stretched by the rotation; with
            // rotation 0 this is |pivot| - radius.
            offset = Math.Sqrt(pivotX * pivotX + pivotY * pivotY) - radius / Math.Cos(rotation);
            // height equals arcDistance·sin(arcRotation), because the cosine and tangent factors
            // cancel to a sine; arcY of 0 would make the Atan argument infinite.
            double arcDistance = Math.Sqrt(arcX * arcX + arcY * arcY); double arcRotation = rotation - Math.Atan(arcX / arcY); double arcProjection = arcDistance * Math.Cos(arcRotation); height = arcProjection * Math.Tan(arcRotation);
            // length is the remaining leg of a right triangle whose hypotenuse is the
            // pivot-to-fillet distance and whose other leg is height, so projection =
            // height²/length. Both angle and length depend on the final pivot from the last
            // evaluation in SolveRotation.
            length = Math.Sqrt((pivotX - arcX) * (pivotX - arcX) + (pivotY - arcY) * (pivotY - arcY) - height * height); projection = height * height / length; angle = Math.Atan((contactY - pivotY) / (pivotX - contactX)) - rotation;
        }
        /// <summary>
        /// Finds the left fillet angle at which the path and fillet curvatures from EvaluateLeftArc
        /// agree, for a fixed rotation and contact point. It marches from 1 rad until the residual
        /// changes sign, then refines by false position; the last evaluation leaves the pivot and
        /// curvature in the ref parameters.
        /// </summary>
        public static void SolveLeftArcAngle(ref double rotation, ref double pointX, ref double pointY, ref double pivotX, ref double pivotY, ref double arcAngle, ref double curvature)
        {
            double lower, upper, lowerValue, upperValue;
            // The start value of 1 rad and step unit are fixed, so the result depends on which
            // sign change the march meets first from there.
            double step = 1.0; arcAngle = 1.0; double residual = 0.0;
            EvaluateLeftArc(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref arcAngle, ref curvature, ref residual); double current = residual;
            // An initial residual already under 1e-7 ends the search at 1 rad.
            if (!(Math.Abs(residual) < 1e-7))
            {
                while (true)
                {
                    // Each trial moves by 0.01 rad times step, where step carries both the
                    // direction and the growth.
                    arcAngle = arcAngle + step * 0.01; EvaluateLeftArc(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref arcAngle, ref curvature, ref current);
                    if (Math.Abs(current) < 1e-7) { return; }
                    // When the new residual has the same sign and is no larger, it becomes the
                    // reference and the march keeps its direction.
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { residual = current; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { continue; }
                    // A same-sign residual that grew means the march is heading away from the
                    // root, so it reverses and grows by 1.2: step goes 1, -1.2, 1.44, so a trial
                    // at 1.01 is followed by one at 0.998. The reference residual is not updated
                    // here.
                    if (current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual)) { step = -1.2 * step; }
                    // Exits only on a sign change against the reference, or on a NaN, since every
                    // comparison with NaN is false.
                    if (!(current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual))) { break; }
                }
                // The bracket is the current point and the point one step back; lowerValue is the
                // reference residual rather than a fresh evaluation at lower.
                upper = arcAngle; lower = arcAngle - step * 0.01; lowerValue = residual; upperValue = current;
                while (true)
                {
                    // False position step: with upper 1.02 (value -0.1) and lower 1.01 (value
                    // 0.3), the new angle is 1.02 - (-0.1)(0.01)/(-0.4) = 1.0175, where the
                    // straight line through the two samples crosses zero.
                    arcAngle = upper - upperValue * (upper - lower) / (upperValue - lowerValue);
                    EvaluateLeftArc(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref arcAngle, ref curvature, ref current);
                    // The width test divides by the fillet radius, so it stops when the bracket
                    // spans an arc of 1e-5 along the fillet; a zero radius makes the limit
                    // infinite, so the loop ends after one step.
                    if (Math.Abs(current) < 1e-7 || Math.Abs(upper - lower) < 1e-5 / leftFilletRadius)
                    {
                        break;
                    }
                    // The reference residual keeps the sign of the lower side, so a result of
                    // opposite sign replaces upper and a same-sign one replaces lower.
                    if (current * residual < 0.0)
                    {
                        upper = arcAngle;
                        upperValue = current;
                    }
                    else if (current * residual > 0.0)
                    {
                        lower = arcAngle;
                        lowerValue = current;
                    }
                    else
                    {
                        // A residual of exactly 0 is a root, so the loop stops.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Places the pivot on the ray at angle rotation from the y axis, along the left flank
        /// direction through the contact point, then compares two curvatures at the fillet point
        /// for the given arcAngle. It returns their mean in curvature and their difference in
        /// residual.
        /// </summary>
        public static void EvaluateLeftArc(ref double rotation, ref double pointX, ref double pointY, ref double pivotX, ref double pivotY, ref double arcAngle, ref double curvature, ref double residual)
        {
            double sinRotation = Math.Sin(rotation); double cosRotation = Math.Cos(rotation); double sinAngle = Math.Sin(leftAngle); double cosAngle = Math.Cos(leftAngle);
            // Solves for the distance along (cos leftAngle, -sin leftAngle) at which pivotX =
            // pivotY·tan(rotation). With rotation 0 it is -pointX/cos leftAngle, which puts the
            // pivot on the y axis; a rotation with zero cosine divides by zero.
            double distance = (pointY * sinRotation / cosRotation - pointX) / (cosAngle + sinRotation / cosRotation * sinAngle);
            pivotX = pointX + distance * cosAngle;
            // The fillet point uses the same circle as in CalculateLeftProfile, so the two must
            // stay in step.
            pivotY = pointY - distance * sinAngle; double arcX = 0.5 * width - leftFilletRadius * Math.Tan(0.25 * pi - 0.5 * leftAngle) + leftFilletRadius * Math.Sin(arcAngle);
            double arcY = radius - depth + leftFilletRadius - leftFilletRadius * Math.Cos(arcAngle); double cosArc = Math.Cos(arcAngle); double sinArc = Math.Sin(arcAngle);
            // along and across are the components of the pivot-to-fillet vector in the frame
            // turned by rotation.
            double along = -(arcX - pivotX) * cosRotation + (arcY - pivotY) * sinRotation; double across = -(arcX - pivotX) * sinRotation - (arcY - pivotY) * cosRotation;
            // Curvature of the path seen from the pivot: across/along², which becomes infinite
            // when along is 0.
            double pathCurvature = across / (along * along);
            // The numerator reduces to -sin(arcAngle + rotation) and the later denominator to
            // -cos(arcAngle + rotation), so this term equals 0.5·tan(arcAngle + rotation)/along.
            double arcCurvature = -cosArc * sinRotation - sinArc * cosRotation;
            arcCurvature = 0.5 * arcCurvature / along;
            arcCurvature = arcCurvature / (-cosArc * cosRotation + sinArc * sinRotation);
            // A residual of 0 means the two curvatures match, in which case curvature equals
            // either one.
            curvature = 0.5 * (pathCurvature + arcCurvature); residual = pathCurvature - arcCurvature;
        }

        /// <summary>
        /// Outer search over rotation. At each trial it solves the left fillet angle first, then
        /// the right fillet angle against the left curvature, and drives the difference between the
        /// right path curvature and the left curvature to zero using the same
        /// march-then-false-position scheme.
        /// </summary>
        public static void SolveRotation(ref double rotation, ref double pointX, ref double pointY, ref double pivotX, ref double pivotY, ref double leftArcAngle, ref double rightArcAngle, ref double curvature)
        {
            double step = 1.0; double pathCurvature = 0.0; double rightCurvature = 0.0;
            // Starts at half the pitch angle; all rotation steps are also scaled by pitchAngle.
            rotation = 0.5 * pitchAngle;
            // The order matters: SolveLeftArcAngle sets the pivot and curvature, and
            // EvaluateRightArc reads both without recomputing them.
            SolveLeftArcAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref leftArcAngle, ref curvature);
            SolveRightArcAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref rightArcAngle, ref curvature, ref pathCurvature, ref rightCurvature);
            double residual = pathCurvature - curvature; double current = residual;
            if (!(Math.Abs(residual) < 1e-7))
            {
                while (true)
                {
                    // Step of 1% of pitchAngle, with the same reverse-and-grow rule as the inner
                    // solvers.
                    rotation = rotation + step * 0.01 * pitchAngle;
                    SolveLeftArcAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref leftArcAngle, ref curvature);
                    SolveRightArcAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref rightArcAngle, ref curvature, ref pathCurvature, ref rightCurvature);
                    current = pathCurvature - curvature;
                    if (Math.Abs(current) < 1e-7) { return; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { residual = current; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { continue; }
                    if (current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual)) { step = -1.2 * step; }
                    if (!(current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual))) { break; }
                }
                // The lower bound is one scaled step back, and its value is the reference
                // residual.
                double upper = rotation; double lower = rotation - step * 0.01 * pitchAngle; double lowerValue = residual; double upperValue = current;
                while (true)
                {
                    rotation = upper - upperValue * (upper - lower) / (upperValue - lowerValue);
                    SolveLeftArcAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref leftArcAngle, ref curvature);
                    SolveRightArcAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref rightArcAngle, ref curvature, ref pathCurvature, ref rightCurvature);
                    current = pathCurvature - curvature;
                    // The width limit of 1e-5/radius is a rotation whose arc at radius spans 1e-5.
                    if (Math.Abs(current) < 1e-7 || Math.Abs(upper - lower) < 1e-5 / radius)
                    {
                        break;
                    }
                    if (current * residual < 0.0)
                    {
                        upper = rotation;
                        upperValue = current;
                    }
                    else if (current * residual > 0.0)
                    {
                        lower = rotation;
                        lowerValue = current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Finds the right fillet angle at which that fillet's curvature equals the incoming
        /// curvature from the left side. Here curvature is an input target and is not changed;
        /// pathCurvature and arcCurvature come from the last evaluation.
        /// </summary>
        public static void SolveRightArcAngle(ref double rotation, ref double pointX, ref double pointY, ref double pivotX, ref double pivotY, ref double arcAngle, ref double curvature, ref double pathCurvature, ref double arcCurvature)
        {
            // The search starts at 1 rad, as on the left side.
            double current = 0.0; double residual = 0.0; double lowerValue = 0.0; double upperValue = 0.0; double lower = 0.0; double upper = 0.0; double step = 1.0; arcAngle = 1.0;
            EvaluateRightArc(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref arcAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref residual);
            current = residual;
            if (!(Math.Abs(residual) < 1e-7))
            {
                while (true)
                {
                    arcAngle = arcAngle + step * 0.01;
                    EvaluateRightArc(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref arcAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref current);
                    if (Math.Abs(current) < 1e-7) { return; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { residual = current; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { continue; }
                    if (current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual)) { step = -1.2 * step; }
                    if (!(current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual))) { break; }
                }
                upper = arcAngle; lower = arcAngle - step * 0.01; lowerValue = residual; upperValue = current;
                while (true)
                {
                    arcAngle = upper - upperValue * (upper - lower) / (upperValue - lowerValue);
                    EvaluateRightArc(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref arcAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref current);
                    // The angle tolerance scales with rightFilletRadius, as the left solver scales
                    // with leftFilletRadius.
                    if (Math.Abs(current) < 1e-7 || Math.Abs(upper - lower) < 1e-5 / rightFilletRadius)
                    {
                        break;
                    }
                    if (current * residual < 0.0)
                    {
                        upper = arcAngle;
                        upperValue = current;
                    }
                    else if (current * residual > 0.0)
                    {
                        lower = arcAngle;
                        lowerValue = current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Evaluates the right fillet in a frame turned by pitchAngle, using the pivot already set
        /// by the left solver. The residual is this fillet's curvature against the target
        /// curvature, and pathCurvature is the path curvature seen from that pivot.
        /// </summary>
        public static void EvaluateRightArc(ref double rotation, ref double pointX, ref double pointY, ref double pivotX, ref double pivotY, ref double arcAngle, ref double curvature, ref double pathCurvature, ref double arcCurvature, ref double residual)
        {
            double sinPitch = Math.Sin(pitchAngle); double cosPitch = Math.Cos(pitchAngle); double sinRotation = Math.Sin(rotation); double cosRotation = Math.Cos(rotation);
            // The base point is mirrored from the left fillet: at arc angle 0, x is -width/2 +
            // r·tan(π/4 + rightAngle/2) and y is radius - depth. It is then rotated by pitchAngle.
            double arcX = (-0.5 * width + rightFilletRadius * Math.Tan(0.25 * pi + 0.5 * rightAngle) - rightFilletRadius * Math.Sin(arcAngle)) * cosPitch + (radius - depth + rightFilletRadius - rightFilletRadius * Math.Cos(arcAngle)) * sinPitch;
            double arcY = -(-0.5 * width + rightFilletRadius * Math.Tan(0.25 * pi + 0.5 * rightAngle) - rightFilletRadius * Math.Sin(arcAngle)) * sinPitch + (radius - depth + rightFilletRadius - rightFilletRadius * Math.Cos(arcAngle)) * cosPitch;
            // With normal (-cos(a+p), sin(a+p)), the numerator reduces to sin(rotation - a - p)
            // and the denominator to cos(rotation - a - p), so arcCurvature = 0.5·tan(rotation - a
            // - p)/along.
            double normalX = -Math.Cos(arcAngle + pitchAngle); double normalY = Math.Sin(arcAngle + pitchAngle); arcCurvature = -normalX * sinRotation - normalY * cosRotation; arcCurvature = 0.5 * arcCurvature / (-(arcX - pivotX) * cosRotation + (arcY - pivotY) * sinRotation); arcCurvature = arcCurvature / (-normalX * cosRotation + normalY * sinRotation);
            // Dividing twice by the same along term gives across/along², matching the left
            // evaluator's path curvature.
            residual = arcCurvature - curvature; pathCurvature = -(arcX - pivotX) * sinRotation - (arcY - pivotY) * cosRotation; pathCurvature = pathCurvature / (-(arcX - pivotX) * cosRotation + (arcY - pivotY) * sinRotation); pathCurvature = pathCurvature / (-(arcX - pivotX) * cosRotation + (arcY - pivotY) * sinRotation);
        } 
        /// <summary>
        /// Right-side profile: rolls a straight flank and tip round the mating radius, finds the
        /// flank point at a target distance, solves for the rotation that balances the left and
        /// right tip curvatures, then derives the five outputs from the pivot and the left tip
        /// point.
        /// </summary>
        public static void CalculateRightProfile(ref double offset, ref double projection, ref double height, ref double length, ref double angle)
        {
            // The working width is 0.04 narrower than on the left, and every evaluator called
            // below reads it.
            double rotation = 0.0; double pivotX = 0.0; double pivotY = 0.0; width = baseWidth - 0.04; double halfSpan = 0.5 * radius * Math.Cos(tiltAngle); double reach = radius + radialOffset; double mateDistance = Math.Sqrt((mateRadius + halfSpan * Math.Cos(tiltAngle)) * (mateRadius + halfSpan * Math.Cos(tiltAngle)) + halfSpan * halfSpan * Math.Sin(tiltAngle) * Math.Sin(tiltAngle)); double pitchDistance = Math.Sqrt((radius - halfSpan * Math.Cos(tiltAngle)) * (radius - halfSpan * Math.Cos(tiltAngle)) + halfSpan * halfSpan * Math.Sin(tiltAngle) * Math.Sin(tiltAngle)); double arcAngle = rightArcLength / halfSpan;
            // reachAngle and mateAngle come from the law of cosines, and targetDistance is the
            // third side from mateDistance and halfSpan enclosing sweepAngle. SolveContactDepth
            // then finds the flank point at that distance; its point and rolled normal are copied
            // and passed on as the contact point and tangent for SolveTipRotation.
            double reachAngle = Math.Acos((halfSpan * halfSpan + pitchDistance * pitchDistance - reach * reach) / (2.0 * halfSpan * pitchDistance)); double mateAngle = Math.Acos((pitchDistance * pitchDistance + mateDistance * mateDistance - (radius + mateRadius) * (radius + mateRadius)) / (2.0 * pitchDistance * mateDistance)); double sweepAngle = arcAngle - reachAngle + mateAngle; double targetDistance = Math.Sqrt(mateDistance * mateDistance + halfSpan * halfSpan - 2.0 * mateDistance * halfSpan * Math.Cos(sweepAngle)); double travel = 0.0; double flankX = 0.0; double flankY = 0.0; double directionX = 0.0; double directionY = 0.0; SolveContactDepth(ref travel, ref targetDistance, ref flankX, ref flankY, ref directionX, ref directionY); double pointX = flankX; double pointY = flankY; double tangentX = directionX; double tangentY = directionY; double leftTipAngle = 0.0; double rightTipAngle = 0.0; double tipCurvature = 0.0; double leftTipX = 0.0; double leftTipY = 0.0; double rightTipX = 0.0; double rightTipY = 0.0; SolveTipRotation(ref rotation, ref pointX, ref pointY, ref tangentX, ref tangentY, ref pivotX, ref pivotY, ref leftTipAngle, ref rightTipAngle, ref tipCurvature, ref leftTipX, ref leftTipY, ref rightTipX, ref rightTipY);
            // offset here subtracts mateRadius rather than radius; height, length and projection
            // follow the same right-triangle steps as the left profile, using the left tip point
            // as the reference.
            offset = Math.Sqrt(pivotX * pivotX + pivotY * pivotY) - mateRadius / Math.Cos(rotation); double tipDistance = Math.Sqrt(leftTipX * leftTipX + leftTipY * leftTipY); double tipRotation = rotation - Math.Atan(leftTipX / leftTipY); double tipProjection = tipDistance * Math.Cos(tipRotation); height = tipProjection * Math.Tan(tipRotation); length = Math.Sqrt((pivotX - leftTipX) * (pivotX - leftTipX) + (pivotY - leftTipY) * (pivotY - leftTipY) - height * height); projection = height * height / length; angle = Math.Atan((pointY - pivotY) / (pivotX - pointX)) - rotation;
        } 
        /// <summary>
        /// Outer search over rotation for the tip: at each trial it solves the left tip angle, then
        /// the right tip angle against the left curvature, and zeroes the difference between the
        /// right path curvature and the left curvature.
        /// </summary>
        public static void SolveTipRotation(ref double rotation, ref double pointX, ref double pointY, ref double tangentX, ref double tangentY, ref double pivotX, ref double pivotY, ref double leftTipAngle, ref double rightTipAngle, ref double curvature, ref double leftTipX, ref double leftTipY, ref double rightTipX, ref double rightTipY)
        {
            double current = 0.0; double residual = 0.0; double lowerValue = 0.0; double upperValue = 0.0; double lower = 0.0; double upper = 0.0; double pathCurvature = 0.0; double arcCurvature = 0.0; double step = 1.0;
            // Starts at 0 with unscaled 0.01 rad steps, unlike SolveRotation, which starts and
            // steps relative to pitchAngle.
            rotation = 0.0;
            // The left solve must come first, since EvaluateRightTip reuses its pivot and
            // curvature.
            SolveLeftTipAngle(ref rotation, ref pointX, ref pointY, ref tangentX, ref tangentY, ref pivotX, ref pivotY, ref leftTipAngle, ref curvature, ref leftTipX, ref leftTipY);
            SolveRightTipAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref rightTipAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref rightTipX, ref rightTipY);
            residual = pathCurvature - curvature;
            current = residual;
            if (!(Math.Abs(residual) < 1e-7))
            {
                while (true)
                {
                    rotation = rotation + step * 0.01;
                    SolveLeftTipAngle(ref rotation, ref pointX, ref pointY, ref tangentX, ref tangentY, ref pivotX, ref pivotY, ref leftTipAngle, ref curvature, ref leftTipX, ref leftTipY);
                    SolveRightTipAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref rightTipAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref rightTipX, ref rightTipY);
                    current = pathCurvature - curvature;
                    if (Math.Abs(current) < 1e-7) { return; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { residual = current; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { continue; }
                    if (current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual)) { step = -1.2 * step; }
                    if (!(current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual))) { break; }
                }
                upper = rotation; lower = rotation - step * 0.01; lowerValue = residual; upperValue = current;
                while (true)
                {
                    rotation = upper - upperValue * (upper - lower) / (upperValue - lowerValue);
                    SolveLeftTipAngle(ref rotation, ref pointX, ref pointY, ref tangentX, ref tangentY, ref pivotX, ref pivotY, ref leftTipAngle, ref curvature, ref leftTipX, ref leftTipY);
                    SolveRightTipAngle(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref rightTipAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref rightTipX, ref rightTipY);
                    current = pathCurvature - curvature;
                    // The rotation tolerance is 1e-5 of arc at mateRadius.
                    if (Math.Abs(current) < 1e-7 || Math.Abs(upper - lower) < 1e-5 / mateRadius)
                    {
                        break;
                    }
                    if (current * residual < 0.0)
                    {
                        upper = rotation;
                        upperValue = current;
                    }
                    else if (current * residual > 0.0)
                    {
                        lower = rotation;
                        lowerValue = current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the pivot from the contact point and tangent, builds the left tip circle point for
        /// tipAngle, rolls it round the mating pitch circle through the skew frame, and compares
        /// the path and tip curvatures at the rolled point, as EvaluateLeftArc does.
        /// </summary>
        public static void EvaluateLeftTip(ref double rotation, ref double pointX, ref double pointY, ref double tangentX, ref double tangentY, ref double pivotX, ref double pivotY, ref double tipAngle, ref double curvature, ref double residual, ref double tipX, ref double tipY)
        {
            // The tangent angle comes from Atan of a ratio, which lies in (-π/2, π/2), so a
            // direction and its opposite give the same angle. The pivot then lies on the ray at
            // angle rotation, as in EvaluateLeftArc.
            double sinRotation = Math.Sin(rotation); double cosRotation = Math.Cos(rotation); double tangentAngle = Math.Atan(tangentX / tangentY); double sinTangent = Math.Sin(tangentAngle); double cosTangent = Math.Cos(tangentAngle); double distance = (pointY * sinRotation / cosRotation - pointX) / (cosTangent + sinRotation * sinTangent / cosRotation);
            pivotX = pointX + distance * cosTangent; pivotY = pointY - distance * sinTangent;
            // The tip circle has radius leftTipRadius, centred beyond the flank's end at depth +
            // clearance; its inward normal at tipAngle is (-cos, -sin).
            double cutterX = 0.5 * width + (depth + clearance) * Math.Tan(leftAngle) + leftTipRadius * Math.Tan(0.25 * pi - 0.5 * leftAngle) - leftTipRadius * Math.Sin(tipAngle); double cutterY = radius + clearance - leftTipRadius + leftTipRadius * Math.Cos(tipAngle); double normalX = -Math.Cos(tipAngle); double normalY = -Math.Sin(tipAngle); double sinSkew = Math.Sin(skewAngle); double cosSkew = Math.Cos(skewAngle);
            // The x shift by radius·tan(skew), followed by rotation through the skew angle, puts
            // the point into the skew frame; with skew 0 both are identities and the pitch radii
            // equal radius and mateRadius.
            double skewedX = (cutterX + radius * sinSkew / cosSkew) * cosSkew - cutterY * sinSkew; double skewedY = (cutterX + radius * sinSkew / cosSkew) * sinSkew + cutterY * cosSkew; double skewedNormalX = normalX * cosSkew - normalY * sinSkew; double skewedNormalY = normalX * sinSkew + normalY * cosSkew; double pitchRadius = radius / cosSkew; double matePitchRadius = mateRadius / cosSkew;
            // rollAngle is the angle whose cosine is the point's projection on the normal over
            // pitchRadius; a projection larger than pitchRadius makes it NaN.
            double normalAngle = Math.Atan(skewedNormalY / skewedNormalX); double rollAngle = Math.Acos((skewedX * Math.Cos(normalAngle) + skewedY * Math.Sin(normalAngle)) / pitchRadius);
            // The rotations are in the ratio of the pitch radii, as in rolling without slip:
            // gearAngle 0.2 with pitch radii 10 and 20 gives mateAngle 0.1.
            double gearAngle = 0.5 * pi - normalAngle - rollAngle; double mateAngle = gearAngle * pitchRadius / matePitchRadius; double sinGear = Math.Sin(gearAngle); double cosGear = Math.Cos(gearAngle); double sinMate = Math.Sin(mateAngle); double cosMate = Math.Cos(mateAngle);
            // The point is rotated by gearAngle, shifted down by the sum of pitch radii, then
            // rotated by mateAngle with x flipped, into the mating frame.
            double rolledX = -(skewedX * cosGear - skewedY * sinGear) * cosMate + (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * sinMate; double rolledY = -(skewedX * cosGear - skewedY * sinGear) * sinMate - (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * cosMate;
            // The normal gets the same rotations but no shift, since it is a direction.
            double rolledNormalX = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * cosMate + (skewedNormalX * sinGear + skewedNormalY * cosGear) * sinMate; double rolledNormalY = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * sinMate - (skewedNormalX * sinGear + skewedNormalY * cosGear) * cosMate;
            // The skew transform is undone, with an x shift of mateRadius·tan(skew) for the mating
            // side.
            tipX = rolledX * cosSkew + rolledY * sinSkew - mateRadius * sinSkew / cosSkew; tipY = -rolledX * sinSkew + rolledY * cosSkew; double tipNormalX = rolledNormalX * cosSkew + rolledNormalY * sinSkew; double tipNormalY = -rolledNormalX * sinSkew + rolledNormalY * cosSkew; double along = -(tipX - pivotX) * cosRotation + (tipY - pivotY) * sinRotation;
            // The curvature terms use the same formulas as EvaluateLeftArc, but with the rolled
            // tip normal in place of the fillet angle.
            double across = -(tipX - pivotX) * sinRotation - (tipY - pivotY) * cosRotation; double pathCurvature = across / (along * along); double arcCurvature = -tipNormalX * sinRotation - tipNormalY * cosRotation; arcCurvature = 0.5 * arcCurvature / along; arcCurvature = arcCurvature / (-tipNormalX * cosRotation + tipNormalY * sinRotation);
            curvature = 0.5 * (pathCurvature + arcCurvature); residual = pathCurvature - arcCurvature;
        }

        /// <summary>
        /// Finds the left tip angle at which the path and tip curvatures agree for a fixed
        /// rotation; the last evaluation leaves the pivot, curvature and rolled tip point in the
        /// ref parameters.
        /// </summary>
        public static void SolveLeftTipAngle(ref double rotation, ref double pointX, ref double pointY, ref double tangentX, ref double tangentY, ref double pivotX, ref double pivotY, ref double tipAngle, ref double curvature, ref double tipX, ref double tipY)
        {
            double residual = 0.0; double lowerValue = 0.0; double upperValue = 0.0; double lower = 0.0; double upper = 0.0; double step = 1.0; tipAngle = 1.0;
            EvaluateLeftTip(ref rotation, ref pointX, ref pointY, ref tangentX, ref tangentY, ref pivotX, ref pivotY, ref tipAngle, ref curvature, ref residual, ref tipX, ref tipY);
            double current = residual;
            if (!(Math.Abs(residual) < 1e-7))
            {
                while (true)
                {
                    tipAngle = tipAngle + step * 0.01;
                    EvaluateLeftTip(ref rotation, ref pointX, ref pointY, ref tangentX, ref tangentY, ref pivotX, ref pivotY, ref tipAngle, ref curvature, ref current, ref tipX, ref tipY);
                    if (Math.Abs(current) < 1e-7) { return; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { residual = current; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { continue; }
                    if (current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual)) { step = -1.2 * step; }
                    if (!(current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual))) { break; }
                }
                upper = tipAngle; lower = tipAngle - step * 0.01; lowerValue = residual; upperValue = current;
                while (true)
                {
                    tipAngle = upper - upperValue * (upper - lower) / (upperValue - lowerValue);
                    EvaluateLeftTip(ref rotation, ref pointX, ref pointY, ref tangentX, ref tangentY, ref pivotX, ref pivotY, ref tipAngle, ref curvature, ref current, ref tipX, ref tipY);
                    // The angle tolerance is 1e-5 of arc on the left tip radius.
                    if (Math.Abs(current) < 1e-7 || Math.Abs(upper - lower) < 1e-5 / leftTipRadius)
                    {
                        break;
                    }
                    if (current * residual < 0.0)
                    {
                        upper = tipAngle;
                        upperValue = current;
                    }
                    else if (current * residual > 0.0)
                    {
                        lower = tipAngle;
                        lowerValue = current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Finds how far along the straight flank the rolled point lies at targetDistance from the
        /// origin; the residual is |point| - targetDistance.
        /// </summary>
        public static void SolveContactDepth(ref double travel, ref double targetDistance, ref double pointX, ref double pointY, ref double directionX, ref double directionY)
        {
            double upper = 0.0; double lower = 0.0; double lowerValue = 0.0; double upperValue = 0.0; double step = 1.0;
            // Start and step scale with clearance + mateOffset: 0.25 and 0.25 give a start of 0.35
            // and steps of 0.05. If that sum is 0, the travel never moves.
            travel = 0.7 * (clearance + mateOffset);
            EvaluateFlankPoint(ref travel, ref pointX, ref pointY, ref directionX, ref directionY);
            double residual = Math.Sqrt(pointX * pointX + pointY * pointY) - targetDistance; double current = residual;
            if (!(Math.Abs(residual) < 1e-7))
            {
                while (true)
                {
                    travel = travel + step * 0.1 * (clearance + mateOffset);
                    EvaluateFlankPoint(ref travel, ref pointX, ref pointY, ref directionX, ref directionY);
                    current = Math.Sqrt(pointX * pointX + pointY * pointY) - targetDistance;
                    if (Math.Abs(current) < 1e-7) { return; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { residual = current; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { continue; }
                    if (current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual)) { step = -1.2 * step; }
                    if (!(current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual))) { break; }
                }
                upper = travel; lower = travel - step * 0.1 * (clearance + mateOffset); lowerValue = residual; upperValue = current;
                while (true)
                {
                    travel = upper - upperValue * (upper - lower) / (upperValue - lowerValue);
                    EvaluateFlankPoint(ref travel, ref pointX, ref pointY, ref directionX, ref directionY);
                    current = Math.Sqrt(pointX * pointX + pointY * pointY) - targetDistance;
                    // The bracket width limit is an absolute 1e-8 in travel units, not scaled by a
                    // radius.
                    if (Math.Abs(current) < 1e-7 || Math.Abs(upper - lower) < 1e-8)
                    {
                        break;
                    }
                    if (current * residual < 0.0)
                    {
                        upper = travel;
                        upperValue = current;
                    }
                    else if (current * residual > 0.0)
                    {
                        lower = travel;
                        lowerValue = current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the point on the straight left flank at the given travel, together with its inward
        /// normal, after the same skew and rolling transform as the tip evaluators. The returned
        /// direction is that rolled normal.
        /// </summary>
        public static void EvaluateFlankPoint(ref double travel, ref double pointX, ref double pointY, ref double directionX, ref double directionY)
        {
            // At travel 0 the point is (width/2 + (depth + clearance)·tan leftAngle, radius +
            // clearance), and increasing travel moves it down the flank.
            double sinAngle = Math.Sin(leftAngle); double cosAngle = Math.Cos(leftAngle); double cutterX = 0.5 * width + (depth + clearance) * sinAngle / cosAngle - travel * sinAngle; double cutterY = radius + clearance - travel * cosAngle; double normalX = -sinAngle; double normalY = -cosAngle; double sinSkew = Math.Sin(skewAngle); double cosSkew = Math.Cos(skewAngle);
            double skewedX = (cutterX + radius * sinSkew / cosSkew) * cosSkew - cutterY * sinSkew; double skewedY = (cutterX + radius * sinSkew / cosSkew) * sinSkew + cutterY * cosSkew; double skewedNormalX = normalX * cosSkew - normalY * sinSkew; double skewedNormalY = normalX * sinSkew + normalY * cosSkew; double pitchRadius = radius / cosSkew; double matePitchRadius = mateRadius / cosSkew;
            // The same Atan folding applies here, so the normal angle lies in (-π/2, π/2).
            double normalAngle = Math.Atan(skewedNormalY / skewedNormalX);
            double rollAngle = Math.Acos((skewedX * Math.Cos(normalAngle) + skewedY * Math.Sin(normalAngle)) / pitchRadius);
            double gearAngle = 0.5 * pi - normalAngle - rollAngle; double mateAngle = gearAngle * pitchRadius / matePitchRadius; double sinGear = Math.Sin(gearAngle); double cosGear = Math.Cos(gearAngle); double sinMate = Math.Sin(mateAngle); double cosMate = Math.Cos(mateAngle);
            double rolledX = -(skewedX * cosGear - skewedY * sinGear) * cosMate + (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * sinMate; double rolledY = -(skewedX * cosGear - skewedY * sinGear) * sinMate - (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * cosMate;
            // The rolled normal is turned back out of the skew frame like the point, but without
            // the mateRadius shift.
            double rolledNormalX = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * cosMate + (skewedNormalX * sinGear + skewedNormalY * cosGear) * sinMate; double rolledNormalY = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * sinMate - (skewedNormalX * sinGear + skewedNormalY * cosGear) * cosMate; pointX = rolledX * cosSkew + rolledY * sinSkew - mateRadius * sinSkew / cosSkew; pointY = -rolledX * sinSkew + rolledY * cosSkew; directionX = rolledNormalX * cosSkew + rolledNormalY * sinSkew; directionY = -rolledNormalX * sinSkew + rolledNormalY * cosSkew;
        }

        /// <summary>
        /// Finds the right tip angle at which the right tip curvature matches the incoming left
        /// curvature, using the pivot already set by the left tip solve.
        /// </summary>
        public static void SolveRightTipAngle(ref double rotation, ref double pointX, ref double pointY, ref double pivotX, ref double pivotY, ref double tipAngle, ref double curvature, ref double pathCurvature, ref double arcCurvature, ref double tipX, ref double tipY)
        {
            double current = 0.0; double residual = 0.0; double lowerValue = 0.0; double upperValue = 0.0; double lower = 0.0; double upper = 0.0; double step = 1.0; tipAngle = 1.0;
            EvaluateRightTip(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref tipAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref residual, ref tipX, ref tipY);
            current = residual;
            if (!(Math.Abs(residual) < 1e-7))
            {
                while (true)
                {
                    tipAngle = tipAngle + step * 0.01;
                    EvaluateRightTip(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref tipAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref current, ref tipX, ref tipY);
                    if (Math.Abs(current) < 1e-7) { return; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { residual = current; }
                    if (current * residual > 0.0 && Math.Abs(current) <= Math.Abs(residual)) { continue; }
                    if (current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual)) { step = -1.2 * step; }
                    if (!(current * residual > 0.0 && Math.Abs(current) > Math.Abs(residual))) { break; }
                }
                upper = tipAngle; lower = tipAngle - step * 0.01; lowerValue = residual; upperValue = current;
                while (true)
                {
                    tipAngle = upper - upperValue * (upper - lower) / (upperValue - lowerValue);
                    EvaluateRightTip(ref rotation, ref pointX, ref pointY, ref pivotX, ref pivotY, ref tipAngle, ref curvature, ref pathCurvature, ref arcCurvature, ref current, ref tipX, ref tipY);
                    // The angle tolerance is 1e-5 of arc on the right tip radius.
                    if (Math.Abs(current) < 1e-7 || Math.Abs(upper - lower) < 1e-5 / rightTipRadius)
                    {
                        break;
                    }
                    if (current * residual < 0.0)
                    {
                        upper = tipAngle;
                        upperValue = current;
                    }
                    else if (current * residual > 0.0)
                    {
                        lower = tipAngle;
                        lowerValue = current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        public static void EvaluateRightTip(ref double rotation, ref double pointX, ref double pointY, ref double pivotX, ref double pivotY, ref double tipAngle, ref double curvature, ref double pathCurvature, ref double arcCurvature, ref double residual, ref double tipX, ref double tipY)
        {
            // Mirror of the left tip: the centre is offset by -width/2 and rightAngle, and the
            // normal at tipAngle is (cos, -sin).
            double sinRotation = Math.Sin(rotation); double cosRotation = Math.Cos(rotation); double cutterX = -0.5 * width + (depth + clearance) * Math.Tan(rightAngle) - rightTipRadius * Math.Tan(0.25 * pi + 0.5 * rightAngle) + rightTipRadius * Math.Sin(tipAngle); double cutterY = radius + clearance - rightTipRadius + rightTipRadius * Math.Cos(tipAngle); double normalX = Math.Cos(tipAngle); double normalY = -Math.Sin(tipAngle); double sinSkew = Math.Sin(skewAngle); double cosSkew = Math.Cos(skewAngle);
            double skewedX = (cutterX + radius * sinSkew / cosSkew) * cosSkew - cutterY * sinSkew; double skewedY = (cutterX + radius * sinSkew / cosSkew) * sinSkew + cutterY * cosSkew; double skewedNormalX = normalX * cosSkew - normalY * sinSkew; double skewedNormalY = normalX * sinSkew + normalY * cosSkew; double pitchRadius = radius / cosSkew; double matePitchRadius = mateRadius / cosSkew; double normalAngle = Math.Atan(skewedNormalY / skewedNormalX); double projectedDistance = skewedX * Math.Cos(normalAngle) + skewedY * Math.Sin(normalAngle);
            // The -π shift cancels: -π/2 - normalAngle - (rollAngle - π) equals π/2 - normalAngle
            // - rollAngle, the same gearAngle as on the left side.
            double rollAngle = Math.Acos(projectedDistance / pitchRadius); double shiftedAngle = -pi + rollAngle; double gearAngle = -0.5 * pi - normalAngle - shiftedAngle; double mateAngle = gearAngle * pitchRadius / matePitchRadius; double sinGear = Math.Sin(gearAngle); double cosGear = Math.Cos(gearAngle); double sinMate = Math.Sin(mateAngle); double cosMate = Math.Cos(mateAngle);
            double rolledX = -(skewedX * cosGear - skewedY * sinGear) * cosMate + (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * sinMate; double rolledY = -(skewedX * cosGear - skewedY * sinGear) * sinMate - (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * cosMate; double rolledNormalX = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * cosMate + (skewedNormalX * sinGear + skewedNormalY * cosGear) * sinMate; double rolledNormalY = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * sinMate - (skewedNormalX * sinGear + skewedNormalY * cosGear) * cosMate;
            tipX = rolledX * cosSkew + rolledY * sinSkew - mateRadius * sinSkew / cosSkew; tipY = -rolledX * sinSkew + rolledY * cosSkew; double tipNormalX = rolledNormalX * cosSkew + rolledNormalY * sinSkew; double tipNormalY = -rolledNormalX * sinSkew + rolledNormalY * cosSkew; double along = -(tipX - pivotX) * cosRotation + (tipY - pivotY) * sinRotation; double across = -(tipX - pivotX) * sinRotation - (tipY - pivotY) * cosRotation;
            // The residual compares this tip's curvature with the incoming left curvature rather
            // than with its own path curvature.
            arcCurvature = -tipNormalX * sinRotation - tipNormalY * cosRotation; arcCurvature = 0.5 * arcCurvature / along; arcCurvature = arcCurvature / (-tipNormalX * cosRotation + tipNormalY * sinRotation); residual = arcCurvature - curvature; pathCurvature = across / (along * along);
        }
        /// <summary>
        /// Repeats EvaluateLeftTip's pivot and rolling steps for a given tipAngle, returning the
        /// rolled point and normal plus the tip point in the original frame, with no curvature
        /// work; tipAngle is passed by value.
        /// </summary>
        public static void EvaluateTipPoint(ref double rotation, ref double pointX, ref double pointY, ref double tangentX, ref double tangentY, ref double pivotX, ref double pivotY, double tipAngle, ref double rolledX, ref double rolledY, ref double rolledNormalX, ref double rolledNormalY, ref double tipX, ref double tipY)
        {
            double sinRotation = Math.Sin(rotation); double cosRotation = Math.Cos(rotation); double tangentAngle = Math.Atan(tangentX / tangentY); double sinTangent = Math.Sin(tangentAngle); double cosTangent = Math.Cos(tangentAngle); double distance = (pointY * sinRotation / cosRotation - pointX) / (cosTangent + sinRotation * sinTangent / cosRotation);
            pivotX = pointX + distance * cosTangent; pivotY = pointY - distance * sinTangent;
            double cutterX = 0.5 * width + (depth + clearance) * Math.Tan(leftAngle) + leftTipRadius * Math.Tan(0.25 * pi - 0.5 * leftAngle) - leftTipRadius * Math.Sin(tipAngle); double cutterY = radius + clearance - leftTipRadius + leftTipRadius * Math.Cos(tipAngle); double normalX = -Math.Cos(tipAngle); double normalY = -Math.Sin(tipAngle); double sinSkew = Math.Sin(skewAngle); double cosSkew = Math.Cos(skewAngle);
            double skewedX = (cutterX + radius * sinSkew / cosSkew) * cosSkew - cutterY * sinSkew; double skewedY = (cutterX + radius * sinSkew / cosSkew) * sinSkew + cutterY * cosSkew; double skewedNormalX = normalX * cosSkew - normalY * sinSkew; double skewedNormalY = normalX * sinSkew + normalY * cosSkew; double pitchRadius = radius / cosSkew; double matePitchRadius = mateRadius / cosSkew;
            double normalAngle = Math.Atan(skewedNormalY / skewedNormalX); double rollAngle = Math.Acos((skewedX * Math.Cos(normalAngle) + skewedY * Math.Sin(normalAngle)) / pitchRadius);
            double gearAngle = 0.5 * pi - normalAngle - rollAngle; double mateAngle = gearAngle * pitchRadius / matePitchRadius; double sinGear = Math.Sin(gearAngle); double cosGear = Math.Cos(gearAngle); double sinMate = Math.Sin(mateAngle); double cosMate = Math.Cos(mateAngle);
            rolledX = -(skewedX * cosGear - skewedY * sinGear) * cosMate + (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * sinMate; rolledY = -(skewedX * cosGear - skewedY * sinGear) * sinMate - (skewedX * sinGear + skewedY * cosGear - pitchRadius - matePitchRadius) * cosMate;
            rolledNormalX = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * cosMate + (skewedNormalX * sinGear + skewedNormalY * cosGear) * sinMate; rolledNormalY = -(skewedNormalX * cosGear - skewedNormalY * sinGear) * sinMate - (skewedNormalX * sinGear + skewedNormalY * cosGear) * cosMate; tipX = rolledX * cosSkew + rolledY * sinSkew - mateRadius * sinSkew / cosSkew; tipY = -rolledX * sinSkew + rolledY * cosSkew;
        }
    }
     
}
