using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description(@"Conical Gear Duty Cycle Rating")]
    public sealed class QOG
        : GXG
    {
        public QOG(JCU GearDesign, UXG DutyCycleRating)
            : base(GearDesign, DutyCycleRating) { }

        /// <summary>
        /// Creates the rating from an XML element.
        /// </summary>
        public QOG(System.Xml.XmlElement Element, JCU GearDesign, UXG DutyCycleRating)
            : base(GearDesign, DutyCycleRating)
        {
            // The base is built without the element, so the XML is read only after base
            // construction has finished.
            WHV(Element);
        }

        /// <summary>
        /// Gets the conical gear set duty cycle rating to which this conical gear duty cycle rating belongs.
        /// </summary>
        [ExpandableProperty(@"Conical Gear Set Design Duty Cycle", DoNotInspectDerivedPropertyReturnTypes = true)]
        public ROG YFGT
        {
            get
            {
                // The "as" cast gives null, rather than throwing, when the set rating is not a
                // ROG.
                return QTGT as ROG;
            }
        }

        /// <summary>
        /// Gets all of the conical gear ratings in this conical gear set rating.
        /// </summary>
        [NamedObjectList(@"Conical Gear Ratings", DoNotInspectDerivedPropertyReturnTypes = true)]
        [Browsable(false)]
        public IReadOnlyList<KOG> BFGT
        {
            get
            {
                // Each read builds a new list. Cast throws InvalidCastException if any base rating
                // is not a KOG.
                return base.BFGT.Cast<KOG>().ToList();
            }
        }

        /// <summary>
        /// Gets the concave flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Concave Flank Rating")]
        public override MFG GDV
        {
            get
            {
                // Concave
                return new MFG(this, GearFlanks.FlankA);
            }
        }

        /// <summary>
        /// Gets the convex flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Convex Flank Rating")]
        public override MFG DDV
        {
            get
            {
                // Convex
                return new MFG(this, GearFlanks.FlankB);
            }
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base properties are yielded first, so the flank entries always come at the end
                // of the sequence.
                foreach (var BaseProperty in base.invalidReportableProperties) { yield return BaseProperty; }
                // Report flank properties
                if (!MFW.QTGT.JHL)
                {
                    yield return () => DDV;
                    yield return () => GDV;
                }
            }
        }
    }

    /// <summary>
    /// Gear rating for one conical gear, in a conical gear set rating worksheet.
    /// </summary>
    [Description(@"Conical Gear Rating")]
    public abstract class KOG
        : YFG
    {
        protected KOG(RNU GearDesign, XOG SetRating)
            : base(GearDesign, SetRating) { }

        /// <summary>
        /// Gets the concave flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Concave Flank Rating")]
        public override MFG GDV
        {
            get
            {
                // Concave
                return new MFG(this, MFW.URCT(ConicalFlanks.Concave));
            }
        }

        /// <summary>
        /// Gets the convex flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Convex Flank Rating")]
        public override MFG DDV
        {
            get
            {
                // Convex
                return new MFG(this, MFW.URCT(ConicalFlanks.Convex));
            }
        }

        public override TTD SDV
        {
            // Delegates to the gear design, so this rating holds no value of its own.
            get { return MFW.SDV; }
        }

        /// <summary>
        /// Gets the list of failure modes that could be applicable.
        /// </summary>
        protected override List<FailureModes> UDV
        {
            get
            {
                // Both QHL and JHL on the set design must be true, or no failure modes apply. The
                // result is then an empty list, never null.
                if (!QTGT.MFW.QHL || !QTGT.MFW.JHL) return new List<FailureModes>();
                // When NFGT is true, only the pinion modes are listed. Otherwise the bevel gear
                // modes come first and the pinion modes follow.
                if (NFGT) return new List<FailureModes> { FailureModes.BendingOfPinionTeeth, FailureModes.PittingOfPinionTeeth };
                return new List<FailureModes> { FailureModes.BendingOfBevelGearTeeth, FailureModes.PittingOfBevelGearTeeth, FailureModes.BendingOfPinionTeeth, FailureModes.PittingOfPinionTeeth };
            }
        }

        /// <summary>
        /// Gets the worksheet to which this sheet belongs.
        /// </summary>
        public new RNU MFW
        {
            // A direct cast, so it throws if the base design is not an RNU.
            get { return (RNU)base.MFW; }
        }

        /// <summary>
        /// Gets the bevel gear set rating, of which this bevel or hypoid gear rating is a part.
        /// </summary>
        public new XOG QTGT
        {
            // Throws if the owning set rating is not an XOG.
            get { return (XOG)base.QTGT; }
        }
    }

    /// <summary>
    /// Gear analysis worksheet for conical gear sets.
    /// </summary>
    [Description(@"Conical Gear Set Rating")]
    public abstract class XOG
        : CXG
    {
        /// <summary>
        /// Gets the override rating method.
        /// </summary>
        [BJV(@"OverrideRatingMethod")]
        private readonly Gears.GearDesigns.Bevel.OverrideRatingMethods KWG;

        protected XOG(LNU SetDesign, LDU Analysis)
            : base(SetDesign, Analysis) { }

        protected XOG(LNU SetDesign, LDU Analysis, Gears.GearDesigns.Bevel.OverrideRatingMethods Method)
            : base(SetDesign, Analysis)
        {
            // This is the only constructor that sets the override. The field is readonly, so it
            // cannot change afterwards.
            KWG = Method;
        }

        /// <summary>
        /// KWG is not assigned by this constructor.
        /// </summary>
        protected XOG(System.Xml.XmlElement Element, LNU SetDesign)
            : base(Element, SetDesign) { }

        /// <summary>
        /// Gets a value indicating whether to use Gleason methods.
        /// </summary>
        public bool VBDT
        {
            // An explicit AGMA override always gives false and an explicit Gleason override always
            // gives true. Any other value of KWG falls back to MFW.YQL. Constructors that take no
            // method leave KWG at the enum's default value.
            get { return KWG == CALLEMEX.Gears.GearDesigns.Bevel.OverrideRatingMethods.AGMA ? false : KWG == CALLEMEX.Gears.GearDesigns.Bevel.OverrideRatingMethods.Gleason ? true : MFW.YQL; }
        }

        /// <summary>
        /// Gets a value indicating if Gleason or KIMOS method ratings are allowed.
        /// </summary>
        public bool LBDT
        {
            get { return MFW.BQL; }
        }

        protected override PEU YDV()
        {
            // Returns null for every conical gear set.
            return null;
        }

        /// <summary>
        /// Gets the worksheet to which this sheet belongs.
        /// </summary>
        public new LNU MFW
        {
            get { return (LNU)base.MFW; }
        }

        /// <summary>
        /// Gets all of the contact ratings in this mesh rating.
        /// </summary>
        public IReadOnlyList<FOG> JTGT
        {
            get { return base.JTGT.Cast<FOG>().ToList(); }
        }

        /// <summary>
        /// Gets all of the conical gear ratings in this conical gear set rating.
        /// </summary>
        public IReadOnlyList<KOG> NTGT
        {
            get { return base.NTGT.Cast<KOG>().ToList(); }
        }
    }

    [Description(@"Concept Gear Duty Cycle Rating")]
    public sealed class AOG
        : GXG
    {
        public AOG(JCU GearDesign, UXG DutyCycleRating)
            : base(GearDesign, DutyCycleRating) { }

        /// <summary>
        /// Creates the rating from an XML element.
        /// </summary>
        public AOG(System.Xml.XmlElement Element, JCU GearDesign, UXG DutyCycleRating)
            : base(GearDesign, DutyCycleRating)
        {
            WHV(Element);
        }

        /// <summary>
        /// Gets the left flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Left Flank Rating")]
        public override MFG GDV
        {
            get
            {
                return new MFG(this, GearFlanks.FlankA);
            }
        }

        /// <summary>
        /// Gets the right flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Right Flank Rating")]
        public override MFG DDV
        {
            get
            {
                return new MFG(this, GearFlanks.FlankB);
            }
        }
    }

    /// <summary>
    /// Gear Mesh duty cycle rating for concept gear meshes
    /// </summary>
    [Description(@"Concept Gear Mesh Duty Cycle Rating")]
    public sealed class IOG
        : EXG
    {
        public IOG(EOU MeshDesign, VOG DutyCycleRating)
            : base(MeshDesign, DutyCycleRating) { }

        /// <summary>
        /// Creates the rating from an XML element.
        /// </summary>
        public IOG(System.Xml.XmlElement Element, EOU MeshDesign, VOG DutyCycleRating)
            : base(Element, MeshDesign, DutyCycleRating) { }
    }

    /// <summary>
    /// Gear analysis worksheet for concept gear mesh
    /// </summary>
    [Description(@"Concept Gear Mesh Rating")]
    public sealed class POG
        : JXG
    {
        public POG(CCU MeshDesign, CXG SetRating)
            : base(MeshDesign, SetRating) { }

        /// <summary>
        /// Creates the rating from an XML element.
        /// </summary>
        public POG(System.Xml.XmlElement Element, CCU MeshDesign, CXG SetRating)
            : base(Element, MeshDesign, SetRating) { }

        /// <summary>
        /// Gets the rating worksheet for the supplied gear.
        /// </summary>
        /// <returns>Null, since concept gears don't have rating worksheets (yet).</returns>
        public override JFG UUV(YFG Gear)
        {
            // Returns null for every gear, so callers must handle a missing worksheet.
            return null;
        }

        /// <summary>
        /// Gets whether it is possible to perform tooth analysis.
        /// </summary>
        public override bool MUV
        {
            // Always false, because concept meshes offer no tooth analysis.
            get { return false; }
        }

        public override bool IDV(GearFlanks Flank)
        {
            // Returns false for every flank.
            return false;
        }

        public override bool RUV(out string MinimumLengthMessage)
        {
            // The message is formatted from the runtime type of the mesh design. The method then
            // always reports failure.
            MinimumLengthMessage = LIG.Format(NHW.EG(MFW.GetType()));
            return false;
        }

        /// <summary>
        /// Gets worksheet for this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Concept Gear Mesh")]
        [Browsable(false)]
        public new EOU MFW
        {
            get { return (EOU)base.MFW; }
        }

        /// <summary>
        /// Gets all of the concept gear ratings in this concept gear mesh rating.
        /// </summary>
        [NamedObjectList(@"Concept Gear Ratings")]
        [Browsable(false)]
        public IReadOnlyList<OOG> NTGT
        {
            get { return base.NTGT.Cast<OOG>().ToList(); }
        }
    }

    /// <summary>
    /// Gear Analysis worksheet for concept gears.
    /// </summary>
    [Description(@"Concept Gear Rating")]
    public sealed class OOG
        : YFG
    {
        public OOG(JCU GearDesign, CXG SetRating)
            : base(GearDesign, SetRating) { }

        public OOG(System.Xml.XmlElement Element, JCU GearDesign, CXG SetRating)
            : this(GearDesign, SetRating)
        {
            WHV(Element);
        }

        protected override List<FailureModes> UDV
        {
            // Concept gears always have an empty failure mode list.
            get { return new List<FailureModes>(); }
        }

        /// <summary>
        /// Gets a list of properties of the mesh that might indicate a configuration problem.
        /// If non-empty, an error message will be shown.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (System.Linq.Expressions.Expression<GXL> P in base.invalidReportableProperties) { yield return P; }

                // Unlike the conical duty cycle rating, all eight properties are reported here,
                // including both flanks. None of them depends on any condition.
                yield return () => RDV;
                yield return () => KDV;
                yield return () => CDV;
                yield return () => FDV;
                yield return () => XDV;
                yield return () => ADV;
                yield return () => GDV;
                yield return () => DDV;
            }
        }

        /// <summary>
        /// Gets the concave flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Concave Flank Rating")]
        public override MFG GDV
        {
            get
            {
                // Overridden only to label the property as the concave flank; the value comes
                // straight from the base.
                return base.GDV;
            }
        }

        /// <summary>
        /// Gets the convex flank rating of this gear mesh.
        /// </summary>
        [ExpandableProperty(@"Convex Flank Rating")]
        public override MFG DDV
        {
            get
            {
                // Overridden only to label the property as the convex flank; the value comes
                // straight from the base.
                return base.DDV;
            }
        }


        /// <summary>
        /// Gets the concept gear associated with this rating.
        /// </summary>
        [Browsable(false)]
        [ExpandableProperty(@"Concept Gear")]
        public new MOU MFW
        {
            get { return (MOU)base.MFW; }
        }

        /// <summary>
        /// Gets the concept mesh rating of which this concept gear rating is a part.
        /// </summary>
        public new LOG QTGT
        {
            get { return (LOG)base.QTGT; }
        }
    }
}
