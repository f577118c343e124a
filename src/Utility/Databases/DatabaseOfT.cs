using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX.Utility.Databases
{
    /// <summary>
    /// A database held in memory: items of one kind, each found by its name, starting with the
    /// items that GetInitialItems makes.
    /// </summary>
    public abstract class Database<T> : OGW<T> where T : class, new()
    {
        protected Database()
        {
        }

        protected Database(Database<T> other) : base(other)
        {
        }

        public IEnumerable<T> Items => XCV;

        public T DefaultItem => AFV;

        public virtual bool CanUserAdd => ARO;

        public virtual NamedMethodInfo OperateButtonMethod => null;

        public virtual IDatabaseEditorControl EditorControlTemplate => null;

        public virtual IBurnishedAPI ApiClass => null;

        public T CreateItem(string name) => EGO(name);

        protected virtual IEnumerable<T> GetInitialItems() => Enumerable.Empty<T>();

        protected sealed override IEnumerable<T> XRO() => GetInitialItems();

        protected virtual IEnumerable<DatabaseCustomUnit> GetCustomUnits() => Enumerable.Empty<DatabaseCustomUnit>();

        /// <summary>
        /// Tidies the items after the database has been read back.
        /// </summary>
        protected virtual void doPostRestoreHouseKeeping()
        {
        }
    }
}
