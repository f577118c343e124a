/*
 * Supplies the gear-set duty-cycle strategy database. Its default searches are not built here;
 * they are derived from whatever the base class yields. XRO materialises the base defaults and
 * returns an empty list when there are none. Otherwise it hands them to VJRT together with an LLG
 * variable path and its MFW/MWRT flank sub-path.
 */
using CALLEMEX.UtilityGUI.Databases;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Micro Geometry Gear Set Duty Cycle Design Space Search Strategy Database")]
    public sealed class MEU : YGN
    {
        [System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected MEU(MEU source) : base(source)
        {  }

        public MEU() { }

        public static MEU Instance
        {
            get
            {
                return XGW.OT.GT<MEU>();
            }
        }

        public override string ReadableName
        {
            get
            {
                return "Micro Geometry Design Space Search Strategy Database - Gear Set Duty Cycle";                
            }
        }

        public override string NYV
        {
            get
            {
                return "Gear Set Duty Cycle Micro Geometries";
            }
        }

        public override string Name
        {
            get
            {
                return "MicroGeometryDesignSpaceSearchStrategyDatabaseGearSetDutyCycle";
            }
        }

        public override NTW IRO
        {
            get
            {
                // The editor pairs VQM variables with LLG rather than NDU, matching the LLG path
                // built in XRO.
                return ParetoOptimisationStrategyDatabaseEditorControl.Create<VQM, LLG>();
            }
        }

        protected override System.Collections.Generic.IEnumerable<ZDN> XRO()
        {

            // ToList materialises the base iterator once, so Any and VJRT work on the same list
            // instead of enumerating the base again.
            var result = base.XRO().ToList();
            var micro_geometry_variables = new GGL<LLG>();
            // The flank path is MFW followed by MWRT on the duty-cycle variables. It is built
            // before the emptiness check, so it is created even when nothing is returned.
            var flank_variables = micro_geometry_variables.NFRG(x => x.MFW).OFRG(x => x.MWRT);
            // With no base defaults, VJRT is not called and the result is a new empty list.
            if (!result.Any())
            {
                return new System.Collections.Generic.List<ZDN>();
            }

            return VJRT(result, micro_geometry_variables, flank_variables);                           

        }
    }
}
