using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Key and value pairs in the order they are added; a key may occur more than once.
    /// </summary>
    public class QIL<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
    {
        public int FT => Count;

        public void QT(TKey key, TValue value) => Add(new KeyValuePair<TKey, TValue>(key, value));

        /// <summary>
        /// Sorts the pairs by key; pairs with equal keys keep their order.
        /// </summary>
        public void OT()
        {
            List<KeyValuePair<TKey, TValue>> sorted = this.OrderBy(pair => pair.Key).ToList();
            Clear();
            AddRange(sorted);
        }
    }
}
