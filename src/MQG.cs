using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Abstract base class for an enumerable set of values.
    /// </summary>
    public abstract class MQG : IEnumerable<double>, QUL
    {

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public abstract IEnumerator<double> GetEnumerator();
        

        /// <summary>
        /// Initializes a new instance of the <see cref="MQG"/> class.
        /// </summary>
        protected MQG()
        {
            
        }

        
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the abstract generic one, so both enumeration
            // forms walk the same sequence of doubles.
            return this.GetEnumerator();
        }

    }
}
