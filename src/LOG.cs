namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml;
    using Utility.Property;

    /// <summary>
    /// A factory which constructs concept gear mesh ratings.
    /// </summary>
    [Description("Concept Gear Set Rating")]
    public sealed class LOG : CXG
    {
        /// <summary> 
        /// The name of the raing method 
        /// </summary>
        public const String FVG = "None";
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="design">The gear set design that will be rated</param>
        /// <param name="loadCase">The defined load case</param>
        public LOG(DCU design, LDU loadCase) : base(design, loadCase)
        {
        }

        /// <summary>
        /// Promotes a default constructed xml
        /// node into a concept gear rating factory.
        /// </summary>
        /// <param name="node">The default constructed node</param>
        /// <param name="design">The gear design to be rated</param>
        public LOG(XmlElement node, DCU design) : base(node, design)
        {
        }

        #region ExtentionOf
        /// <summary>
        /// Returns null
        /// </summary>
        /// <returns></returns>
        protected override PEU YDV()
        {
            // A concept set has no rating method (its identifier is "None"), so this override
            // supplies nothing and always returns null.
            return null;
        }
        #endregion

        /// <summary>
        /// The gear rating method
        /// indentifier.
        /// </summary>
        [SFL("Rating")]
        public override String DUC => FVG;
        #region Properties
        /// <summary>
        /// The concept gear set.
        /// </summary>
        [ExpandableProperty("Concept Gear Set")]
        [Browsable(false)]
        public new QOU MFW => (QOU)base.MFW;

        /// <summary>
        /// The list of gear mesh ratings.
        /// </summary>
        [NamedObjectList("Concept Mesh Ratings")]
        [Browsable(false)]
        public IReadOnlyList<POG> JTGT
        {
            // Each get builds a new list from the base entries. Cast throws InvalidCastException
            // if any entry is not a POG; the HTV(CCU) and GTV overrides below create POG
            // instances.
            get { return base.JTGT.Cast<POG>().ToList(); }
        }

        /// <summary>
        /// A list of gear ratings one for each gear.
        /// </summary>
        [NamedObjectList("Concept Gear Ratings")]
        [Browsable(false)]
        public IReadOnlyList<OOG> NTGT
        {
            // Works like the mesh list: each get builds a new list, and every entry must be an
            // OOG, as created by HTV(JCU) and TTV.
            get { return base.NTGT.Cast<OOG>().ToList(); }
        }
        #endregion

        /// <summary>
        /// Overrides the abstract gear rating method <see cref="CXG.HTV(JCU)"/>.
        /// Creates a conical gear rating.
        /// </summary>
        /// <param name="gear">The virtual conical gear</param>
        /// <returns>A concept conical gear rating</returns>
        public override NRG HTV(JCU gear) => new OOG((MOU)gear, this);

        /// <summary>
        /// Overrides the abstract rating method <see cref="CXG.HTV(CCU)"/>
        /// Creates a virtual conical gear mesh rating.
        /// </summary>
        /// <param name="mesh">The conical gear mesh.</param>
        /// <returns>A virtual conical mesh rating.</returns>
        public override ORG HTV(CCU mesh) => new POG((EOU)mesh, this);

        /// <summary>
        /// Overrides default deserialization 
        /// to use a concept conical gear rating.
        /// </summary>
        /// <param name="node">The saved data</param>
        /// <param name="gear">The conical gear set to rate</param>
        protected override NRG TTV(XmlElement node, JCU gear) => new OOG(node, (MOU)gear, this);

        /// <summary>
        /// Overrides default deserialization
        /// to use a virtual conical gear mesh rating
        /// </summary>
        /// <param name="node">The saved data</param>
        /// <param name="mesh">The conical gear mesh</param>
        /// <returns>A virtual conical gear mesh rating</returns>
        protected override ORG GTV(XmlElement node, CCU mesh) => new POG(node, (EOU)mesh, this);
    }
}
