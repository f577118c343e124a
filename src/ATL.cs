using System.Collections.Generic;
using System.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// A path from an object to one of its properties, e.g. a rule or an axis of the optimiser
    /// charts, and the values it reaches.
    /// </summary>
    public interface ATL
    {
        /// <summary>
        /// The first value the path reaches.
        /// </summary>
        object VIY { get; }

        /// <summary>
        /// The name of the path.
        /// </summary>
        string YIY { get; }

        /// <summary>
        /// The names of the values the path reaches.
        /// </summary>
        IReadOnlyList<string> GPY { get; }

        /// <summary>
        /// The property at the end of the path.
        /// </summary>
        PropertyInfo RNY { get; }

        /// <summary>
        /// The keys of the values the path reaches.
        /// </summary>
        IEnumerable<object> IPY { get; }

        /// <summary>
        /// Set when the path reaches one value by name rather than by number.
        /// </summary>
        bool NIY { get; }

        /// <summary>
        /// The selector of the path, for building a chart axis from it.
        /// </summary>
        object LPY { get; }

        /// <summary>
        /// The options of a path set by name.
        /// </summary>
        object QIY { get; }

        /// <summary>
        /// The unit that the property at the end of the path is shown in, null when it has none.
        /// </summary>
        GFV RIY();

        /// <summary>
        /// The title of the path, with its unit when asked for.
        /// </summary>
        string ECRG(bool withUnit);

        /// <summary>
        /// The paths that this one stands for, one for each value it reaches, or itself.
        /// </summary>
        IEnumerable<ATL> ZRRG(bool includeSelf);

        /// <summary>
        /// The values the path reaches over the candidates of an optimiser.
        /// </summary>
        void VCRG(object optimiser, out List<double> values, bool includeDuplicates, bool inCurrentUnits);

        /// <summary>
        /// True when the path reaches at least one value.
        /// </summary>
        bool VRRG { get; }

        /// <summary>
        /// The types the path passes through, from its root on.
        /// </summary>
        IReadOnlyList<System.Type> DPY { get; }

        /// <summary>
        /// The same path started from another object; keepTitle false titles it by its value type
        /// instead of the property at its end.
        /// </summary>
        ATL RPY(object root, bool keepTitle);

        /// <summary>
        /// Sets the index-th value the path reaches from the given object.
        /// </summary>
        void SetValueAt(object root, int index, object value);
    }
}
