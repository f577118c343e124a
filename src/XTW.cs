using System.Xml;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// An item of a database, found there by its key.
    /// </summary>
    public abstract class XTW<T> : NamedDatabaseItem
    {
        protected XTW()
        {
        }

        protected XTW(XTW<T> source) : base(source)
        {
            ROO = source.ROO;
        }

        /// <summary>
        /// The key that the database finds this item by.
        /// </summary>
        public T ROO { get; set; }

        /// <summary>
        /// True when the other item is of the same kind and has the same name; derived items
        /// compare their own data after this.
        /// </summary>
        public virtual bool AOO(XTW<T> P) => P != null && P.GetType() == GetType() && P.Name == Name;

        public virtual void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
        }

        /// <summary>
        /// Writes the data of derived items.
        /// </summary>
        protected virtual void YGO(XmlElement P)
        {
        }
    }
}
