/*
 * Supplies a gear-set strategy database with two built-in design space searches, one for each
 * flank. XRO yields them right flank first, then left flank. Each default is built the same way:
 * EGO creates an empty search with a label, AddFlankDesignVariables adds two pinion design
 * variables chosen by a flank selector lambda, and AddDesignTargets adds the same five targets.
 * Only the selector differs (LEAT or OEAT), so both defaults share identical ranges and targets.
 */
using CALLEMEX.UtilityGUI.Databases;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
    [Description("Micro Geometry Gear Set Design Space Search Strategy Database")]
    public sealed class JEU : YGN
    {
        /// <summary>
        /// Copy constructor that only forwards the source to the base; this class adds no fields of
        /// its own, so there is nothing further to copy.
        /// </summary>
        [System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected JEU(JEU source) : base(source)
        {  }

        public JEU() { }

        /// <summary>
        /// Resolved through XGW.OT.GT&lt;JEU&gt;() on every access; no instance is cached in this
        /// class.
        /// </summary>
        public static JEU Instance
        {
            get
            {
                return XGW.OT.GT<JEU>();
            }
        }

        public override string ReadableName
        {
            get
            {
                return "Micro Geometry Design Space Search Strategy Database - Gear Set";                
            }
        }

        public override string NYV
        {
            get
            {
                return "Gear Set Micro Geometries";
            }
        }

        public override string Name
        {
            get
            {
                return "MicroGeometryDesignSpaceSearchStrategyDatabaseGearSet";
            }
        }

        /// <summary>
        /// A new editor is built on each get, typed on VQM and NDU. These are the same variable
        /// types that AddFlankDesignVariables and AddDesignTargets use to build their paths.
        /// </summary>
        public override NTW IRO
        {
            get
            {
                return ParetoOptimisationStrategyDatabaseEditorControl.Create<VQM, NDU>();
            }
        }

        private ZDN CreateRightFlankDefault()
        {
            // The label passed to EGO is the only thing besides the flank selector that tells the
            // two defaults apart.
            var design_space_search = EGO("Default - Right Flank");

            AddFlankDesignVariables(design_space_search, x => x.NFRG(y => y.LEAT));
            AddDesignTargets(design_space_search);

            return design_space_search;
        }

        private ZDN CreateLeftFlankDefault()
        {
            var design_space_search = EGO("Default - Left Flank");

            // Same as the right-flank default except that the selector follows OEAT instead of
            // LEAT.
            AddFlankDesignVariables(design_space_search, x => x.NFRG(y => y.OEAT));
            AddDesignTargets(design_space_search);

            return design_space_search;
        }

        /// <summary>
        /// flank_selector is applied twice to the same pinion path, once before VUGT and once
        /// before OUGT, so both design variables below belong to one flank.
        /// </summary>
        private void AddFlankDesignVariables(ZDN design_space_search, Func<GGL<JQM>, GGL<YJM>> flank_selector)
        {
            var pinion_variables = new GGL<VQM>().OFRG(x => x.NTGT);
            var pinion_alpha_alpha_mg = flank_selector(pinion_variables).NFRG(x => x.VUGT);
            var pinion_alpha_alpha_aa = flank_selector(pinion_variables).NFRG(x => x.OUGT);

            // Both variables are entered as a percentage in the range 0 to 20 with OQB set to 2;
            // change them together to keep the two flank variables consistent.
            design_space_search.DAUG(new HDN(pinion_alpha_alpha_mg.NFRG(x => x.TMGT), design_space_search)
            {
                WEY = SpecifyOptimisationInputAs.Percentage,
                LEY = new MathUtility.DoubleRange(0, 20),
                OQB = 2
            });
            design_space_search.DAUG(new HDN(pinion_alpha_alpha_aa.NFRG(x => x.DJGT), design_space_search)
            {
                WEY = SpecifyOptimisationInputAs.Percentage,
                LEY = new MathUtility.DoubleRange(0, 20),
                OQB = 2
            });
        }

        /// <summary>
        /// Adds five targets: ELV (NOY 20) and SRGT (NOY 1000) are maximised; UKGT and MKGT (NOY
        /// 1.0 each) and NDV (NOY 90) are minimised.
        /// </summary>
        void AddDesignTargets(ZDN design_space_search)
        {
            var gear_set_variables = new GGL<NDU>();

            var gear_set_micro_geometry_micropitting_iso_design_variables = gear_set_variables.OFRG(x => x.MTRT);
            // OFRG is used for MTRT and NFRG for SAGT, so the two target groups are reached
            // through different path steps.
            var gear_set_micro_geometry_load_independent_cof_variables = gear_set_variables.NFRG(x => x.SAGT);

            // This is the same object as the SAGT path, not a separate path, so UKGT and MKGT are
            // read from under SAGT.
            var gear_set_micro_geometry_design_criteria_variables = gear_set_micro_geometry_load_independent_cof_variables;

            design_space_search.MAUG(new DDN(gear_set_micro_geometry_micropitting_iso_design_variables.NFRG(x => x.ELV), design_space_search)
            {
                CFUG = TargetingPropertyTo.Maximise,
                NOY = 20
            });

            design_space_search.MAUG(new DDN(gear_set_micro_geometry_micropitting_iso_design_variables.NFRG(x => x.SRGT), design_space_search)
            {
                CFUG = TargetingPropertyTo.Maximise,
                NOY = 1000
            });

            design_space_search.MAUG(new DDN(gear_set_micro_geometry_design_criteria_variables.NFRG(x => x.UKGT), design_space_search)
            {
                CFUG = TargetingPropertyTo.Minimise,
                NOY = 1.0
            });

            design_space_search.MAUG(new DDN(gear_set_micro_geometry_design_criteria_variables.NFRG(x => x.MKGT), design_space_search)
            {
                CFUG = TargetingPropertyTo.Minimise,
                NOY = 1.0
            });

            // JTGT is taken under the SAGT path, so NDV sits two levels below the gear set
            // variables.
            var gear_set_micro_geometry_load_independent_cof_specification_variables = gear_set_micro_geometry_load_independent_cof_variables.OFRG(x => x.JTGT);

            design_space_search.MAUG(new DDN(gear_set_micro_geometry_load_independent_cof_specification_variables.NFRG(x => x.NDV), design_space_search)
            {
                CFUG = TargetingPropertyTo.Minimise,
                NOY = 90
            });
        }

        /// <summary>
        /// The order is fixed: the right-flank default comes first, then the left.
        /// </summary>
        protected override IEnumerable<ZDN> XRO()
        {
            yield return CreateRightFlankDefault();
            yield return CreateLeftFlankDefault();
        }
    }
}
