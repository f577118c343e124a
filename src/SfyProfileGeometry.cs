/*
 * Samples a gear tooth's profile curve and its joined root, transition and fillet curves into node
 * sets. It then builds meshed regions between these sets and the boundary nodes held in the
 * parameter record. The sampled sets are read through _cache under string keys, while
 * CrossWithFaceNodes, the fillet halves and FilletToBoreNodes are rebuilt on every access. Regions
 * are built in a fixed order (main profile, profile band, fillet, lower fillet, bore) and merged
 * into one SfyMesh. CreateTaggedMesh reads numeric tags on the built nodes to choose merge nodes
 * and collect boundary nodes. CreateMesh merges without node lists and fills CentreNodes when it
 * is empty.
 */
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// Builds the profile nodes
    /// </summary>
    public sealed class SfyProfileGeometry
    {
        /// <summary>
        /// Supplies ProfileCurve, FilletCurve, TransitionCurve and RootCurves.
        /// </summary>
        private readonly UxrverticalGear _invPlotter;
        /// <summary>
        /// Mesh inputs: counts, element order, fixed face, bore and fillet nodes, and CentreNodes,
        /// which CreateMesh may add to.
        /// </summary>
        private readonly SfyVerticalGearWinParameterRecord _sfyWinData;
        private readonly PropertyCache _cache = new PropertyCache();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="invPlotter">gear that supplies the curves</param>
        /// <param name="sfyWinData">mesh inputs</param>
        public SfyProfileGeometry(UxrverticalGear invPlotter, SfyVerticalGearWinParameterRecord sfyWinData)
        {
            _invPlotter = invPlotter;

            _sfyWinData = sfyWinData;
        }

        /// <summary>
        /// Count of sampled root/transition/fillet nodes, not of mesh elements.
        /// </summary>
        public int NumberOfElements => TransitionFilletRootNodes.Count;

        public NodeSetSfy ProfileOrInvoluteNodes => ((MGV<string, object>)_cache).LT<NodeSetSfy>("ProfileOrInvoluteNodes", () =>
        {
            var nd = new NodeSetSfy();
            var profile = _invPlotter.ProfileCurve;

            IEnumerable<double> xList;

            // Sample positions span the profile's whole parameter range, from its start point to
            // its end point.
            var ddList = new DoubleRange(profile.StartPoint.Parameter, profile.EndPoint.Parameter);

            xList = ddList.GriddedValues(_sfyWinData.FaceGridWidthCount - 1, false);

            // Reversing flips the node order, which changes which FaceNodes entry each profile
            // node is paired with in CreateCsrossWithFaceNodes.
            if (_sfyWinData.IncludeFaceWidthRoundingInCrownCalc)
            {
                xList = SequenceExtensions.Reversed<double>(xList);
            }

            var counter = 1;
            foreach (var curX in xList)
            {
                var pt = profile.Evaluate(profile.NormalizeParameter(curX)).ToPoint();

                var n1 = new NodeSfy(ref pt);

                if (_sfyWinData.ElementOrder == ElementOrder.Quad)
                {
                    // For quadratic elements every second node (2nd, 4th, …) is a mid node; five
                    // nodes give F, T, F, T, F, so both ends are corners only for an odd count.
                    n1.MidNode = (counter % 2) == 0;
                    counter++;
                }

                nd.Add(n1);
            }

            return nd;
        }
        );

        public NodeSetSfy InvoluteNodesRotatedToYAxis => ((MGV<string, object>)_cache).LT<NodeSetSfy>("InvoluteNodesRotatedtoYaxis", () =>
        {
            var nd = new NodeSetSfy();
            foreach (var node in ProfileOrInvoluteNodes)
            {
                var position = node.Position;
                // Each node moves onto the Y axis at its distance from the origin, keeping its
                // mid-node flag.
                var pw1 = new Point3D(0d, Point3DExtensions.Magnitude(ref position), 0d);

                var n1 = new NodeSfy(ref pw1)
                {
                    MidNode = node.MidNode
                };

                nd.Add(n1);
            }

            return nd;
        }
        );

        /// <summary>
        /// Create the nodes between the profile and the face
        /// </summary>
        /// <param name="fraction">position between profile and face</param>
        /// <returns><see cref="NodeSetSfy"/> </returns>
        private NodeSetSfy CreateCsrossWithFaceNodes(double fraction)
        {
            var nd = new NodeSetSfy();

            // FaceNodes is indexed in step with the profile set, so it needs at least as many
            // entries.
            for (var i = 0; i != ProfileOrInvoluteNodes.Count; i++)
            {
                var n1 = SfyMesh.InterpolateNode(ProfileOrInvoluteNodes[i], _sfyWinData.FaceNodes[i], fraction);
                // Flags follow the profile nodes, so the interpolated row keeps their corner/mid
                // pattern.
                n1.MidNode = ProfileOrInvoluteNodes[i].MidNode;
                nd.Add(n1);
            }

            return nd;
        }

        public NodeSetSfy CrossWithFaceNodes
        {
            get
            {
                // Integer division runs first: ElementCount 10 gives 10 / 4 = 2, then 2 × 2.0 / 10
                // = 0.4; ElementCount 8 gives 0.5.
                var fraction = _sfyWinData.ElementCount / 4 * 2d / _sfyWinData.ElementCount;
                // Not cached: every access calls CreateCsrossWithFaceNodes again.
                return CreateCsrossWithFaceNodes(fraction);
            }
        }

        private NodeSetSfy UpperFilletNodes
        {
            get
            {
                var nd = new NodeSetSfy();
                for (var i = 0; i != NumberOfElements; i++)
                {
                    // Upper and lower halves both include the node at FilletSplitIndex; with nine
                    // nodes and split 4, the upper half is 4–8 and the lower half is 0–4.
                    if (i >= _sfyWinData.FilletSplitIndex)
                    {
                        nd.Add(TransitionFilletRootNodes[i]);
                    }
                }

                return nd;
            }
        }

        private NodeSetSfy LowerFilletNodes
        {
            get
            {
                var nd = new NodeSetSfy();
                for (var i = 0; i != NumberOfElements; i++)
                {
                    // The inclusive bound gives the split node to both halves, so the upper and
                    // lower fillet regions share it.
                    if (i <= _sfyWinData.FilletSplitIndex)
                    {
                        nd.Add(TransitionFilletRootNodes[i]);
                    }
                }

                return nd;
            }
        }

        internal NodeSetSfy FilletToBoreNodes
        {
            get
            {
                // ElementCount 2 uses one division when FilletDivisions is 1, else the upper
                // fillet's division count. Otherwise the count is a quarter of ElementCount (10
                // gives 2), doubled to 4 for quadratic elements.
                var count = _sfyWinData.ElementCount != 2
                    ? _sfyWinData.ElementCount / 4
                    : _sfyWinData.FilletDivisions == 1 ? 1 : UpperFilletNodes.Count - 1;
                if (_sfyWinData.ElementOrder == ElementOrder.Quad)
                {
                    count *= 2;
                }

                // The line runs from the inner bore node to the last root/fillet node.
                return SfyMesh.CreateNodeLine(_sfyWinData.InnerBoreNode, SequenceExtensions.LastItem<NodeSfy>(TransitionFilletRootNodes), count, _sfyWinData.ElementOrder);
            }
        }

        /// <summary>
        /// create transition fillet root nodes
        /// </summary>
        public NodeSetSfy TransitionFilletRootNodes => ((MGV<string, object>)_cache).LT<NodeSetSfy>("TransitionFilletRootNodes", () =>
        {
            var nd = new NodeSetSfy();

            var filletCurve = _invPlotter.FilletCurve;
            // Root curves, then the transition curve, then the fillet curve are joined into the
            // one path that all these nodes lie on.
            var transitionCurve = CompositeCurve.Create(
                SequenceExtensions.Append<CurveSegment>(
                    SequenceExtensions.Items<CurveSegment>(_invPlotter.RootCurves),
                    new[] { _invPlotter.TransitionCurve, filletCurve })).Join();

            var extraNodes = 0;
            if (filletCurve != null)
            {
                // h is the path length outside the fillet relative to the fillet length. Example:
                // path 12 and fillet 4 give h = 2; FilletDivisions 5 exceeds it, so extraNodes =
                // (int)2.5 = 2. Without a fillet curve, extraNodes stays 0.
                var h = transitionCurve.CalculateLength(7, 1e-06, 1e-09) / filletCurve.CalculateLength(6, 1e-06, 1e-09) - 1d;
                if (h < _sfyWinData.FilletDivisions)
                {
                    extraNodes = (int)(_sfyWinData.FilletDivisions / h);
                }
            }

            // Subdivision depth is floor(log2(TransitionNodeCount)) but at least 7; 300 nodes
            // gives 8.
            var subdivisions = System.Math.Max((int)System.Math.Log(_sfyWinData.TransitionNodeCount, 2d), 7);
            var counter = 1;
            var nodeCount = _sfyWinData.TransitionNodeCount + extraNodes;
            // For quadratic elements an even count drops by one, so the requested count is always
            // odd, in line with the alternating corner/mid flags below.
            if (_sfyWinData.ElementOrder == ElementOrder.Quad && nodeCount % 2 == 0)
            {
                nodeCount--;
            }

            foreach (var point in transitionCurve.DivideEqually(nodeCount, subdivisions, 1e-10, 1e-10))
            {
                var pt = point.ToPoint();
                var n1 = new NodeSfy(ref pt);
                if (_sfyWinData.ElementOrder == ElementOrder.Quad)
                {
                    n1.MidNode = (counter % 2) == 0;
                    counter++;
                }

                nd.Add(n1);
            }

            return nd;
        }
        );

        /// <summary>
        /// Create the mesh and collect its boundary nodes
        /// </summary>
        public SfyMesh CreateTaggedMesh(TaskProgress progress, List<NodeSfy> boundaryNodes)
        {
            // Nodes tagged 12 form the merge set for the adjoining region built next, and those
            // tagged 21 form the merge set for the following stage. Nodes tagged 11 are appended
            // to the caller's boundaryNodes, which is never cleared here.
            var profileMergeNodes = new List<NodeSfy>();
            var sectionMergeNodes = new List<NodeSfy>();
            var filletDivisions = UpperFilletNodes.Count - 1;
            // Every region uses this division count across the tooth; ElementCount 10 gives 3.
            var profileDivisions = _sfyWinData.ElementCount / 4 + 1;
            var order = _sfyWinData.ElementOrder;

            progress.UpdateStatus("Creating Main Profile");
            // The main band runs from the face nodes to the cross-face row.
            var mesh = SfyMesh.Build(_sfyWinData.FaceNodes, CrossWithFaceNodes, profileDivisions, false, true, order);
            foreach (var node in ((ISfyMesh)mesh).Nodes)
            {
                if (node.Tags.Contains(12))
                {
                    sectionMergeNodes.Add(node);
                }
                if (node.Tags.Contains(21))
                {
                    profileMergeNodes.Add(node);
                }
                if (node.Tags.Contains(11))
                {
                    boundaryNodes.Add(node);
                }
                // Tags are cleared once read, so later scans of mesh find tags only on nodes from
                // regions merged afterwards.
                node.Tags.Clear();
            }

            var involuteMesh = SfyMesh.Build(CrossWithFaceNodes, ProfileOrInvoluteNodes, profileDivisions, false, true, order);
            ((ISfyMesh)mesh).Merge(involuteMesh, sectionMergeNodes, true, null);
            // The section list is emptied after each merge, so the next region collects its own
            // set.
            sectionMergeNodes.Clear();
            foreach (var node in ((ISfyMesh)mesh).Nodes)
            {
                // After the profile band is merged, its 21 nodes join profileMergeNodes, its 12
                // tags become ProfileEdge, and its 11, 21 and 22 tags are dropped.
                if (node.Tags.Contains(21))
                {
                    profileMergeNodes.Add(node);
                }
                node.Tags.Remove(11);
                ListExtensions.ReplaceAll<int>(node.Tags, 12, NodeTags.ProfileEdge);
                node.Tags.Remove(21);
                node.Tags.Remove(22);
            }
            progress.IncrementProgress(1);

            progress.UpdateStatus("Creating Fillet");
            var filletMergeNodes = new List<NodeSfy>();
            // The fillet band lies between two node lines: outer fillet node to first face node,
            // and inner fillet node to first cross-face node.
            var filletMesh = SfyMesh.Build(
                SfyMesh.CreateNodeLine(_sfyWinData.OuterFilletNode, _sfyWinData.FaceNodes[0], filletDivisions, order),
                SfyMesh.CreateNodeLine(_sfyWinData.InnerFilletNode, CrossWithFaceNodes[0], filletDivisions, order),
                profileDivisions, true, true, order);
            foreach (var node in ((ISfyMesh)filletMesh).Nodes)
            {
                if (node.Tags.Contains(12))
                {
                    sectionMergeNodes.Add(node);
                }
                if (node.Tags.Contains(21))
                {
                    filletMergeNodes.Add(node);
                }
                if (node.Tags.Contains(11))
                {
                    boundaryNodes.Add(node);
                }
                node.Tags.Clear();
            }

            // The upper fillet region is merged into the fillet band first; the combined band then
            // joins mesh along profileMergeNodes.
            var upperFilletMesh = SfyMesh.Build(
                SfyMesh.CreateNodeLine(_sfyWinData.InnerFilletNode, CrossWithFaceNodes[0], filletDivisions, order),
                UpperFilletNodes, profileDivisions, true, true, order);
            ((ISfyMesh)filletMesh).Merge(upperFilletMesh, sectionMergeNodes, true, null);
            sectionMergeNodes.Clear();
            ((ISfyMesh)mesh).Merge(filletMesh, profileMergeNodes, true, null);
            foreach (var node in ((ISfyMesh)mesh).Nodes)
            {
                if (node.Tags.Contains(21))
                {
                    filletMergeNodes.Add(node);
                }
                node.Tags.Remove(11);
                // Remaining 12 tags are renumbered to 3, after the 21 nodes were moved into
                // filletMergeNodes.
                ListExtensions.ReplaceAll<int>(node.Tags, 12, 3);
                node.Tags.Remove(21);
                node.Tags.Remove(22);
            }

            // The lower regions take their division count from the lower fillet half, not the
            // upper one.
            var lowerDivisions = LowerFilletNodes.Count - 1;
            var lowerFilletMesh = SfyMesh.Build(
                SfyMesh.CreateNodeLine(_sfyWinData.OuterBoreNode, _sfyWinData.OuterFilletNode, lowerDivisions, order),
                SfyMesh.CreateNodeLine(_sfyWinData.InnerBoreNode, _sfyWinData.InnerFilletNode, lowerDivisions, order),
                profileDivisions, true, true, order);
            var boreMergeNodes = new List<NodeSfy>();
            foreach (var node in ((ISfyMesh)lowerFilletMesh).Nodes)
            {
                if (node.Tags.Contains(12))
                {
                    sectionMergeNodes.Add(node);
                }
                if (node.Tags.Contains(21))
                {
                    boreMergeNodes.Add(node);
                }
                if (node.Tags.Contains(11))
                {
                    boundaryNodes.Add(node);
                }
                node.Tags.Clear();
            }

            // The inner lower region ends on LowerFilletNodes, which shares the split node with
            // UpperFilletNodes.
            var innerLowerFilletMesh = SfyMesh.Build(
                SfyMesh.CreateNodeLine(_sfyWinData.InnerBoreNode, _sfyWinData.InnerFilletNode, lowerDivisions, order),
                LowerFilletNodes, profileDivisions, true, true, order);
            ((ISfyMesh)lowerFilletMesh).Merge(innerLowerFilletMesh, sectionMergeNodes, true, null);
            sectionMergeNodes.Clear();
            ((ISfyMesh)mesh).Merge(lowerFilletMesh, filletMergeNodes, true, null);
            foreach (var node in ((ISfyMesh)mesh).Nodes)
            {
                if (node.Tags.Contains(21))
                {
                    boreMergeNodes.Add(node);
                }
                node.Tags.Remove(11);
                ListExtensions.ReplaceAll<int>(node.Tags, 12, 3);
                // At this stage 21 tags are renumbered to 4 instead of removed, after being copied
                // into boreMergeNodes.
                ListExtensions.ReplaceAll<int>(node.Tags, 21, 4);
                node.Tags.Remove(22);
            }
            progress.IncrementProgress(1);

            progress.UpdateStatus("Creating Bore to Fillet");
            // The bore band merges along boreMergeNodes, gathered from the lower fillet region and
            // the main mesh.
            var boreMesh = SfyMesh.Build(_sfyWinData.BoreOuterNodes, _sfyWinData.BoreInnerNodes, profileDivisions, true, true, order);
            ((ISfyMesh)mesh).Merge(boreMesh, boreMergeNodes, true, null);
            foreach (var node in ((ISfyMesh)mesh).Nodes)
            {
                if (node.Tags.Contains(11))
                {
                    boundaryNodes.Add(node);
                }
                node.Tags.Remove(11);
                // Final renumbering: 12 becomes 4 and 21 becomes 5; nodes tagged 11 are first
                // copied to boundaryNodes.
                ListExtensions.ReplaceAll<int>(node.Tags, 12, 4);
                ListExtensions.ReplaceAll<int>(node.Tags, 21, 5);
                node.Tags.Remove(22);
            }
            // Progress advances once per stage, three times in all.
            progress.IncrementProgress(1);

            return mesh;
        }

        /// <summary>
        /// Create the mesh of the profile, fillet and bore
        /// </summary>
        public SfyMesh CreateMesh(TaskProgress progress)
        {
            var mesh = new SfyMesh();
            // singleRow holds when ElementCount is 2 or 3; the cross-face row and the regions that
            // use it are then skipped.
            var halfElements = _sfyWinData.ElementCount / 2;
            var singleRow = halfElements == 1;
            // With FilletDivisions 1 the fillet band is skipped, and the main band starts from a
            // node line from the outer bore node to the first face node.
            var singleFillet = _sfyWinData.FilletDivisions == 1;
            var filletDivisions = singleFillet ? 1 : UpperFilletNodes.Count - 1;
            var involuteDivisions = _sfyWinData.ElementCount / 4 + 1;
            // Example with ElementCount 10: involuteDivisions is 3 and faceDivisions is 5 + 2 - 3
            // = 4.
            var faceDivisions = _sfyWinData.ElementCount / 2 + 2 - involuteDivisions;
            var order = _sfyWinData.ElementOrder;

            if (order == ElementOrder.Quad)
            {
                // For quadratic elements n divisions become 2n - 1: 4 becomes 7 and 3 becomes 5.
                faceDivisions += faceDivisions - 1;
                involuteDivisions += involuteDivisions - 1;
            }

            progress.UpdateStatus("Creating Main Profile");
            var mainMesh = SfyMesh.Build(
                singleFillet
                    ? SfyMesh.CreateNodeLine(_sfyWinData.OuterBoreNode, SequenceExtensions.FirstItem<NodeSfy>(_sfyWinData.FaceNodes), CrossWithFaceNodes.Count() - 1, order)
                    : _sfyWinData.FaceNodes,
                singleRow ? ProfileOrInvoluteNodes : CrossWithFaceNodes,
                faceDivisions, singleFillet, true, order);
            ((ISfyMesh)mesh).Merge(mainMesh, null, false, null);

            if (!singleRow)
            {
                // The profile band lies between the cross-face row and the sampled profile.
                var involuteMesh = SfyMesh.Build(CrossWithFaceNodes, ProfileOrInvoluteNodes, involuteDivisions, false, true, order);
                ((ISfyMesh)mesh).Merge(involuteMesh, null, false, null);
            }
            progress.IncrementProgress(1);

            progress.UpdateStatus("Creating Fillet");
            if (!singleFillet)
            {
                // In the single-row layout the fillet band ends directly on UpperFilletNodes,
                // because no upper fillet region is built.
                var filletMesh = SfyMesh.Build(
                    SfyMesh.CreateNodeLine(_sfyWinData.OuterFilletNode, _sfyWinData.FaceNodes[0], filletDivisions, order),
                    singleRow ? UpperFilletNodes : SfyMesh.CreateNodeLine(_sfyWinData.InnerFilletNode, CrossWithFaceNodes[0], filletDivisions, order),
                    faceDivisions, true, true, order);
                ((ISfyMesh)mesh).Merge(filletMesh, null, false, null);
            }

            if (!singleRow)
            {
                var upperFilletMesh = SfyMesh.Build(
                    SfyMesh.CreateNodeLine(_sfyWinData.InnerFilletNode, CrossWithFaceNodes[0], filletDivisions, order),
                    UpperFilletNodes, involuteDivisions, true, true, order);
                ((ISfyMesh)mesh).Merge(upperFilletMesh, null, false, null);
            }

            // The division count is reset from the lower fillet half before the lower regions are
            // built.
            filletDivisions = singleFillet ? 1 : LowerFilletNodes.Count - 1;
            // Single-row layout: a line from the inner to the outer bore node faces either
            // LowerFilletNodes or, with one fillet division, a line from the last root/fillet node
            // to the last profile node.
            var lowerFilletMesh = SfyMesh.Build(
                singleRow
                    ? SfyMesh.CreateNodeLine(_sfyWinData.InnerBoreNode, _sfyWinData.OuterBoreNode, filletDivisions, order)
                    : SfyMesh.CreateNodeLine(_sfyWinData.OuterBoreNode, _sfyWinData.OuterFilletNode, filletDivisions, order),
                singleRow
                    ? singleFillet
                        ? SfyMesh.CreateNodeLine(SequenceExtensions.LastItem<NodeSfy>(TransitionFilletRootNodes), SequenceExtensions.LastItem<NodeSfy>(ProfileOrInvoluteNodes), filletDivisions, order)
                        : LowerFilletNodes
                    : SfyMesh.CreateNodeLine(_sfyWinData.InnerBoreNode, _sfyWinData.InnerFilletNode, filletDivisions, order),
                faceDivisions, true, true, order);
            ((ISfyMesh)mesh).Merge(lowerFilletMesh, null, false, null);

            if (!singleRow)
            {
                var innerLowerFilletMesh = SfyMesh.Build(
                    SfyMesh.CreateNodeLine(_sfyWinData.InnerBoreNode, _sfyWinData.InnerFilletNode, filletDivisions, order),
                    LowerFilletNodes, involuteDivisions, true, true, order);
                ((ISfyMesh)mesh).Merge(innerLowerFilletMesh, null, false, null);
            }
            progress.IncrementProgress(1);

            progress.UpdateStatus("Creating Bore to Fillet");
            // A bore region is added unless the body is solid and the bore is excluded; the fifth
            // argument to Build is the negation of BoreClosed.
            if (!_sfyWinData.IsSolidBody || _sfyWinData.IncludeBore)
            {
                var boreMesh = SfyMesh.Build(_sfyWinData.BoreOuterNodes, _sfyWinData.BoreInnerNodes, faceDivisions, true, !_sfyWinData.BoreClosed, order);
                ((ISfyMesh)mesh).Merge(boreMesh, null, false, null);
            }

            // CentreNodes is filled only when empty, from mesh nodes whose X and Y both pass
            // XBP.NG with tolerance 1e-09; existing entries are left as they are.
            if (_sfyWinData.CentreNodes.Count() == 0)
            {
                foreach (var node in ((ISfyMesh)mesh).Nodes)
                {
                    if (XBP.NG(node.Position.X, 1e-09) && XBP.NG(node.Position.Y, 1e-09))
                    {
                        _sfyWinData.CentreNodes.Add(node);
                    }
                }
            }

            return mesh;
        }
    }
}
