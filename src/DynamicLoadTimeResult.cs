namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Dynamic Load results for a specific time.
    /// </summary>
    public sealed class DynamicLoadTimeResult
    {
        #region Private Fields

        /// <summary>
        /// Changing contact lines within mesh position.
        /// Each time d value from DynamicLoaded Contact points are stored.
        /// d values are ordered with contact lines.
        /// </summary>
        private List<ATU> contactLines;

        /// <summary>
        /// Index of mesh position.
        /// Index allows quick reference to determine if mesh output is synchronised with
        /// instance of desired time, mesh position, transmission error and losses.
        /// </summary>
        private int timeId;

        /// <summary>
        /// Mesh position angle was calculate for.
        /// </summary>
        private double time;

        /// <summary>
        /// If true data stored for a specific time is not the default.
        /// The default should only be adjacent to the entry mesh position stored prior to LTCA calc load balance mode.
        /// For the Static Calculator Objective Mode the default mesh will be the mesh postion of the peak contact stress or max HCR (Correction Index 1),
        /// For the User Specified Mesh Position Index Mode the default mesh will be Correction Index 1.
        /// </summary>
        private bool isDefaulted = true;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicLoadTimeResult"/> class.
        /// </summary>
        public DynamicLoadTimeResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicLoadTimeResult"/> class.
        /// Dynamic load calculation results for a specific time.
        /// </summary>
        /// <param name="contactLines">Contact lines each of which contains a row of contact points containing d values.</param>
        /// <param name="timeId">Index of mesh position.</param>
        /// <param name="time">Mesh position angle.</param>
        /// <param name="isDefaulted">if set to <c>true</c> data stored for a specific time is not the default.</param>
        public DynamicLoadTimeResult(
            List<ATU> contactLines,
            int timeId,
            double time,
            bool isDefaulted)
        {
            // The properties are set before isDefaulted, but none of them depend on each other, so
            // the order does not matter. The list is stored as the same reference, not copied.
            this.Time = time;
            this.TimeId = timeId;
            this.ContactLines = contactLines;
            this.isDefaulted = isDefaulted;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the contact lines.
        /// DLoaded Contact lines each of which contains a row of contact points containing d values.
        /// </summary>
        /// <value>
        /// The contact lines.
        /// </value>
        public List<ATU> ContactLines
        {
            get { return this.contactLines; }
            // This can be assigned null, and nothing here checks for it.
            set { this.contactLines = value; }
        }

        /// <summary>
        /// Gets or sets the mesh id.
        /// Index of which this time data is stored as a list of which of mesh id index.
        /// </summary>
        /// <value>
        /// The time id.
        /// </value>
        public int TimeId
        {
            get { return this.timeId; }
            set { this.timeId = value; }
        }

        /// <summary>
        /// Gets or sets the time.
        /// Mesh position angle.
        /// </summary>
        /// <value>
        /// The time.
        /// </value>
        public double Time
        {
            get { return this.time; }
            set { this.time = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is defaulted.
        /// True if data stored for a specific time is not the default.
        /// The default should only be adjacent to the entry mesh position stored prior to LTCA calc load balance mode.
        /// For the Static Calculator Objective Mode the default mesh will be the mesh postion of the peak contact stress or max HCR (Correction Index 1),
        /// For the User Specified Mesh Position Index Mode the default mesh will be Correction Index 1.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is defaulted; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaulted
        {
            get { return this.isDefaulted; }
            set { this.isDefaulted = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Combines Values for Mesh position and time step index.
        /// </summary>
        /// <returns>Mesh Load Condition</returns>
        public override string ToString()
        {
            return string.Format("Time ID: {0}; Time: {1}", this.TimeId, this.Time);
        }
        #endregion Public Methods
    }
}
