/*
 * Generates C# source text for rating classes that mirror the gear, gear set and gear mesh design
 * types found by reflection in the Drivetrain assembly. generate runs generateRatingsTemplate,
 * which writes using lines and then three sections in a fixed order, all between a call to QDQG
 * and a call to RDQG. For each qualifying design type, a section strips a known suffix from the
 * type name to get a group name. It then writes a namespace block holding an attributed partial
 * class whose properties hide inherited members with narrower types. Concrete gear set classes
 * also get factory overrides that wrap a design in the rating class of its group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// All output goes through the inherited HIW and KDQG members. KDQG is used in a using
    /// statement around every emitted body, so the nesting of the generated code follows the
    /// nesting of the using scopes here. Every emitted type name is built by string concatenation,
    /// so changing a suffix or namespace rule changes every reference the output makes.
    /// </summary>
    public sealed class DFG : PKV
    {
        #region Constructors
        /// <summary>C:tor</summary>
        public DFG()
        { }
        #endregion //Constructors

        #region Properties
        /// <summary>
        /// Constant string override; it does not vary with the design types found.
        /// </summary>
        public override string Name
        { get { return "RatingsTemplate"; } }
        #endregion

        #region Methods

        protected override void generate()
        {
            generateRatingsTemplate();
        }

        #endregion

        #region Methods: private
        private void generateRatingsTemplate()
        {
            // QDQG is called before any text and RDQG after the last section, so everything
            // written here falls between the two calls.
            base.QDQG();
            base.HIW();
            // These using lines are written into the output; the emitted Meshes and Gears getters
            // depend on IReadOnlyList from System.Collections.Generic and on Cast and ToList from
            // System.Linq.
            base.HIW("using System.Collections.Generic;");
            base.HIW("using System.ComponentModel;");
            base.HIW("using System.Linq;");
            base.HIW("using CALLEMEX.Utility.Property;");
            base.HIW();

            //GEARS
            base.HIW("//Gears:");
            // The sections run in a fixed order: gears, then gear sets, then meshes. Each is
            // preceded by a comment line in the output.
            generateGears();

            //Gear Sets:
            base.HIW("//Gear Sets:");
            generateGearSets();

            //Gear Meshes:
            base.HIW("//Gear Meshes:");
            generateGearMeshes();

            base.RDQG();
        }
        #region Gears
        /// <summary>
        /// Writes one rating class per type from gearTypes. Sorting by lower-cased name keeps the
        /// output order the same whatever order reflection returns the types in.
        /// </summary>
        private void generateGears()
        {
            // Only YFG's namespace and full name are used. The namespace is the root of every
            // emitted gear rating namespace, and the full name is the base class for ratings whose
            // design derives directly from JCU.
            Type gearsAssemblyType = typeof(YFG);

            string gearsAssemblyNamespace = gearsAssemblyType.Namespace;
            foreach (Type gear in gearTypes().OrderBy(P => P.Name.ToLowerInvariant()))
            {
                // Example: a design named StraightBevelDiffGear gives group StraightBevelDiff, so
                // the emitted class is StraightBevelDiffGearRating in namespace <YFG
                // namespace>.StraightBevelDiff.
                string gearGroup = StripGroupName(gear.Name);
                string gearbassName = gearGroup + "Gear";
                // StripGroupName returns an empty string when no known suffix matches; such types
                // get a comment line in the output instead of a class.
                if (gearGroup.Length > 0)
                {                                                                                                             //Gear Group/Class Declaration
                    string namespaceName = gearsAssemblyNamespace + "." + gearGroup;
                    string gearClassName = gearbassName + "Rating";
                    Type baseType = gear.BaseType;
                    // The base rating class mirrors the design's base type. For example, a base
                    // design named XGearDesign yields <YFG namespace>.X.XGearRating.
                    string baseGearGroup = StripGroupName(baseType.Name);
                    string baseBaseClassName = baseGearGroup + "GearRating";
                    string baseClassNamespace = string.Empty;
                    // The base class is chosen in one of three ways. Direct subclasses of JCU
                    // inherit from YFG itself. StraightBevelDiffGear is pinned to the Conical
                    // rating whatever its base type is named. All other types follow their base
                    // design's group.
                    if (baseType == typeof(JCU))
                    {
                        baseClassNamespace = gearsAssemblyType.FullName;
                    }
                    else if (gear == typeof(StraightBevelDiffGear))
                    {
                        baseClassNamespace = gearsAssemblyNamespace + ".Conical.ConicalGearRating";
                    }
                    else
                    {
                        baseClassNamespace = gearsAssemblyNamespace + "." + baseGearGroup + "." + baseBaseClassName;
                    }

                    // Abstract designs produce abstract rating classes, so the emitted hierarchy
                    // keeps the same abstract and concrete split as the design types.
                    string IsAbstractPrefix = gear.IsAbstract ? "abstract " : string.Empty;

                    base.HIW("namespace " + namespaceName);
                    using (base.KDQG())
                    {
                        #region Class
                        addClassAttribute(gearClassName);

                        // Declared partial, so other source files can add members to the same
                        // emitted class.
                        base.HIW("public " + IsAbstractPrefix + "partial class " + gearClassName + " : " + baseClassNamespace);
                        using (base.KDQG())
                        {
                            {   //Add Real Property
                                // Each gear rating gets a typed Real property and a typed GearSet
                                // property. The GearSet type is built from the gear's own group,
                                // so the output names a gear set rating class of the same group.
                                addRealGearLink(gear);
                            }
                            {   //Add Gear Set Property
                                addGearSetLink(gear);
                            }
                        }
                        #endregion
                    }
                    // Blank line separating consecutive namespace blocks.
                    base.HIW();
                }
                else
                {
                    base.HIW($"//Gear Design type {gear.Name} did not fit known naming convention");
                }
            }
        }
        /// <summary>
        /// Uses the same scheme as generateGears, but for mesh design types. The root namespace
        /// comes from JXG, direct subclasses of CCU inherit JXG itself, and
        /// StraightBevelDiffGearMeshDesign is pinned to the Conical mesh rating. Each mesh class
        /// gets Real and a typed Gears list instead of a GearSet link.
        /// </summary>
        private void generateGearMeshes()
        {
            Type gearMeshAssemblyType = typeof(JXG);

            string gearMeshAssemblyNamespace = gearMeshAssemblyType.Namespace;
            foreach (Type mesh in meshTypes().OrderBy(P => P.Name.ToLowerInvariant()))
            {
                // Example: StraightBevelDiffGearMeshDesign matches the GearMeshDesign suffix,
                // giving group StraightBevelDiff and class StraightBevelDiffGearMeshRating.
                string meshGroup = StripGroupName(mesh.Name);
                string meshBaseName = meshGroup + "GearMesh";
                if (meshGroup.Length > 0)
                {   //Gear Group/Class Declaration
                    string namespaceName = gearMeshAssemblyNamespace + "." + meshGroup;
                    string gearMeshClassName = meshBaseName + "Rating";
                    Type baseType = mesh.BaseType;
                    string baseGearMeshGroup = StripGroupName(baseType.Name);
                    string baseMeshBaseClassName = baseGearMeshGroup + "GearMeshRating";
                    string baseClassNamespace = string.Empty;
                    if (baseType == typeof(CCU))
                    {
                        baseClassNamespace = gearMeshAssemblyType.FullName;
                    }
                    else if (mesh == typeof(StraightBevelDiffGearMeshDesign))
                    {
                        baseClassNamespace = gearMeshAssemblyNamespace + ".Conical.ConicalGearMeshRating";
                    }
                    else
                    {
                        baseClassNamespace = gearMeshAssemblyNamespace + "." + baseGearMeshGroup + "." + baseMeshBaseClassName;
                    }

                    string IsAbstractPrefix = mesh.IsAbstract ? "abstract " : string.Empty;


                    base.HIW("namespace " + namespaceName);
                    using (base.KDQG())
                    {
                        #region Class

                        // Written before the class declaration so that the attribute applies to
                        // the emitted class.
                        addClassAttribute(gearMeshClassName);

                        base.HIW("public " + IsAbstractPrefix + "partial class " + gearMeshClassName + " : " + baseClassNamespace);
                        using (base.KDQG())
                        {
                            {   //Add Real Property
                                addRealGearLink(mesh);
                            }
                            {   //Add Gears Property
                                addGearsProperty(mesh);
                            }
                        }
                        #endregion
                    }
                    base.HIW();
                }
                else
                {
                    base.HIW($"//Gear Design type {mesh.Name} did not fit known naming convention");
                }
            }
        }
        #endregion

        #region Gear Sets
        /// <summary>
        /// Uses the same scheme for gear set design types. The root namespace comes from CXG, and
        /// DCU is the root design type. Gear set classes get Real, Meshes and Gears, and concrete
        /// ones also get four factory overrides.
        /// </summary>
        private void generateGearSets()
        {
            Type gearSetAssemblyType = typeof(CXG);

            string gearSetAssemblyNamespace = gearSetAssemblyType.Namespace;
            // Sorted case-insensitively by name, as in the other two sections.
            foreach (Type gearSet in gearSetTypes().OrderBy(P => P.Name.ToLowerInvariant()))
            {
                string gearSetGroup = StripGroupName(gearSet.Name);
                string gearSetBaseName = gearSetGroup + "GearSet";
                if (gearSetGroup.Length > 0)
                {                                                                                                             //Gear Group/Class Declaration
                    string namespaceName = gearSetAssemblyNamespace + "." + gearSetGroup;
                    string gearSetClassName = gearSetBaseName + "Rating";
                    Type baseType = gearSet.BaseType;
                    string baseGearGroup = StripGroupName(baseType.Name);
                    string baseClassBaseClassName = baseGearGroup + "GearSetRating";
                    string baseClassNamespace = string.Empty;
                    if (baseType == typeof(DCU))
                    {
                        baseClassNamespace = gearSetAssemblyType.FullName;
                    }
                    else if (gearSet == typeof(StraightBevelDiffGearSet))
                    {
                        // StraightBevelDiffGearSet is pinned to the Conical gear set rating,
                        // matching the special cases for its gear and mesh.
                        baseClassNamespace = gearSetAssemblyNamespace + ".Conical.ConicalGearSetRating";
                    }
                    else
                    {
                        baseClassNamespace = gearSetAssemblyNamespace + "." + baseGearGroup + "." + baseClassBaseClassName;
                    }

                    string IsAbstractPrefix = gearSet.IsAbstract ? "abstract " : string.Empty;

                    base.HIW("namespace " + namespaceName);
                    using (base.KDQG())
                    {
                        #region Class
                        addClassAttribute(gearSetClassName);

                        base.HIW("public " + IsAbstractPrefix + "partial class " + gearSetClassName + " : " + baseClassNamespace);
                        using (base.KDQG())
                        {
                            {   //Add Real Property
                                addRealGearLink(gearSet);
                            }
                            {   //Add Meshes Property
                                addMeshesAttribute(gearSet);
                            }
                            {   //Add Gears Property
                                addGearsAttribute(gearSet);
                            }
                            // The four overrides are written only for concrete gear sets; each
                            // helper also returns early for abstract types, so this check and
                            // theirs agree.
                            if (!gearSet.IsAbstract)
                            {
                                // Blank line between the properties and the overrides.
                                base.HIW();
                                {   //Add CreateShadowFor override
                                    // The CreateShadowFor pair builds ratings from existing
                                    // designs, and the loadGearFrom and loadMeshFrom pair builds
                                    // them from an XmlElement. All four pass this as the last
                                    // constructor argument of the emitted rating.
                                    addCreateShadowForOverrideGear(gearSet);
                                }
                                {   //Add CreateShadowFor override
                                    addAddCreateShadowForOverrideMesh(gearSet);
                                }
                                {   //Add LoadGearFrom override
                                    addLoadGearFromOvveride(gearSet);
                                }
                                {   //Add LoadMeshFrom override
                                    addLoadMeshFromOvveride(gearSet);
                                }
                            }
                        }
                        #endregion
                    }
                    base.HIW();
                }
                else
                {
                    base.HIW($"//Gear Design type {gearSet.Name} did not fit known naming convention");
                }
            }
        }
        #endregion

        #region Utility
        /// <summary>
        /// Writes a Real property that hides the inherited one with the design's own type, so
        /// callers get the concrete design without casting. The emitted getter uses an explicit
        /// cast of base.Real, which throws InvalidCastException at run time if the stored object is
        /// of another type.
        /// </summary>
        private void addRealGearLink(Type P)
        {
            // Replace removes every occurrence of Design, not only a trailing one. For example,
            // StraightBevelDiffGearMeshDesign becomes StraightBevelDiffGearMesh before
            // serializeName spaces it out.
            string gearDesignName = P.Name.Replace("Design", "");
            string gearDesignTypeString = P.FullName;
            Type designBaseType = typeof(JCU);                           //Design Base TYPE

            // Only concrete types get these two attributes; abstract types get the property alone.
            if (!P.IsAbstract)
            {                                                            //Browsable attributes are used primarily in control property grids.
                                                                         //Attributes applied to properties override properties applied to class declarations.                                                                                //This means that this property should not be displayed and disregards the base class attribute
                base.HIW("[" + base.FDQG + "(false)]");                  //Browsable attribute
                base.HIW("[" + base.NDQG + "(\"" + serializeName(gearDesignName) + "\")]");                   //DisplayName attribute
            }
            // new is required because the base class already has a Real member. P.FullName is used
            // so the output needs no using line for the design namespace.
            base.HIW("public new " + gearDesignTypeString + " Real");
            using (base.KDQG())
            {
                base.HIW("get"); using (base.KDQG()) { base.HIW("return (" + gearDesignTypeString + ")base.Real;"); }
            }

            base.HIW();
        }
        /// <summary>
        /// Writes a GearSet property that hides the base one. For example, group StraightBevelDiff
        /// gives &lt;CXG namespace&gt;.StraightBevelDiff.StraightBevelDiffGearSetRating. Unlike the
        /// other helpers, it writes no attributes and no trailing blank line.
        /// </summary>
        private void addGearSetLink(Type P)
        {
            Type gearSetAssemblyType = typeof(CXG);

            string gearSetAssemblyNamespace = gearSetAssemblyType.Namespace;
            string gearSetGroup = StripGroupName(P.Name);
            string gearSetNamespace = gearSetAssemblyNamespace + "." + gearSetGroup;
            string gearSetBaseClassName = gearSetGroup + "GearSetRating";
            string gearSetTypeString = gearSetNamespace + "." + gearSetBaseClassName;

            base.HIW("public new " + gearSetTypeString + " GearSet");
            using (base.KDQG())
            {
                base.HIW("get"); using (base.KDQG()) { base.HIW("return (" + gearSetTypeString + ")base.GearSet;"); }
            }
        }
        /// <summary>
        /// Writes a Meshes list property for a gear set, typed to the mesh rating class of the same
        /// group under JXG's namespace.
        /// </summary>
        private void addMeshesAttribute(Type P)
        {
            Type gearSetAssemblyType = typeof(JXG);

            string gearMeshAssemblyNamespace = gearSetAssemblyType.Namespace;
            string gearSetGroup = StripGroupName(P.Name);
            string gearSetNamespace = gearMeshAssemblyNamespace + "." + gearSetGroup;
            string gearMeshBaseClassName = gearSetGroup + "GearMeshRating";
            string gearMeshTypeString = gearSetNamespace + "." + gearMeshBaseClassName;

            if (!P.IsAbstract)
            {                                                            //Browsable attributes are used primarily in control property grids.
                                                                         //Attributes applied to properties override properties applied to class declarations.
                                                                         //This means that this property should not be displayed and disregards the base class attribute
                base.HIW("[" + base.FDQG + "(false)]");                  //Browsable attribute
                base.HIW("[" + base.PDQG + "(\"" + serializeName(gearSetGroup) + " Mesh Ratings" + "\")]");  //DisplayName attribute attribute
            }

            base.HIW("public new IReadOnlyList<" + gearMeshTypeString + "> Meshes");
            using (base.KDQG())
            {
                base.HIW("get");
                using (base.KDQG())
                {
                    // The emitted getter builds a new list on every read, and Cast throws if any
                    // element is not of the named type.
                    base.HIW("return base.Meshes.Cast<" + gearMeshTypeString + ">().ToList();");
                }
            }

            base.HIW();
        }
        /// <summary>
        /// Works like addMeshesAttribute but for the Gears list, using YFG's namespace and the
        /// GearRating suffix. It writes no trailing blank line.
        /// </summary>
        private void addGearsAttribute(Type P)
        {
            Type gearSetAssemblyType = typeof(YFG);

            string gearsAssemblyNamespace = gearSetAssemblyType.Namespace;
            string gearSetGroup = StripGroupName(P.Name);
            string gearSetNamespace = gearsAssemblyNamespace + "." + gearSetGroup;
            string gearBaseClassName = gearSetGroup + "GearRating";
            string gearTypeString = gearSetNamespace + "." + gearBaseClassName;

            if (!P.IsAbstract)
            {                                                            //Browsable attributes are used primarily in control property grids.
                                                                         //Attributes applied to properties override properties applied to class declarations.
                                                                         //This means that this property should not be displayed and disregards the base class attribute
                base.HIW("[" + base.FDQG + "(false)]");                  //Browsable attribute
                base.HIW("[" + base.PDQG + "(\"" + serializeName(gearSetGroup) + " Gear Ratings" + "\")]");  //DisplayName attribute attribute
            }

            base.HIW("public new IReadOnlyList<" + gearTypeString + "> Gears");
            using (base.KDQG())
            {
                base.HIW("get");
                using (base.KDQG())
                {
                    base.HIW("return base.Gears.Cast<" + gearTypeString + ">().ToList();");
                }
            }
        }
        #endregion

        #region Create Shadow and Load Overrides
        /// <summary>
        /// Writes the Gears list for mesh ratings. Unlike addGearsAttribute, the element type is
        /// built from JXG's namespace rather than YFG's.
        /// </summary>
        private void addGearsProperty(Type P)
        {
            Type gearMeshAssemblyType = typeof(CCU);
            Type realAssemblyType = typeof(JXG);

            string gearSetGroup = StripGroupName(P.Name);
            // Example: group StraightBevelDiff gives <JXG
            // namespace>.StraightBevelDiff.StraightBevelDiffGearRating.
            string gearRatingNamespace = realAssemblyType.Namespace + "." + gearSetGroup + "." + gearSetGroup + "GearRating";

            if (!P.IsAbstract)
            {                                                            //Browsable attributes are used primarily in control property grids.
                                                                         //Attributes applied to properties override properties applied to class declarations.
                                                                         //This means that this property should not be displayed and disregards the base class attribute
                base.HIW("[" + base.FDQG + "(false)]");                  //Browsable attribute
                base.HIW("[" + base.PDQG + "(\"" + serializeName(gearSetGroup) + " Gear Ratings" + "\")]");  //DisplayName attribute attribute
            }

            base.HIW("public new IReadOnlyList<" + gearRatingNamespace + "> Gears");
            using (base.KDQG())
            {
                base.HIW("get");
                using (base.KDQG())
                {
                    base.HIW("return base.Gears.Cast<" + gearRatingNamespace + ">().ToList();");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Adds Create Shadow For Method Override
        /// </summary>
        /// <param name="P"></param>
        private void addCreateShadowForOverrideGear(Type P)
        {
            // Abstract types return with nothing written; this repeats the filter in
            // generateGearSets.
            if (P.IsAbstract)
                return;

            Type gearAssemblyType = typeof(JCU);
            Type realAssemblyType = typeof(YFG);

            string gearGroup = StripGroupName(P.Name);
            // The design type name is taken from the gear set's own namespace. For a set in
            // namespace N with group G, the emitted cast is to N.GGearDesign.
            string gearDesignNamespace = P.Namespace + "." + gearGroup + "GearDesign";
            string gearRatingNamespace = realAssemblyType.Namespace + "." + gearGroup + "." + gearGroup + "GearRating";

            // Emits a one-line override that casts the gear to the group's design type and wraps
            // it in the group's rating class. A gear of another group would fail the emitted cast
            // at run time.
            base.HIW("public override " + typeof(NRG).FullName + " CreateShadowFor(" + typeof(JCU).FullName + " gear)"); { using (base.KDQG()) { base.HIW("return new " + gearRatingNamespace + "((" + gearDesignNamespace + ")gear" + ", this" + ");"); } }
            base.HIW();
        }
        private void addAddCreateShadowForOverrideMesh(Type P)
        {
            if (P.IsAbstract)
                return;

            Type meshAssemblyType = typeof(CCU);           //Design Base TYPE
            Type realAssemblyType = typeof(JXG);

            string gearGroup = StripGroupName(P.Name);
            // As for gears, the mesh design type is built from the gear set's namespace and group,
            // for example N.GGearMeshDesign.
            string meshDesignNamespace = P.Namespace + "." + gearGroup + "GearMeshDesign";
            string meshRatingNamespace = realAssemblyType.Namespace + "." + gearGroup + "." + gearGroup + "GearMeshRating";
            // The mesh counterpart of the gear override. It has the same name but a CCU parameter,
            // so both overloads can coexist in the emitted class.
            base.HIW("public override " + typeof(ORG).FullName + " CreateShadowFor(" + typeof(CCU).FullName + " mesh)"); { using (base.KDQG()) { base.HIW("return new " + meshRatingNamespace + "((" + meshDesignNamespace + ")mesh" + ", this" + ");"); } }
            base.HIW();
        }
        #endregion

        #region
        /// <summary>
        /// Emits the XML loading counterpart of CreateShadowFor. The rating constructor receives
        /// the XmlElement first, then the cast design, then this.
        /// </summary>
        private void addLoadGearFromOvveride(Type P)
        {
            if (P.IsAbstract)
                return;

            Type gearAssemblyType = typeof(JCU);
            Type realAssemblyType = typeof(YFG);

            string gearGroup = StripGroupName(P.Name);
            string gearDesignNamespace = P.Namespace + "." + gearGroup + "GearDesign";
            string gearRatingNamespace = realAssemblyType.Namespace + "." + gearGroup + "." + gearGroup + "GearRating";
            base.HIW("protected override " + typeof(NRG).FullName + " loadGearFrom(" + typeof(System.Xml.XmlElement).FullName + " gearElement, " + typeof(JCU).FullName + " realGear)"); { using (base.KDQG()) { base.HIW("return new " + gearRatingNamespace + "(gearElement, (" + gearDesignNamespace + ")realGear" + ", this" + ");"); } }
            base.HIW();
        }
        private void addLoadMeshFromOvveride(Type P)
        {
            if (P.IsAbstract)
                return;

            Type meshAssemblyType = typeof(CCU);
            Type realAssemblyType = typeof(JXG);

            string gearGroup = StripGroupName(P.Name);
            string meshDesignNamespace = P.Namespace + "." + gearGroup + "GearMeshDesign";
            string meshRatingNamespace = realAssemblyType.Namespace + "." + gearGroup + "." + gearGroup + "GearMeshRating";
            // This is the last member written for a gear set; unlike the gear version, no blank
            // line follows it.
            base.HIW("protected override " + typeof(ORG).FullName + " loadMeshFrom(" + typeof(System.Xml.XmlElement).FullName + " meshElement, " + typeof(CCU).FullName + " realMesh)"); { using (base.KDQG()) { base.HIW("return new " + meshRatingNamespace + "(meshElement, (" + meshDesignNamespace + ")realMesh" + ", this" + ");"); } }
        }
        #endregion
        #region Utility

        /// <summary>
        /// Writes the class attribute with the spaced form of the class name. For example,
        /// StraightBevelDiffGearRating becomes Straight Bevel Diff Gear Rating before LKU.OVRT is
        /// applied.
        /// </summary>
        private void addClassAttribute(string declaredClassName)
        {
            base.HIW("[" + base.XDQG + "(\"" + serializeName(declaredClassName) + "\")]");
        }
        private string StripGroupName(string P)
        {   //Get the actual group name from a give class name (remove the end part GearDesign, GearSetDesign, GearMeshDesign)
            string meshGroup = string.Empty;
            // Suffixes are tried in list order and the first match wins. No suffix in the list is
            // a tail of another, so the order does not change the result.
            List<string> designClassSuffixes = new List<string>() { "Gear", "GearSet", "GearMesh", "GearDesign", "GearSetDesign", "GearMeshDesign" };
            foreach (string designClassSuffix in designClassSuffixes)
            {
                if (P.EndsWith(designClassSuffix))
                {
                    // Example: StraightBevelDiffGearSetDesign matches GearSetDesign, which is 13
                    // characters, and leaves StraightBevelDiff. A name with no match returns the
                    // empty string.
                    meshGroup = P.Remove(P.Length - designClassSuffix.Length);
                    break;
                }
            }
            return meshGroup;
        }
        private string serializeName(string P)
        {
            // The regex inserts a space after a lowercase letter followed by an uppercase one. It
            // also inserts a space after an uppercase letter followed by an uppercase and then a
            // lowercase letter, so runs of capitals stay together. For example,
            // CylindricalGearSetRating becomes Cylindrical Gear Set Rating, and ABCGear becomes
            // ABC Gear.
            string serializedName = System.Text.RegularExpressions.Regex.Replace(P, "([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))", "$1 ").TrimStart();

            return LKU.OVRT(serializedName);
        }
        private bool isDerviedGearType(Type P)
        {   //is a derived Gear Type that is not abstract OR is the base derived gear type
            // This is equivalent to P.IsAbstract || P.BaseType.IsAbstract, so a concrete type
            // derived from another concrete type is skipped. BaseType is not null here because
            // callers test IsSubclassOf first and && stops before this call.
            return (P.IsAbstract || (!P.IsAbstract && P.BaseType.IsAbstract));
        }

        /// <summary>
        /// IsSubclassOf excludes JCU itself, so the root design type never gets a rating class. The
        /// three finders differ only in their root type, and each lazily re-runs YHW.XT whenever it
        /// is enumerated.
        /// </summary>
        private IEnumerable<Type> gearTypes()
        {
            CallemexAssembly assembly = CallemexAssembly.Drivetrain;
            foreach (Type designType in YHW.XT(assembly, true))
            {
                if (designType.IsSubclassOf(typeof(JCU)) && isDerviedGearType(designType))
                {
                    yield return designType;
                }
            }
        }
        private IEnumerable<Type> gearSetTypes()
        {
            CallemexAssembly assembly = CallemexAssembly.Drivetrain;
            foreach (Type designType in YHW.XT(assembly, true))
            {
                if (designType.IsSubclassOf(typeof(DCU)) && isDerviedGearType(designType))
                {
                    yield return designType;
                }
            }
        }
        private IEnumerable<Type> meshTypes()
        {
            CallemexAssembly assembly = CallemexAssembly.Drivetrain;
            foreach (Type designType in YHW.XT(assembly, true))
            {
                if (designType.IsSubclassOf(typeof(CCU)) && isDerviedGearType(designType))
                {
                    yield return designType;
                }
            }
        }
        #endregion

        #endregion
    }
}
