/*
 * Groups the input setters that share one group key into a named optimisation target. Its display
 * name joins the given name with every setter's name, and disposing it disposes each setter and
 * drops the key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Optimisation Target
    /// </summary>
    [Description("Optimisation Target")]
    public sealed class WEU<T0> : HDV, IDisposable where T0 : class
    {
        private object groupKey;

        /// <summary>
        /// Input Setters - "Input Setters"<br/>
        /// Optimisation Inputs  - "Input Setters"
        /// </summary>
        [NamedObjectList(@"Input Setters")]
        public IReadOnlyList<PGN<T0>> InputSetters => inputSetters;

        private readonly System.Collections.Generic.List<PGN<T0>> inputSetters;

        private readonly string name;

        #region Public Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public WEU(string P, object TT, IEnumerable<PGN<T0>> GT)
        {
            groupKey = TT;
            // ToList copies the sequence once, so a lazily built group is enumerated only here and
            // the setters stay fixed afterwards.
            inputSetters = GT.ToList();
            name = P;
        }

        #endregion

        #region HDV Implementation

        /// <inheritdoc/>
        public override string Name
        {
            get
            {
                // Setter names are appended with no separator, e.g. name "Mass" with setters "A"
                // and "B" gives "MassAB".
                StringBuilder result = new(FQRT);
                foreach (PGN<T0> item in InputSetters)
                {
                    _ = result.Append(item.Name);
                }

                return result.ToString();
            }
        }

        #endregion HDV Implementation

        /// <summary>
        /// Name - "Name"
        /// </summary>
        [SFL(@"Name")]
        public string FQRT => name;

        /// <summary>
        /// Disposes the input setters.
        /// </summary>
        public void Dispose()
        {
            // The target owns its setters; after Dispose the list still holds them, already
            // disposed.
            foreach (PGN<T0> inputSetter in InputSetters)
            {
                inputSetter.Dispose();
            }

            groupKey = null;
        }
    }
}
