/*
 * Wraps a precomputed ConicalGearGrid for one flank of a zerol gear. The constructor copies the
 * flank, fillet, root and tip arrays and rotates every point once with AlignToFlank, so the
 * getters only return stored arrays. AlignToFlank rotates by one angular pitch for a pinion's
 * convex or a wheel's concave flank. It then adds a teeth-count offset for wheels and a half pitch
 * for pinions with an odd tooth count. GetNode(u, v) instead maps coordinates through the involute
 * table.
 */
namespace CALLEMEX
{

    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Conical;

    public sealed class ZerolGearFacade: ConicalGearFacade
    {
        readonly ConicalGearGrid dcGrid;
        readonly ConicalPoint[,] dcFlankGrid;
        readonly ConicalPoint[,] dcFilletGrid;
        readonly ConicalNode[,] dcRootNodes;
        readonly ConicalNode[,] dcTipNodes;

        public ZerolGearFacade(ConicalGearData gearData, ConicalGearGrid grid, ConicalFlanks flank)
            : base(gearData, flank)
        {
            dcGrid = grid;
            dcFlankGrid = Adjust( flank == ConicalFlanks.Concave ? dcGrid.ConcaveFlankGrid : dcGrid.ConvexFlankGrid, flank );
            dcFilletGrid = Adjust( flank == ConicalFlanks.Concave ? dcGrid.ConcaveFilletGrid : dcGrid.ConvexFilletGrid, flank );
            dcRootNodes = Adjust( flank == ConicalFlanks.Concave ? dcGrid.RootNodes : dcGrid.RootNodes, flank );
            dcTipNodes = Adjust( flank == ConicalFlanks.Concave ? dcGrid.TipNodes : dcGrid.TipNodes, flank );
        }

        public override ConicalPoint[,] FilletGrid => dcFilletGrid;

        public override ConicalPoint[,] FlankGrid => dcFlankGrid;

        public ConicalNode[,] TipNodes => dcTipNodes;

        public override ConicalNode[,] RootNodes => dcRootNodes;

        /// <summary>
        /// A wheel builds the point straight from (v, u) with a zero third coordinate, while a
        /// pinion maps (v, u) through IdealConicalCoordinatesToRoot. The point is then
        /// reverse-mapped through the involute table and scaled by the negated involute sign for
        /// the hand.
        /// </summary>
        public override ConicalNode GetNode( double u, double v )
        {
            ConicalPoint p;
            if (InternalGearData.IsWheel)
            {
                p = new ConicalPoint( v, u, 0.0 );
            }
            else
            {
                p = InternalGearData.IdealConicalCoordinatesToRoot( new ConicalPoint2D( v, u ) );
            }
            InvoluteTable table = InvoluteCoordinates();
            InvolutePoint np = table.ReverseInvolute( ref p, false );
            double sign = -InternalGearData.InvolouteSign( RightHand );
            ConicalNode position = np.Position;
            return ConicalNode.Multiply( sign, ref position );
        }

        /// <summary>
        /// Reads the aligned root nodes; i and j must lie inside that array's bounds.
        /// </summary>
        public override ConicalNode GetNode( int i, int j )
        {
            return dcRootNodes[ i, j ];
        }

        private ConicalPoint[,] Adjust( ConicalPoint[,] points, ConicalFlanks flank )
        {
            // Works on the array CollectionUtility.Copy returns, writing each aligned point back
            // into it.
            ConicalPoint[,] adjusted = CollectionUtility.Copy( points );
            for ( int i = 0; i != adjusted.GetLength( 0 ); i++ )
            {
                for ( int j = 0; j != adjusted.GetLength( 1 ); j++ )
                {
                    adjusted[ i, j ] = AlignToFlank( InternalGearData, in adjusted[ i, j ], flank );
                }
            }
            return adjusted;
        }

        private ConicalNode[,] Adjust( ConicalNode[,] nodes, ConicalFlanks flank )
        {
            ConicalNode[,] adjusted = CollectionUtility.Copy( nodes );
            for ( int i = 0; i != adjusted.GetLength( 0 ); i++ )
            {
                for ( int j = 0; j != adjusted.GetLength( 1 ); j++ )
                {
                    // Each node becomes a point and back, so nodes and points share one alignment
                    // rule.
                    ConicalPoint point = new ConicalPoint( adjusted[ i, j ] );
                    ConicalPoint aligned = AlignToFlank( InternalGearData, in point, flank );
                    adjusted[ i, j ] = new ConicalNode( aligned );
                }
            }
            return adjusted;
        }

        public static ConicalPoint AlignToFlank( ConicalGearData data, in ConicalPoint point, ConicalFlanks flank )
        {
            bool rotateByPitch = data.IsPinion && flank == ConicalFlanks.Convex || data.IsWheel && flank == ConicalFlanks.Concave;
            // The pitch rotation is negative for a left-hand pinion or a right-hand wheel, and
            // positive otherwise.
            int sign = data.IsPinion && data.Hand == Hand.Left || data.IsWheel && data.Hand == Hand.Right ? -1 : 1;
            ConicalPoint result = point;
            if ( rotateByPitch )
            {
                result = ConicalRotation.Rotate( ref result, sign * data.AngularPitch );
            }
            if ( data.IsWheel )
            {
                int mateTeeth = data.IsWheel ? data.GearSet.Pinion.NumberOfTeeth : data.GearSet.Wheel.NumberOfTeeth;
                int teeth = data.NumberOfTeeth;
                int totalTeeth = mateTeeth + teeth;
                // The operators apply left to right: (total % 4) * pitch / 4. Example: 13 + 40 =
                // 53 teeth, 53 % 4 = 1, so the wheel turns by a quarter of its angular pitch.
                double angle = totalTeeth % 4 * data.AngularPitch / 4d;
                OffsetConicalGearData offsetData = data as OffsetConicalGearData;
                if ( offsetData != null )
                {
                    // For offset conical data, the offset over the mean radius and the half pitch
                    // angle are taken off the angle.
                    angle -= offsetData.GearSet.Offset / offsetData.MeanRadius + data.HalfPitchAngle;
                }
                result = ConicalRotation.Rotate( ref result, angle );
                if ( data.Hand == Hand.Left )
                {
                    result = ConicalRotation.Rotate( ref result, data.HalfPitchAngle );
                }
            }
            else if ( !IntegerHelper.IsEven( data.NumberOfTeeth ) )
            {
                result = ConicalRotation.Rotate( ref result, data.HalfPitchAngle );
            }
            return result;
        }

        public static ConicalNode AlignToFlank( ConicalGearData data, in ConicalNode node, ConicalFlanks flank )
        {
            ConicalPoint point = new ConicalPoint( node );
            ConicalPoint aligned = AlignToFlank( data, in point, flank );
            return new ConicalNode( aligned );
        }
    }
}
