/*
 * Represents one stress compliance element of a gear flank grid. It has four corner nodes (linear)
 * or four corners plus four midside nodes (quadratic), and its OBM outline is made from the
 * corners' QYV coordinates. XT spreads a contact line's load onto the nodes by averaging each
 * node's shape function along the part of the line inside the element. AT and NT interpolate nodal
 * forces at a (u,v) point with the factors RT.JK returns. InterpolatedForce reads each node's
 * force through the compliance matrix index, switching to the opposite-flank node when ET.TVV is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    /// <summary>
    /// Stress compliance interpolation for LPSTCA Wheels and Pinions.
    /// </summary>
    public sealed partial class LTU
    {
        /// <summary>
        /// Sets the compliance, the stress compliance and the four nodes of a linear element.
        /// </summary>
        public LTU(RHU compliance, VTU stressCompliance, FHU node1, FHU node2, FHU node3, FHU node4)
        {
            this.compliance = compliance;
            this.stressCompliance = stressCompliance;
            // The order of this array is the contract with ShapeFunctionIntegral and with the
            // factors from RT.JK: index i here is case i there and factor i there.
            GT = new[] {
                node1, node2, node3, node4
            };

            // Only the first four nodes define the element outline; the quadratic constructor also
            // leaves its midside nodes out of OBM.
            List<UZP> corners = new List<UZP>();

            corners.Add(QT[0].QYV);
            corners.Add(QT[1].QYV);
            corners.Add(QT[2].QYV);
            corners.Add(QT[3].QYV);

            coordinates = new OBM(corners);
            // elementOrder selects both the shape-function set in ShapeFunctionIntegral and the
            // interpolation order 1 or 2 passed to RT.JK.
            elementOrder = ElementOrder.Linear;
        }

        /// <summary>
        /// Sets the compliance, the stress compliance and the eight nodes of a quadratic element.
        /// </summary>
        public LTU(RHU compliance, VTU stressCompliance, FHU corner1, FHU corner2, FHU corner3, FHU corner4,
            FHU midside1, FHU midside2, FHU midside3, FHU midside4)
        {
            this.compliance = compliance;
            this.stressCompliance = stressCompliance;
            // Corners fill indices 0 to 3 and midsides 4 to 7; as VTU builds them, midside i+4
            // lies between corners i and i+1, the layout the quadratic cases of
            // ShapeFunctionIntegral rely on.
            this.GT = new[] {
                corner1, corner2, corner3, corner4, midside1, midside2, midside3, midside4
            };

            List<UZP> corners = new List<UZP>();

            corners.Add(this.QT[0].QYV);
            corners.Add(this.QT[1].QYV);
            corners.Add(this.QT[2].QYV);
            corners.Add(this.QT[3].QYV);

            coordinates = new OBM(corners);
            elementOrder = ElementOrder.Quadratic;
        }

        /// <summary>
        /// Returns the gear flank (left or right) for this element.
        /// </summary>
        public CALLEMEX.Gears.GearFlanks MT
        {
            get
            {
                // The flank is taken from the first node, so all nodes of one element are expected
                // to share it; VTU builds each element from a single flank grid.
                return QT[0].ZRGT;
            }
        }

        public RHU ET
        {
            get
            {
                return compliance;
            }
        }
        private readonly RHU compliance;
        private readonly FHU[] GT;

        /// <summary>
        /// Stress compliance.
        /// </summary>
        public VTU JT
        {
            get
            {
                return stressCompliance;
            }
            set
            {
                stressCompliance = value;
            }
        }
        private VTU stressCompliance;

        /// <summary>
        /// Nodes.
        /// </summary>
        public FHU[] QT
        {
            get
            {
                return GT;
            }
        }

        /// <summary>
        /// Coordinates.
        /// </summary>
        public OBM RT
        {
            get { return coordinates; }
        }
        private readonly OBM coordinates;

        /// <summary>
        /// Element order. Linear or quadratic.
        /// </summary>
        private readonly ElementOrder elementOrder;

        /// <summary>
        /// Checks if given coordinate is inside element.
        /// </summary>
        public bool KT(UZP point)
        {
            // The same fixed tolerance of 1e-09 is passed to RT.TQ here and in CT.
            return RT.TQ(point, 1e-09);
        }

        /// <summary>
        /// Checks if given coordinate is inside element.
        /// </summary>
        public bool KT(double u, double v)
        {
            return KT(new UZP(u, v));
        }

        /// <summary>
        /// Checks if an end of the contact line lies inside the element.
        /// </summary>
        public bool CT(EBM contactLine)
        {
            // Either end inside is enough; a line crossing the element with both ends outside is
            // caught by FT through the edge intersections from RT.WU.
            return RT.TQ(contactLine.FM(), 1e-09) || RT.TQ(contactLine.AM(), 1e-09);
        }

        /// <summary>
        /// Checks if contact line intersects 1 or 2 edges of element.
        /// </summary>
        /// <param name="contactLine">Actual contact line.</param>
        public bool FT(EBM contactLine)
        {
            // VTU.TG uses this as the filter before calling XT for an element.
            return RT.WU(contactLine).Any() || CT(contactLine);
        }

        /// <summary>
        /// Adds loads to nodes.
        /// </summary>
        public void XT(UNN loads, double totalLoad, EBM contactLine)
        {
            var clippedLine = (EBM)contactLine.GU();
            // The clipped line from RT.ZG replaces the copy made above; a null result or zero
            // length means nothing of the line lies inside, and no load is added.
            clippedLine = RT.ZG(contactLine);

            if (clippedLine != null && clippedLine.BM > 0.0) {
                // The load per length uses the whole line's length, so each element gets a share
                // in proportion to the clipped length it holds. Example: totalLoad 100 on a line
                // of length 10, with length 4 inside this element, gives 10 per length and 40 for
                // this element.
                double loadPerLength = totalLoad / contactLine.BM;

                UZP start = RT.IK(clippedLine.FM());
                UZP end = RT.IK(clippedLine.AM());

                // A NaN in either mapped end would spread into every nodal load, so it is rejected
                // before any entry in loads is changed.
                if (double.IsNaN(start.QOA) || double.IsNaN(start.ROA) ||
                    double.IsNaN(end.QOA) || double.IsNaN(end.ROA)) {
                    throw new System.ArithmeticException("Contact Points Contain NANs");
                }

                for (int nodeIndex = 0; nodeIndex < QT.Length; ++nodeIndex) {
                    FHU node = QT[nodeIndex];

                    // The shape-function shares of all nodes sum to one, so the segment load is
                    // split without loss; ShapeFunctionIntegral has a worked case.
                    double nodeLoad = ShapeFunctionIntegral(nodeIndex, start, end, loadPerLength * clippedLine.BM);

                    EZP direction = node.DVV;

                    // The scalar nodal load acts along the node's DVV direction. The three
                    // components are added into the row of loads picked by the node's RDMG, so
                    // loads from several elements sharing a node accumulate.
                    for (int component = 0; component != 3; ++component) {
                        loads[node.RDMG][component] += nodeLoad * direction[component];
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves nodal force vector.
        /// </summary>
        public EZP AT(VectorND forces, double u, double v)
        {
            // The factors depend only on (u,v), so they are computed once and shared by the three
            // component sums.
            double[] factors = InterpolationFactors(u, v);

            return new EZP(
                InterpolatedForce(forces, u, v, 0, factors),
                InterpolatedForce(forces, u, v, 1, factors),
                InterpolatedForce(forces, u, v, 2, factors)
            );
        }


        /// <summary>
        /// Returns nodal interpolation factors.
        /// </summary>
        private double[] InterpolationFactors(double u, double v)
        {
            // Linear elements ask RT.JK for order 1, and every other order asks for 2.
            int order = elementOrder == ElementOrder.Linear ? 1 : 2;
            return RT.JK(new UZP(u, v), order);
        }

        /// <summary>
        /// Interpolates the nodal force component in the given direction.
        /// </summary>
        private double InterpolatedForce(VectorND forces, double u, double v, int direction, double[] factors)
        {
            double value = 0.0;
            for (int nodeIndex = 0; nodeIndex < QT.Length; ++nodeIndex) {
                FHU node = QT[nodeIndex];

                // When ET.TVV is set, the force is read for the node at the same row and column on
                // the opposite flank, found by VTU.QG.
                FHU sourceNode = ET.TVV
                    ? JT.QG(node)
                    : node;

                // ET.YSL.ZYUG maps the node's MDMG and the component 0 to 2 to an entry of forces;
                // the result is the sum over all nodes of force times factor.
                double force = forces[ET.YSL.ZYUG(sourceNode.MDMG, direction)];
                value += force * factors[nodeIndex];
            }

            return value;
        }

        /// <summary>
        /// Returns Element Elastic TSE value for a given nodal Force VectorND.
        /// </summary>
        public double NT(VectorND forces, double u, double v)
        {
            // The rotation angle is JT.NT.YYRT times the data group AT, so data group 0 gives no
            // rotation.
            double angle = JT.NT.YYRT * JT.AT;
            // JZV is given v before u.
            EZP direction = ET.LVQT.JZV(v, u, MT);
            // Because cos(-a) = cos a and sin(-a) = -sin a, this gives x' = x cos a - y sin a and
            // y' = x sin a + y cos a, a turn by +angle about the third axis. Example: angle pi/2
            // turns (1,0,0) into (0,1,0); the third component is kept.
            EZP rotatedDirection = new EZP(
                direction.QOA * Math.Cos(-angle) + direction.ROA * Math.Sin(-angle),
                -direction.QOA * Math.Sin(-angle) + direction.ROA * Math.Cos(-angle),
                direction.IOA
                );

            // For a DZU gear whose QTGT.YQFT.PKXT is set, the third component is dropped before
            // the direction goes to JZP.HG.
            if (ET.RIV is DZU && ((DZU)ET.RIV).QTGT.YQFT.PKXT) {
                rotatedDirection = new EZP(rotatedDirection.QOA, rotatedDirection.ROA, 0);
            }

            double result = 0.0;

            rotatedDirection = JZP.HG(ref rotatedDirection, true);
            double[] factors = InterpolationFactors(u, v);
            // The result is the dot product of the interpolated nodal force with this direction.
            for (int component = 0; component < 3; ++component) {
                result += InterpolatedForce(forces, u, v, component, factors) * rotatedDirection[component];
            }
            return result;
        }

        /// <summary>
        /// Returns the share of the load on the contact segment taken by the given node.
        /// </summary>
        private double ShapeFunctionIntegral(int nodeIndex, UZP start, UZP end, double load)
        {
            // Each case is the mean of node nodeIndex's shape function along the straight segment
            // from start to end, built from the monomial means below. Multiplied by load, it
            // equals the integral of the load per length times that shape function over the
            // segment.
            double value = 0.0;
            if (elementOrder == ElementOrder.Linear) {
                // These are the bilinear shapes (1-u)(1-v), u(1-v), uv and (1-u)v. Example: start
                // (0,0) and end (1,1) give mean u 0.5, mean v 0.5 and mean uv 1/3. The shares are
                // then 1/3, 1/6, 1/3 and 1/6, which sum to 1; with load 40 that is about 13.33,
                // 6.67, 13.33 and 6.67.
                switch (nodeIndex) {
                    case 0:
                        value = 1 - AverageU(start, end) - AverageV(start, end) + AverageUV(start, end);
                        break;
                    case 1:
                        value = AverageU(start, end) - AverageUV(start, end);
                        break;
                    case 2:
                        value = AverageUV(start, end);
                        break;
                    case 3:
                        value = AverageV(start, end) - AverageUV(start, end);
                        break;
                }
            } else if (elementOrder == ElementOrder.Quadratic) {
                // These are the eight-node serendipity shapes: case 0 is (1-u)(1-v)(1-2u-2v)
                // expanded, and case 4 is 4u(1-u)(1-v).
                switch (nodeIndex) {
                    case 0:
                        value = 1 - 3 * AverageU(start, end) - 3 * AverageV(start, end)
                             + 5 * AverageUV(start, end) + 2 * AverageVSquared(start, end) + 2 * AverageUSquared(start, end)
                             - 2 * AverageUSquaredV(start, end) - 2 * AverageUVSquared(start, end);
                        break;
                    case 1:
                        value = 2 * AverageUSquared(start, end) - AverageUV(start, end) - AverageU(start, end)
                             - 2 * AverageUSquaredV(start, end) + 2 * AverageUVSquared(start, end);
                        break;
                    case 2:
                        value = 2 * AverageUSquaredV(start, end) + 2 * AverageUVSquared(start, end) - 3 * AverageUV(start, end);
                        break;
                    case 3:
                        value = 2 * AverageVSquared(start, end) - AverageUV(start, end) - AverageV(start, end)
                             - 2 * AverageUVSquared(start, end) + 2 * AverageUSquaredV(start, end);
                        break;
                    case 4:
                        value = 4 * AverageU(start, end) - 4 * AverageUSquared(start, end)
                             - 4 * AverageUV(start, end) + 4 * AverageUSquaredV(start, end);
                        break;
                    case 5:
                        value = 4 * AverageUV(start, end) - 4 * AverageUVSquared(start, end);
                        break;
                    case 6:
                        value = 4 * AverageUV(start, end) - 4 * AverageUSquaredV(start, end);
                        break;
                    case 7:
                        value = 4 * AverageV(start, end) - 4 * AverageVSquared(start, end)
                             - 4 * AverageUV(start, end) + 4 * AverageUVSquared(start, end);
                        break;
                }
            } else {
                // Any other element order has no shape functions here and throws.
                throw new System.NotImplementedException();
            }
            value *= load;
            return value;
        }

        /// <summary>
        /// Average U-coordinate.
        /// </summary>
        private double AverageU(UZP start, UZP end)
        {
            double u1 = start.QOA;
            double u2 = end.QOA;

            // For a quantity linear along the segment, its mean is the mean of its two ends.
            double average = 0.5 * (u1 + u2);

            return average;
        }

        /// <summary>
        /// Average V-coordinate.
        /// </summary>
        private double AverageV(UZP start, UZP end)
        {
            double v1 = start.ROA;
            double v2 = end.ROA;

            double average = 0.5 * (v1 + v2);

            return average;
        }

        /// <summary>
        /// Average product.
        /// </summary>
        private double AverageUV(UZP start, UZP end)
        {
            double u1 = start.QOA;
            double v1 = start.ROA;

            double u2 = end.QOA;
            double v2 = end.ROA;

            // Mean of u·v with u and v both linear along the segment: the integral over t from 0
            // to 1 of (u1 + t(u2 - u1))(v1 + t(v2 - v1)), which reduces to these 1/3 and 1/6
            // weights.
            double average = 1.0 / 3.0 * (u1 * v1 + u2 * v2)
                        + 1.0 / 6.0 * (u1 * v2 + u2 * v1);

            return average;
        }

        /// <summary>
        /// Average U-squared.
        /// </summary>
        private double AverageUSquared(UZP start, UZP end)
        {
            double u1 = start.QOA;
            double u2 = end.QOA;

            // The same integral with both factors u gives (u1² + u1u2 + u2²)/3. Example: u from 0
            // to 1 gives 1/3.
            double average = 1.0 / 3.0 * (u1 * u1 + u2 * u2 + u1 * u2);

            return average;
        }

        /// <summary>
        /// Average V-squared.
        /// </summary>
        private double AverageVSquared(UZP start, UZP end)
        {
            double v1 = start.ROA;
            double v2 = end.ROA;

            double average = 1.0 / 3.0 * (v1 * v1 + v2 * v2 + v1 * v2);

            return average;
        }

        /// <summary>
        /// Average UV-squared.
        /// </summary>
        private double AverageUVSquared(UZP start, UZP end)
        {
            double u1 = start.QOA;
            double v1 = start.ROA;

            double u2 = end.QOA;
            double v2 = end.ROA;

            // The weights 1/4, 1/12 and 1/6 come from integrating the cubic in t. Check: u and v
            // both going from 0 to 1 give 0.25, the integral of t³.
            double average = 0.25 * (u1 * v1 * v1 + u2 * v2 * v2)
                        + 1.0 / 12.0 * (u1 * v2 * v2 + u2 * v1 * v1)
                        + 1.0 / 6.0 * v1 * v2 * (u1 + u2);

            return average;
        }

        /// <summary>
        /// Average U-squared V.
        /// </summary>
        private double AverageUSquaredV(UZP start, UZP end)
        {
            double u1 = start.QOA;
            double v1 = start.ROA;

            double u2 = end.QOA;
            double v2 = end.ROA;

            // Mirror of AverageUVSquared with u and v swapped.
            double average = 0.25 * (v1 * u1 * u1 + v2 * u2 * u2)
                        + 1.0 / 12.0 * (v1 * u2 * u2 + v2 * u1 * u1)
                        + 1.0 / 6.0 * u1 * u2 * (v1 + v2);

            return average;
        }

        /// <summary>
        /// Returns a string in the form "Stiffness: [Label]; Nodes: [Node1], [Node2], ...".
        /// </summary>
        public override string ToString()
        {
            // Node names are joined with commas in QT order after the compliance's name.
            return string.Format("Stiffness: {0}; Nodes: {1}",
                ET.Name,
                string.Join(", ", QT.Select(node => node.Name)));
        }
    }
}
