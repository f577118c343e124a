/*
 * Keeps a list of design constraints, each tying a property path to an allowed numeric range and a
 * severity, and reports their bounds to the rest of the design code. Paths start from a PWU design
 * and reach its gears through NTGT and its gear sets through JTGT. InstantiateDefaultConstraints
 * builds the default set, and ResetConstraints rebuilds it. Lookups match a constraint by the path
 * of a lambda and fall back to an unbounded range when none matches or its reportable flag is off.
 * RHM stores named MHM entries, starts with one default entry and, after restoring, tops up
 * entries whose names are in XFV from the first entry's constraints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Databases;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Reflection;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Provides an abstract description of a parameter in a design calculation together with constraints for what is a valid
    /// value for the parameter.
    /// </summary>
    [Description( "Cylindrical Gear Design Constraints" )]
    public sealed class MHM : WGW
    {
        #region Character of a MHM instance

        /// <summary>
        /// List order is the order ApplyConstraints checks in and the order ConstraintFor searches
        /// in, where the first path match wins.
        /// </summary>
        [Serialisation.PropertyElement( "DesignConstraints" )]
        private List<DesignConstraint> m_constraints = new List<DesignConstraint>();

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        [Obsolete( "This constructor should be called by NamedDatabase.Create only." )]
        public MHM()
        {
            // Only this constructor loads the defaults; the copy constructor takes the source's
            // constraints as they are.
            InstantiateDefaultConstraints();
        }

        public MHM( MHM sivdbe )
            : base( sivdbe )
        {
            // Each constraint is copied into a new DesignConstraint owned by this instance, so the
            // copy holds no constraint object of the source.
            m_constraints.AddRange( sivdbe.m_constraints.Select( constraint => new DesignConstraint( constraint, this ) ) );
        }

        private void InstantiateDefaultConstraints()
        {
            // Root path over PWU. The gear and gear set paths below extend it through EachMember,
            // so every default constraint is reached from a design.
            ExpandableExpression<PWU> cgdExpression =
                new ExpandableExpression<PWU>( typeof( PWU ), null, null );

            #region CylindricalGearDesign problem specific constraints

            // Bounds written in degrees are converted to radians, so JBO's stored range is 0 to
            // the radian value of 35 degrees. This constraint may be classed as an error or a
            // warning.
            DesignConstraint pressureAngleConstraint =
                AddConstraint( cgdExpression, cgd => cgd.JBO,
                    0.0, UnitConversions.ToRadians( 35.0 ) );

            pressureAngleConstraint.PossibleClassesOfError = new List<StatusItemSeverity>
                { StatusItemSeverity.Error, StatusItemSeverity.Warning };

            AddConstraint( cgdExpression, cgd => cgd.MBO,
                UnitConversions.ToRadians( 10.0 ), UnitConversions.ToRadians( 30.0 ) );
            AddConstraint( cgdExpression, cgd => cgd.UBO, 5E-4, 0.03 );

            #endregion

            #region CylindricalGear related constraints

            ExpandableExpression<DZU> gExpression =
                cgdExpression.EachMember<DZU>( cgd => cgd.NTGT );

            AddConstraint( gExpression, g => g.SYO, 8, 120 ).SelectGearToApplyTo =
                new EnumWithSelectedValue<StatusItemSeverity>( StatusItemSeverity.Warning );
            // PositiveInfinity leaves the range open above, so only the 0.3 lower bound limits it.
            // TJXT reads this bound.
            DesignConstraint tipThicknessConstraint = AddConstraint( gExpression, g => g.TipThicknessFactor, .3, double.PositiveInfinity );
            tipThicknessConstraint.PossibleClassesOfError = new List<StatusItemSeverity> { StatusItemSeverity.Error,
                StatusItemSeverity.Warning };

            // With the reportable flag off, WEXT returns negative infinity for JRV, so
            // MinimumFaceWidthFor ignores this 1E-4 floor until the flag is turned on.
            AddConstraint( gExpression, g => g.JRV, 1E-4, double.PositiveInfinity ).ReportableFieldSelected = false;

            DesignConstraint faceWidthRatioConstraint =
                AddConstraint( gExpression, g => g.FaceWidthByDiameterRatio, .06, double.PositiveInfinity );
            // Turned on so that WEXT, and through it MinimumFaceWidthFor, uses the 0.06 ratio.
            faceWidthRatioConstraint.ReportableFieldSelected = true;
            faceWidthRatioConstraint.SelectGearToApplyTo = new EnumWithSelectedValue<StatusItemSeverity>( StatusItemSeverity.Warning );

            #endregion

            #region CylindricalGearSet related constraints

            ExpandableExpression<QYU> gsExpression =
                cgdExpression.EachMember<QYU>( cgd => cgd.JTGT );
            DesignConstraint contactRatioConstraint = AddConstraint( gsExpression, gs => gs.FYGT,
                1.0, double.PositiveInfinity );
            contactRatioConstraint.PossibleClassesOfError = new List<StatusItemSeverity> { StatusItemSeverity.Error,
                StatusItemSeverity.Warning };

            DesignConstraint profileShiftConstraint =
                AddConstraint( gsExpression, gs => gs.MFFT, -1.5, 2.0 );
            // At Error, a failed MFFT check stops ApplyConstraints whenever addError or
            // addCriticalError is set.
            profileShiftConstraint.SelectGearToApplyTo = new EnumWithSelectedValue<StatusItemSeverity>( StatusItemSeverity.Error );

            #endregion

            #region CylindricalGearRim related constraints

            // The gear holds its rim, so rim constraints are evaluated once per gear.
            ExpandableExpression<DZU> rimExpression = gExpression;

            DesignConstraint webThicknessConstraint =
                AddConstraint( rimExpression, r => r.RealWebThickness, 5E-4, double.PositiveInfinity );
            // Not reportable, so WEXT treats this web thickness bound as absent and returns
            // negative infinity for it.
            webThicknessConstraint.ReportableFieldSelected = false;
            webThicknessConstraint.SelectGearToApplyTo = new EnumWithSelectedValue<StatusItemSeverity>( StatusItemSeverity.Warning );

            DesignConstraint rimThicknessConstraint =
                AddConstraint( rimExpression, r => r.RimThickness, 1E-3, double.PositiveInfinity );
            // For the same reason, MinimumRimThicknessFor's RimThickness term is negative infinity
            // while this stays off, and the WOFT term or the floor decides.
            rimThicknessConstraint.ReportableFieldSelected = false;
            rimThicknessConstraint.SelectGearToApplyTo = new EnumWithSelectedValue<StatusItemSeverity>( StatusItemSeverity.Warning );

            // The rim thickness factor is the gear's rim thickness over its whole depth (WOFT, 1.2 by default).
            AddConstraint( rimExpression, r => r.WOFT, .06, double.PositiveInfinity );

            #endregion
        }

        /// <summary>
        /// Drops every constraint, user-added ones included, before the defaults are added again.
        /// </summary>
        public void ResetConstraints()
        {
            m_constraints.Clear();
            InstantiateDefaultConstraints();
        }

        /// <summary>
        /// Turns the lambda into a path under owner, then calls the double range overload.
        /// </summary>
        private DesignConstraint AddConstraint<P>( ExpandableExpression<P> owner, Expression<Func<P, double>> expression,
            double lowerBound, double upperBound )
        {
            return AddConstraint( owner.Member( expression ), lowerBound, upperBound );
        }

        /// <summary>
        /// Integer counterpart; its target overload stores the limits in LimitsI rather than
        /// ContraintRange.
        /// </summary>
        private DesignConstraint AddConstraint<P>( ExpandableExpression<P> owner, Expression<Func<P, int>> expression, int lowerBound,
                                  int upperBound )
        {
            return AddConstraint( owner.Member( expression ), lowerBound, upperBound );
        }

        private DesignConstraint AddConstraint( ReportablePropertyPath expression, double lowerBound, double upperBound )
        {
            // Every constraint made here is undeletable and starts at Warning, which callers may
            // change afterwards, as the MFFT constraint does with Error.
            DesignConstraint dc = new DesignConstraint( expression, this ) { CanDelete = false };
            dc.ContraintRange = new DoubleRange( lowerBound, upperBound );
            dc.SelectGearToApplyTo = new EnumWithSelectedValue<StatusItemSeverity>( StatusItemSeverity.Warning );
            AddConstraint( dc );
            return dc;
        }

        private DesignConstraint AddConstraint( ReportablePropertyPath expression, int lowerBound, int upperBound )
        {
            DesignConstraint dc = new DesignConstraint( expression, this ) { CanDelete = false };
            dc.LimitsI = new IntRange( lowerBound, upperBound );
            dc.SelectGearToApplyTo = new EnumWithSelectedValue<StatusItemSeverity>( StatusItemSeverity.Warning );
            AddConstraint( dc );
            return dc;
        }

        public double WEXT<P>( Expression<Func<P, double>> expression )
        {
            // Returns the lower bound, or negative infinity when no constraint matches or its
            // reportable flag is off. For example, the default tip thickness factor gives 0.3
            // while its flag is on.
            DesignConstraint dc = ConstraintFor( expression );

            return dc == null || !dc.ReportableFieldSelected ? double.NegativeInfinity : dc.ContraintRange.Min;
        }

        public double YEXT<P>( Expression<Func<P, double>> expression )
        {
            // Mirrors WEXT for the upper bound, falling back to positive infinity.
            DesignConstraint dc = ConstraintFor( expression );

            return dc == null || !dc.ReportableFieldSelected ? double.PositiveInfinity : dc.ContraintRange.Max;
        }

        public IntRange BEXT<P>( Expression<Func<P, int>> expression )
        {
            // With no usable constraint, the full int range is returned.
            DesignConstraint dc = ConstraintFor( expression );

            return dc == null || !dc.ReportableFieldSelected ? new IntRange(int.MinValue, int.MaxValue) : dc.LimitsI;
        }

        public DoubleRange BEXT<P>( Expression<Func<P, double>> expression )
        {
            // The whole range for a double member, unbounded on both sides when no usable
            // constraint exists.
            DesignConstraint dc = ConstraintFor( expression );

            return dc == null || !dc.ReportableFieldSelected
                ? new DoubleRange( double.NegativeInfinity, double.PositiveInfinity )
                : dc.ContraintRange;
        }

        public DesignConstraint ConstraintFor<P>( Expression<Func<P, double>> expression )
        {
            return ConstraintFor<P, double>( expression );
        }

        public DesignConstraint ConstraintFor<P>( Expression<Func<P, int>> expression )
        {
            return ConstraintFor<P, int>( expression );
        }

        private DesignConstraint ConstraintFor<P, T>( Expression<Func<P, T>> expression )
        {
            // Builds the query path from a fresh root of type P and returns the first constraint
            // whose path matches it, or null when none does.
            ExpandableExpression<T> member = new ExpandableExpression<P>( null, null ).Member( expression );

            return Constraints.FirstOrDefault( c => c.MatchesPath( member ) );
        }

        public void ApplyConstraints( PWU design, HAL uv, bool addError,
            bool addCriticalError, bool isManualAction )
        {
            foreach( DesignConstraint constraint in Constraints )
            {
                // Every constraint is checked. A failure ends the loop, leaving later constraints
                // unchecked, when the constraint is at Error and either flag is set, or at Warning
                // and addCriticalError is set. Example: with addError true and addCriticalError
                // false, a failing Warning constraint lets the loop go on, while a failing Error
                // one ends it.
                if( !constraint.checkValue( design, uv, addError, addCriticalError, isManualAction ) )
                    if( ( addError || addCriticalError ) && constraint.SelectGearToApplyTo.SelectedItem == StatusItemSeverity.Error
                        || addCriticalError && constraint.SelectGearToApplyTo.SelectedItem == StatusItemSeverity.Warning )
                        return;
            }
        }

        /// <summary>
        /// Returns the collection of all the constraints.
        /// </summary>
        [NamedObjectList( "Design Constraints" )]
        public IReadOnlyList<DesignConstraint> Constraints
        {
            // The live list is exposed read-only; changes go through the Add and Remove methods.
            get { return m_constraints; }
        }

        public void AddConstraints( IEnumerable<ReportableProperty> expressions )
        {
            // Wraps each property in a new constraint owned by this instance. Unlike the defaults,
            // CanDelete and the severity are not set here.
            m_constraints.AddRange( expressions.Select( GetConstraint ) );
        }

        public void AddConstraint( DesignConstraint constraint )
        {
            // No duplicate check: adding a path that is already present leaves two constraints,
            // and ConstraintFor finds only the first.
            m_constraints.Add( constraint );
        }

        public void RemoveConstraint( DesignConstraint constraint )
        {
            // List.Remove drops the first equal entry and does nothing when none is found.
            m_constraints.Remove( constraint );
        }

        /// <summary>
        /// See <see cref="m_constraints"/>.
        /// </summary>
        public MHM Clone()
        {
            MHM result = new MHM( this );

            // After copying, every constraint in the clone has DesignConstraintsConstraints
            // pointed at the clone rather than at this instance.
            foreach( DesignConstraint constraint in result.m_constraints )
                constraint.DesignConstraintsConstraints = result;

            return result;
        }

        public double MinimumFaceWidthFor( double referenceLength )
        {
            // Example: with the 0.06 ratio and a reference length of 50, the ratio term is 3.
            // While the JRV constraint is not reportable its term is negative infinity, so the
            // result is 3. A reference length of 0 gives 0.
            double resultObject = XMath.Maximum( 0.0,
                WEXT<DZU>( g => g.JRV ),
                WEXT<DZU>( g => g.FaceWidthByDiameterRatio ) * referenceLength );
            return resultObject;
        }

        public double MinimumRimThicknessFor( double referenceLength )
        {
            // Same scheme as face width, but the floor is 1E-6 rather than zero, so the result is
            // always positive. The reference length is the whole depth, as the factor's.
            double resultObject = XMath.Maximum( 1E-6,
                WEXT<DZU>( r => r.RimThickness ),
                WEXT<DZU>( r => r.WOFT ) * referenceLength );
            // Example: if the 0.06 WOFT bound is reportable and the reference length is 2.25, the
            // result is 0.135, since the RimThickness term stays at negative infinity while that
            // constraint is not reportable.
            return resultObject;
        }

        /// <summary>
        /// The smallest tip thickness for a normal module: the lower bound of the tip thickness factor.
        /// </summary>
        public double TJXT( double P ) => WEXT<DZU>( g => g.TipThicknessFactor ) * P;

        /// <summary>
        /// The smallest clearance between a gear's start of active profile and its root form
        /// diameter for a normal module (DZU.DWFT, in modules); negative infinity when it has no constraint.
        /// </summary>
        public double HJXT( double P ) => WEXT<DZU>( x => x.DWFT ) * P;

        /// <summary>
        /// Used as the method group in AddConstraints. CanDelete and the severity stay at
        /// DesignConstraint's own defaults.
        /// </summary>
        private DesignConstraint GetConstraint( ReportableProperty expression )
        {
            return new DesignConstraint( expression, this );
        }

        #endregion
    }

    /// <summary>
    /// Provides a database of named <see cref="MHM"/> instances. Essentially a collection.
    /// </summary>
    [Description( "Cylindrical Gear Design Constraints Database" )]
    public sealed class RHM : Database<MHM>
    {
        public RHM()
        {
        }

        /// <summary>
        /// This constructor is to be used through <see cref="Activator.CreateInstance(Type)"/> by Database.Clone() only and
        /// should never be used outside of that context.
        /// </summary>
        [Obsolete( "This constructor is to be used through Activator.CreateInstance by Database.Clone() only and " +
                   "should never be used outside of that context." )]
        protected RHM( RHM cdcdb )
            : base( cdcdb )
        {
        }

        /// <summary>
        /// The type of the editor control for the database.
        /// </summary>
        private static readonly CallemexTypeReference Editor =
            new CallemexTypeReference( CallemexAssembly.GearsGUI,
                "CALLEMEX.GearsGUI.Cylindrical.CylindricalDesignConstraintsDatabaseEditorControl" );

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static RHM Instance
        {
            get { return XGW.OT.GT<RHM>(); }
        }

        protected override IEnumerable<MHM> GetInitialItems()
        {
            // Seeds the database with a single entry named by DefaultItemName, "Constraints".
            yield return CreateItem( DefaultItemName );
        }

        protected override void doPostRestoreHouseKeeping()
        {
            base.doPostRestoreHouseKeeping();

            // Base housekeeping runs first. The first item then serves as the template that other
            // entries are topped up from, and First throws if the database is empty.
            MHM defaultEntry = Items.First();

            // Only entries whose names are in XFV are updated; every other entry keeps its
            // restored constraints unchanged.
            foreach( MHM entry in Items.Where( item => XFV.Contains( item.Name ) ) )
            {
                // Make sure all new constraints are added.
                foreach( DesignConstraint newConstraint in defaultEntry.Constraints.Where( constraint =>
                    !entry.Constraints.Any( o => o.MatchesPath( constraint.propertyPath ) ) ) )
                {
                    // Missing constraints are found by path and copied with the entry as owner, so
                    // constraints the entry already holds keep their stored ranges and flags.
                    entry.AddConstraint( new DesignConstraint( newConstraint, entry ) );
                }

                // Remove constraints whose member is not present anymore.
                foreach( DesignConstraint conToRemove in entry.Constraints.Where(
                    o => !o.propertyPath.IsValid ).ToList() )
                {
                    // The ToList above takes a snapshot first, because removing from the list
                    // while the Where query enumerates it would throw.
                    entry.RemoveConstraint( conToRemove );
                }
            }
        }

        /// <summary>
        /// The default name for items.
        /// </summary>
        public override string DefaultItemName
        {
            get { return "Constraints"; }
        }

        /// <summary>
        /// Returns the name of the database.
        /// </summary>
        public override string Name
        {
            get { return "CylindricalGearDesignConstraintsDatabase"; }
        }
        /// <summary>
        /// Returns the naming prefix for new entries.
        /// </summary>
        public override string NewItemName
        {
            get { return "New Constraints"; }
        }
        /// <summary>
        /// Returns the descriptive name of the class.
        /// </summary>
        public override string ReadableName
        {
            get { return "Cylindrical Gear Design Constraints Database"; }
        }

        /// <summary>
        /// Gets the editor for the specific database.
        /// </summary>
        public override IDatabaseEditorControl EditorControlTemplate
        {
            get
            {
                // Creates a new editor from the type reference on each read. The cast throws if
                // the referenced type does not implement IDatabaseEditorControl.
                IDatabaseEditorControl result = (IDatabaseEditorControl) Editor.CreateInstance();
                return result;
            }
        }

        /// <summary>
        /// Retrieves the nature of the database.
        /// </summary>
        public override DatabaseCategory DatabaseCategory
        {
            get { return DatabaseCategory.Operational; }
        }
    }
}
