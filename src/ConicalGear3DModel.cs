using System.Collections.Generic;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Gears;
using CALLEMEX.Geometry;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Property;
using System;
using System.Diagnostics.CodeAnalysis;
using Double3 = CALLEMEX.MathUtility.VectorsMatrices.RealTuple;

namespace CALLEMEX
{
    /// <summary>
    /// Conical gear local FE geometry chart.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names must begin with lower case letter", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class ConicalGear3DModel
    {
        /// <summary>
        /// The owner FE model of this geometry.
        /// </summary>
        private readonly ConicalToothFEModel _feModel;

        /// <summary>
        /// The geometric rotation angle per element.
        /// </summary>
        private readonly double _elementRotationAngle;

        /// <summary>
        /// Additional nodes held by this model.
        /// </summary>
        private readonly Nodes _additionalNodes = new Nodes();

        /// <summary>
        /// Flag for the outer mesh.
        /// </summary>
        internal readonly bool OuterMesh = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConicalGear3DModel"/> class.
        /// </summary>
        /// <param name="toothFlank">The tooth flank the base profile is built from.</param>
        /// <param name="feModel">The owner FE model.</param>
        /// <param name="elementRotationAngle">The geometric rotation angle per element.</param>
        public ConicalGear3DModel(ConicalToothFlank toothFlank, ConicalToothFEModel feModel, double elementRotationAngle)
        {
            _feModel = feModel;
            _elementRotationAngle = elementRotationAngle;
            BaseProfile = new ConicalGear3DProfile(toothFlank, this);
        }

        /// <summary>
        /// Gets the base profile.
        /// </summary>
        public ConicalGear3DProfile BaseProfile { get; }

        /// <summary>
        /// Gets the owner conical gear model.
        /// </summary>
        internal ConicalToothDesign Gear
        {
            get { return _feModel.Owner; }
        }

        /// <summary>
        /// Gets a value indicating whether to use root fillet fairing or not.
        /// </summary>
        internal bool UseFairing
        {
            get { return Gear.FairingRequired; }
        }

        /// <summary>
        /// Gets the start angle.
        /// </summary>
        internal double StartAngle
        {
            // Half the magnitude of the gear's total top land blank offset angle.
            get { return Math.Abs(Gear.TotalTopLandBlankOffsetAngle) / 2.0d; }
        }

        /// <summary>
        /// Gets the element rotation angle.
        /// </summary>
        private double ElementRotationAngle
        {
            get { return _elementRotationAngle; }
        }

        /// <summary>
        /// Gets a value indicating whether the root diameter calculation is overridden.
        /// </summary>
        internal bool OverrideRootDiameterCalc
        {
            get { return _feModel.OverrideRootDiameterCalc; }
        }

        /// <summary>
        /// Gets a value indicating whether the face mesh is symmetric.
        /// </summary>
        internal bool SymmetricFaceMesh
        {
            get { return _feModel.SymmetricFaceMesh; }
        }

        /// <summary>
        /// Gets the face width node count.
        /// </summary>
        internal int FacewidthNodeCount
        {
            get
            {
                // Quadratic elements add a mid-side node per element. For example, 6 elements give
                // 13 nodes, or 7 when linear.
                if (ElementOrder != ElementOrder.Linear)
                {
                    return 2 * _feModel.ElementCountForFaceWidth + 1;
                }

                return _feModel.ElementCountForFaceWidth + 1;
            }
        }

        /// <summary>
        /// Gets the profile node count.
        /// </summary>
        internal int ProfileNodeCount
        {
            get
            {
                if (ElementOrder != ElementOrder.Linear)
                {
                    return 2 * _feModel.ElementCountForProfile + 1;
                }

                return _feModel.ElementCountForProfile + 1;
            }
        }

        /// <summary>
        /// Gets the sector node count.
        /// </summary>
        internal int SectorNodeCount
        {
            get
            {
                // This is the pitch distribution element count as is, with no extra end node.
                return _feModel.ElementCountForPitchDistribution;
            }
        }

        /// <summary>
        /// Gets the number of elements for the profile.
        /// </summary>
        internal int ProfileElementCount
        {
            get
            {
                return _feModel.ElementCountForProfile;
            }
        }

        /// <summary>
        /// Gets the total node count of the base profile.
        /// </summary>
        public int TotalProfileNodeCount
        {
            get { return BaseProfile.NodeCount; }
        }

        /// <summary>
        /// Gets the nodes of the base profile.
        /// </summary>
        public Nodes ProfileNodes
        {
            get { return BaseProfile.ProfileNodes; }
        }

        /// <summary>
        /// Gets the index of TipRelief end node on the left hand side corresponding to all the nodes on Profile of fully rolled profile.
        /// </summary>
        internal int ProfileNodeIndexForTipRelief
        {
            get
            {
                int profileNodeCount = TotalProfileNodeCount;
                int profileElementCount = ProfileNodeCount;

                // Drops an odd profile node count to even so half of it is a whole number. For
                // example, a total of 21 with a profile count of 11 uses 10, giving index 21 - 1 -
                // 5 = 15.
                if ((profileElementCount % 2) != 0)
                {
                    profileElementCount--;
                }

                int profileLeftNodeIndex = profileNodeCount - 1 - (profileElementCount / 2);
                // A node on the backside layer is skipped by moving one step further.
                if (BaseProfile.Layers[profileLeftNodeIndex].LayerIsOnBackside)
                {
                    profileLeftNodeIndex++;
                }

                // Clamped so the index plus one stays inside the profile, and it never goes below
                // zero for tiny profiles.
                if (profileLeftNodeIndex > (profileNodeCount - 2))
                {
                    profileLeftNodeIndex = Math.Max(0, profileNodeCount - 2);
                }

                return profileLeftNodeIndex;
            }
        }

        /// <summary>
        /// Gets the node count on the root fairing.
        /// </summary>
        private int RollSectorNodeCount
        {
            get
            {
                int count;
                if (_feModel.OverrideRootDiameterCalc && Gear.UseFairingElementCountOverride)
                {
                    // The overridden fairing count is used only when the root diameter override
                    // and the gear's fairing count override are both on.
                    count = OverridableBase<int>.GetValue(_feModel.ElementCountForFairingOverride);
                }
                else
                {
                    count = _feModel.ElementCountForFairing;
                }

                // Quadratic elements add a mid-side node, so the node count doubles.
                int factor = ElementOrder == ElementOrder.Quadratic ? 2 : 1;
                return factor * count;
            }
        }

        /// <summary>
        /// Gets the element length used along the root fairing.
        /// </summary>
        private double FairingElementLength
        {
            get
            {
                // Four times the radial gap, spread over the pitch elements. For example, root
                // diameter 100 (radius 50) and target 40 with 16 pitch elements give 10 * 4 / 16 =
                // 2.5, or 1.25 for quadratic.
                double length = Math.Abs(Math.Abs(Gear.RootDiameter / 2d) - TargetDiameter) * 4d / _feModel.ElementCountForPitchDistribution;
                if (ElementOrder == ElementOrder.Quadratic)
                {
                    length *= 0.5;
                }

                return length;
            }
        }

        /// <summary>
        /// Gets the fairing nodes on the centre line.
        /// </summary>
        internal Nodes CentreFairingNodes
        {
            get
            {
                // No fairing row exists when the count is zero. Callers must handle null.
                if (RollSectorNodeCount == 0)
                {
                    return null;
                }

                return SolidModel.Param(HeelLineToeRootReferenceNode(false), TargetPositionNode, RollSectorNodeCount, ElementOrder, FairingElementLength);
            }
        }

        /// <summary>
        /// Gets the fairing nodes on the flank line.
        /// </summary>
        internal Nodes FlankFairingNodes
        {
            get
            {
                if (RollSectorNodeCount == 0)
                {
                    return null;
                }

                return SolidModel.Param(HeelLineToeRootReferencePosNode(false), RotatedTargetPositionNode, RollSectorNodeCount, ElementOrder, FairingElementLength);
            }
        }

        /// <summary>
        /// Gets the flank fairing nodes followed by the flank nodes of the base profile.
        /// </summary>
        public Nodes Layers
        {
            get
            {
                var nodes = new Nodes();
                // Fairing nodes come first, so layer 0 starts at the fairing when one exists.
                if (FlankFairingNodes != null)
                {
                    foreach (var node in FlankFairingNodes)
                    {
                        nodes.Add(node);
                    }
                }

                foreach (var node in BaseProfile.FlankNodes)
                {
                    nodes.Add(node);
                }

                // Removes the node shared where the fairing row meets the flank.
                nodes.RemoveDuplicates();
                return nodes;
            }
        }

        /// <summary>
        /// Gets a value indicating whether root roll sectors are used.
        /// </summary>
        internal bool HasRootRoll
        {
            get { return RootRollSectorCount != 0 && _feModel.OverrideRootDiameterCalc; }
        }

        /// <summary>
        /// Gets the root roll sector count.
        /// </summary>
        public int RootRollSectorCount
        {
            get
            {
                if (_feModel.OverrideRootDiameterCalc)
                {
                    double target_d = _feModel.TargetSectionDiaPCT;
                    // Only evaluated under the root diameter override. Outside it, the count is
                    // zero and HasRootRoll is false.
                    double pctTarget = (target_d - StartAngle) / (Math.Abs(Gear.FaceWidthAsDouble) - target_d);
                    // Integer division: with 20 pitch elements the threshold is 2, not 2.5.
                    if (pctTarget > _feModel.ElementCountForPitchDistribution / 8)
                    {
                        // 20 / 2 is integer 10, so a ratio of 3 gives sqrt(30) ≈ 5.48, rounded to
                        // 5. Math.Round rounds exact halves to the nearest even number.
                        return (int)Math.Round(Math.Sqrt(_feModel.ElementCountForPitchDistribution / 2 * pctTarget), 0);
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the node at the target diameter.
        /// </summary>
        public Node3D TargetPositionNode
        {
            get
            {
                var coord = new Double3(0d, TargetDiameter, 0d);
                return new Node3D(ref coord);
            }
        }

        /// <summary>
        /// Gets the target diameter.
        /// </summary>
        private double TargetDiameter
        {
            get
            {
                double target_d = _feModel.TargetSectionDiaPCT;

                // Without the override, the target value is used as is.
                if (!_feModel.OverrideRootDiameterCalc)
                {
                    return target_d;
                }

                // The comparison direction flips with fairing. When the start angle is on the
                // chosen side, the start angle is used instead of the target.
                bool logic1 = UseFairing ? StartAngle < target_d : StartAngle > target_d;
                if (logic1)
                {
                    return StartAngle;
                }

                var pctTarget = (target_d - StartAngle) / (Math.Abs(Gear.FaceWidthAsDouble) - target_d);
                // Same integer threshold as RootRollSectorCount. A small ratio falls back to the
                // start angle, so root roll and target stay consistent.
                if (pctTarget < _feModel.ElementCountForPitchDistribution / 8)
                {
                    return StartAngle;
                }

                return target_d;
            }
        }

        /// <summary>
        /// Gets the border FairingPoints Node which makes different direction of fairing.
        /// </summary>
        internal Node3D DesignFairingPointNode
        {
            get
            {
                // Integer division first: 10 pitch elements give 10 / 4 = 2, then 2 * 2 / 10 =
                // 0.4. With 8 elements the result is 0.5.
                double percentage = _feModel.ElementCountForPitchDistribution / 4 * 2d / _feModel.ElementCountForPitchDistribution;
                return SolidModel.GetPointByPercentage(TargetPositionNode, ProfileNodes[0], percentage);
            }
        }

        /// <summary>
        /// Gets the rotation center point corresponding to a certain angle with radius of designFairingPoint.
        /// </summary>
        internal Node3D FairingCenterPoint
        {
            get
            {
                var DesignFairingPoint = DesignFairingPointNode.Position;
                double radius = VectorMath.Length(ref DesignFairingPoint);
                // Uses half the angle used for the rotated target node, placing the centre midway
                // at the design point's radius.
                var FairingCenterPointPos = new Double3(radius * System.Math.Sin(Gear.FlankAngle * ElementRotationAngle / 2.0d), radius * System.Math.Cos(Gear.FlankAngle * ElementRotationAngle / 2.0d), 0);
                return new Node3D(ref FairingCenterPointPos);
            }
        }

        /// <summary>
        /// Gets the target position node rotated by the flank angle.
        /// </summary>
        internal Node3D RotatedTargetPositionNode
        {
            get
            {
                var position = new Double3(TargetDiameter * Math.Sin(Gear.FlankAngle * ElementRotationAngle), TargetDiameter * Math.Cos(Gear.FlankAngle * ElementRotationAngle), 0d);
                return new Node3D(ref position);
            }
        }

        /// <summary>
        /// Gets the overridden fairing point distance.
        /// </summary>
        private double FairingPointCircularDistanceOverride { get { return OverridableBase<double>.GetValue(_feModel.RadiusOverrideRootFilletFairingPointCustomized); } }

        private double FairingPointRadiusOverride(bool overrideRootDiameterCalc = false)
        {
            // Without the override argument, root roll uses the start angle as the radius.
            // Otherwise half the customised distance is used.
            return !overrideRootDiameterCalc ? (!HasRootRoll ? (FairingPointCircularDistanceOverride / 2d) : StartAngle) : FairingPointCircularDistanceOverride / 2d;
        }

        /// <summary>
        /// Gets the root reference point on the centre line.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names must begin with lower case letter", Justification = "Reviewed. Suppression is OK here.")]
        private Node3D HeelLineToeRootReferenceNode(bool overrideRootDiameterCalc = false)
        {
            var position = new Double3(0d, FairingPointRadiusOverride(overrideRootDiameterCalc), 0d);
            return new Node3D(ref position);
        }

        /// <summary>
        /// Gets the root reference point rotated by the flank angle.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names must begin with lower case letter", Justification = "Reviewed. Suppression is OK here.")]
        private Node3D HeelLineToeRootReferencePosNode(bool overrideRootDiameterCalc = false)
        {
            double value = FairingPointRadiusOverride(overrideRootDiameterCalc);
            var position = new Double3(value * System.Math.Sin(Gear.FlankAngle * ElementRotationAngle), value * System.Math.Cos(Gear.FlankAngle * ElementRotationAngle), 0d);
            return new Node3D(ref position);
        }

        /// <summary>
        /// Gets the element order.
        /// </summary>
        public ElementOrder ElementOrder
        {
            get { return _feModel.ElementOrder; }
        }

        /// <summary>
        /// Creats the first whole tooth body of the tooth flank as a disconnected volume.
        /// </summary>
        /// <param name="task">Cancellation callback for the model.</param>
        /// <returns>A tooth body as a graph.</returns>
        public SolidModel FirstWholeToothBody(TaskProgress task)
        {
            var subTask = task.CreateNewTask("Creating First Tooth", 4, true);
            var bodyInterfaceNodeList = new List<Node3D>();
            var firstWholeTooth = BaseProfile.FirstToothBodyOneSide(subTask, bodyInterfaceNodeList);

            subTask.UpdateStatus("Reflecting and Merging Nodes");

            var plane = ReflectionPlane.XZ;
            var reflectedToothBody = firstWholeTooth.Reflect(ref plane);
            var others = new List<Node3D>();
            foreach (var node in reflectedToothBody.Nodes)
            {
                // The mirrored copy keeps its source's replicate tags. They are remapped to the
                // mirrored neighbours before joining so adjacency points the right way.
                if (node.Replicates.Contains(ReplicateIndex.AdjacentTopLayer))
                {
                    ListHelper.Replace(node.Replicates, ReplicateIndex.AdjacentTopLayer, ReplicateIndex.AdjacentBottomLayer);
                }

                if (node.Replicates.Contains(3))
                {
                    ListHelper.Replace(node.Replicates, 3, 7);
                }

                if (node.Replicates.Contains(4))
                {
                    ListHelper.Replace(node.Replicates, 4, 6);
                }

                // Nodes within 1e-8 of Y = 0 lie on the XZ mirror plane and are passed in as
                // shared nodes for merging.
                if (MathHelper.IsZero(node.Position.Y, 1e-08))
                {
                    others.Add(node);
                }
            }

            // The interface nodes gathered while building one side drive the join between the two
            // halves.
            firstWholeTooth.JoinContiguousRegion(reflectedToothBody, bodyInterfaceNodeList, true, others);
            subTask.IncrementProgress(1);
            subTask.Complete();

            // Set after joining so the merged body carries the gear's model type.
            firstWholeTooth.ModelType = Gear.FiniteElementModelType;

            return firstWholeTooth;
        }

        /// <summary>
        /// Gets the list of tooth nodes.
        /// </summary>
        public Nodes FirstToothNodes
        {
            get
            {
                // With exactly two sector nodes, the tooth has only the target node.
                if (SectorNodeCount == 2)
                {
                    var LayerIndex = new Nodes();
                    LayerIndex.Add(TargetPositionNode);
                    return LayerIndex;
                }
                else
                {
                    // The node count comes from the tip relief index, linking this row to the
                    // profile layout.
                    var LayerIndex = SolidModel.Param(TargetPositionNode, DesignFairingPointNode, ProfileNodeIndexForTipRelief, ElementOrder);
                    return LayerIndex;
                }
            }
        }

        /// <summary>
        /// Creates the first tooth body on one side.
        /// </summary>
        /// <param name="task">Cancellation callback for the model.</param>
        /// <returns>A body model.</returns>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names must begin with lower case letter", Justification = "Reviewed. Suppression is OK here.")]
        public SolidModel FirstToothBody(TaskProgress task)
        {
            var subTask = task.CreateNewTask("Creating First Tooth", 4, true);
            var firstWholeTooth = BaseProfile.FirstToothBodyHalf(subTask);
            subTask.IncrementProgress(1);

            subTask.UpdateStatus("Reflecting and Merging Nodes");

            var plane = ReflectionPlane.XZ;
            var reflectedToothBody = firstWholeTooth.Reflect(ref plane);

            // For a symmetric face mesh, the reflected half alone replaces the body and no join is
            // made.
            if (_feModel.SymmetricFaceMesh)
            {
                firstWholeTooth = reflectedToothBody;
            }
            else
            {
                var others = new List<Node3D>();
                foreach (var node in firstWholeTooth.Nodes)
                {
                    // Mirror-plane nodes of the unreflected half are shared when joining.
                    if (MathHelper.IsZero(node.Position.Y, 1e-08))
                    {
                        others.Add(node);
                    }
                }

                firstWholeTooth.JoinContiguousRegion(reflectedToothBody, others, false, null);
            }

            subTask.IncrementProgress(1);
            subTask.Complete();

            firstWholeTooth.ModelType = Gear.FiniteElementModelType;

            return firstWholeTooth;
        }

        /// <summary>
        /// Gets the additional nodes held by this model.
        /// </summary>
        public Nodes AdditionalNodes
        {
            get { return _additionalNodes; }
        }

        /// <summary>
        /// Gets the distance between the first two layer nodes.
        /// </summary>
        private double LayerSpacing
        {
            // Requires at least two layer nodes, otherwise indexing fails.
            get
            {
                var first = Layers[0].Position;
                var second = Layers[1].Position;
                return VectorMath.Distance(ref first, ref second);
            }
        }

        /// <summary>
        /// Creates the rim body between the centre line and the flank line and joins its reflection.
        /// </summary>
        /// <param name="task">Cancellation callback for the model.</param>
        /// <returns>The joined body model.</returns>
        public SolidModel FirstWholeToothBody_LeftSide(TaskProgress task)
        {
            // Root roll needs the outer mesh and a non-zero roll count under the override.
            bool useRootRoll = OuterMesh && HasRootRoll;
            var rimBody = SolidModel.Sweep(CentreRimNodes, FlankRimNodes, ProfileCountOnSingleSideFace, !useRootRoll, !OuterMesh, ElementOrder);
            var plane = ReflectionPlane.XZ;
            var reflectedBody = rimBody.Reflect(ref plane);
            rimBody.JoinContiguousRegion(reflectedBody, null, false, null);
            return rimBody;
        }

        /// <summary>
        /// Gets the node count along the rim lines.
        /// </summary>
        private int RimNodeCount
        {
            get
            {
                int count = _feModel.ElementCountForFairing;
                // Unlike RollSectorNodeCount, this ignores the fairing override.
                int factor = ElementOrder == ElementOrder.Linear ? 1 : 2;
                return factor * count;
            }
        }

        /// <summary>
        /// Gets the profile count on a single side face.
        /// </summary>
        private int ProfileCountOnSingleSideFace
        {
            get
            {
                // For 16 pitch elements: 16 / 4 + 1 = 5, and 16 / 2 + 2 - 5 = 5. Quadratic adds 4
                // mid nodes, giving 9.
                var profileCentranceCountFromFacewidthCenter = _feModel.ElementCountForPitchDistribution / 4 + 1;
                var profileCountOnSingleSideface = _feModel.ElementCountForPitchDistribution / 2 + 2 - profileCentranceCountFromFacewidthCenter;

                if (ElementOrder == ElementOrder.Quadratic)
                {
                    profileCountOnSingleSideface += (profileCountOnSingleSideface - 1);
                }

                return profileCountOnSingleSideface;
            }
        }

        /// <summary>
        /// Gets the rim nodes on the centre line.
        /// </summary>
        public Nodes CentreRimNodes
        {
            get
            {
                // With root roll the rim ends at the root reference radius, otherwise at the
                // target node. This pairs with FlankRimNodes.
                var endNode = HasRootRoll ? HeelLineToeRootReferenceNode(false) : TargetPositionNode;
                return SolidModel.Param(HeelLineToeRootReferenceNode(true), endNode, RimNodeCount, ElementOrder, LayerSpacing);
            }
        }

        /// <summary>
        /// Gets the rim nodes on the flank line.
        /// </summary>
        public Nodes FlankRimNodes
        {
            get
            {
                // Same rule as CentreRimNodes, rotated by the flank angle, so both rim rows have
                // equal node counts for the sweep.
                var endNode = HasRootRoll ? HeelLineToeRootReferencePosNode(false) : RotatedTargetPositionNode;
                return SolidModel.Param(HeelLineToeRootReferencePosNode(true), endNode, RimNodeCount, ElementOrder, LayerSpacing);
            }
        }
    }
}
