namespace CALLEMEX
{
    /// <summary>
    /// Basic machine settings of a conical gear as read from a settings source; the machine
    /// settings classes copy them in.
    /// </summary>
    public sealed class YDE
    {
        /// <summary>Sliding base.</summary>
        public double AT { get; set; }

        /// <summary>Machine root angle.</summary>
        public double PT { get; set; }

        /// <summary>Machine centre to back.</summary>
        public double IT { get; set; }

        /// <summary>Tilt angle.</summary>
        public double VT { get; set; }

        /// <summary>Swivel angle.</summary>
        public double LT { get; set; }

        /// <summary>Horizontal setting (formate).</summary>
        public double YT { get; set; }

        /// <summary>Vertical setting (formate).</summary>
        public double WT { get; set; }

        /// <summary>Basic cradle angle (generated).</summary>
        public double FT { get; set; }

        /// <summary>Blank offset (generated).</summary>
        public double NT { get; set; }

        /// <summary>Radial setting (generated).</summary>
        public double OT { get; set; }

        /// <summary>Ratio of roll (generated).</summary>
        public double XT { get; set; }
    }
}
