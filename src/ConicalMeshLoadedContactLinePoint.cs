/*
 * Holds one analysis point of a contact line as three ZDD values (start, middle and stop) that are
 * fixed at construction and read back through properties.
 */
namespace CALLEMEX

{
    /// <summary>

    /// 啮合线上的分析点，由起点、中点与终点组成

    /// </summary>

    public sealed class ConicalMeshLoadedContactLinePoint

    {

        private readonly ZDD m_start;

        private readonly ZDD m_stop;

        private readonly ZDD m_mid;



        /// <summary>
        /// Arguments come in start, stop, mid order, so the middle ZDD is the third argument.
        /// </summary>
        public ConicalMeshLoadedContactLinePoint( ZDD start, ZDD stop, ZDD mid, ConicalMeshLoadedContactLine line )
           
        {

            this.m_start = start;

            this.m_stop = stop;

            this.m_mid = mid;

        }



        /// <summary>

        /// 中点

        /// </summary>

        public ZDD MidPoint => this.m_mid;



        /// <summary>

        /// 终点

        /// </summary>

        public ZDD StopPoint => this.m_stop;



        /// <summary>

        /// 起点

        /// </summary>

        public ZDD StartPoint => this.m_start;



        public override string ToString()

        {
            return ( "Start point: " + this.StartPoint );
        }



    }

}
