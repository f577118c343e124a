using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// A database: items of one kind, each found by its name.
    /// </summary>
    public abstract class OGW<T> : Database, IEnumerable<T>, MGW<YGW, T> where T : class, new()
    {
        private readonly Dictionary<YGW, T> items = new Dictionary<YGW, T>();

        private bool filled;

        protected OGW()
        {
        }

        protected OGW(OGW<T> other)
        {
            foreach (KeyValuePair<YGW, T> item in other.table)
            {
                items[item.Key] = item.Value;
            }

            filled = true;
        }

        public virtual string DefaultItemName => "Default";

        public virtual string NewItemName => "New Item";

        /// <summary>
        /// True when the user may add items.
        /// </summary>
        public virtual bool ARO => true;

        public virtual string ReadableName => Name;

        public virtual DatabaseCategory DatabaseCategory => DatabaseCategory.System;

        public virtual NTW IRO => null;

        /// <summary>
        /// The items a new database starts with.
        /// </summary>
        protected virtual IEnumerable<T> XRO() => Enumerable.Empty<T>();

        /// <summary>
        /// The databases whose items the items of this one refer to, which come first.
        /// </summary>
        protected virtual IEnumerable<Database> UGO() => Enumerable.Empty<Database>();

        /// <summary>
        /// Names of the items that are read-only.
        /// </summary>
        protected virtual IEnumerable<string> XFV => new[] { DefaultItemName };

        /// <summary>
        /// Items are made on first use, so that the default content is built only when needed. They
        /// are made under a lock: another thread (the gears of an FE model are worked out side by
        /// side) waits for them rather than reading the table while it is still empty.
        /// </summary>
        private Dictionary<YGW, T> table
        {
            get
            {
                lock (items)
                {
                    if (!filled)
                    {
                        filled = true;
                        foreach (T item in XRO().ToList())
                        {
                            if (item is XTW<YGW> keyed && keyed.ROO != null && !items.ContainsKey(keyed.ROO))
                            {
                                items[keyed.ROO] = item;
                            }
                        }
                    }

                    return items;
                }
            }
        }

        public IEnumerable<T> XCV => table.Values;

        // The items, in the order they were added.
        public IEnumerator<T> GetEnumerator() => XCV.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public T this[YGW key] => table.TryGetValue(key, out T item) ? item : null;

        public new T this[string name] => this[new YGW(name)];

        protected override object ItemNamed(string name) => this[name];

        /// <summary>
        /// The item that a document being read names, under the key the document maps the name to.
        /// </summary>
        public T SXV(QTV document, string name) => this[document.OG(this, new YGW(name))];

        public T FCV(string name) => this[name];

        public T get_FCV(string name) => this[name];

        public virtual T AFV => FCV(DefaultItemName);

        public bool MAV(string name) => table.ContainsKey(new YGW(name));

        public bool MAV(T item) => table.ContainsValue(item);

        /// <summary>
        /// Builds the default items now rather than on first use.
        /// </summary>
        public void DGO() => _ = table;

        /// <summary>
        /// Puts <paramref name="item"/> into the database under <paramref name="key"/>, in place of
        /// any item of that name.
        /// </summary>
        public void JGO(YGW key, T item)
        {
            if (item is XTW<YGW> keyed)
            {
                keyed.ROO = key;
                keyed.Name = key.Name;
            }

            table[key] = item;
            OnChanged();
        }

        /// <summary>
        /// Adds a new item named by <paramref name="P"/>.
        /// </summary>
        public virtual T EGO(YGW P)
        {
            T item = new T();
            JGO(P, item);
            return item;
        }

        public T EGO(string name) => EGO(new YGW(name));

        /// <summary>
        /// Makes a new item, lets <paramref name="P"/> fill it in (its key included) and adds it.
        /// </summary>
        T MGW<YGW, T>.CRKG(T P)
        {
            string name = (P as NamedDatabaseItem)?.Name ?? NewItemName;
            JGO(new YGW(name.CU(XCV)), P);
            return P;
        }

        protected T CRKG(Action<T> P)
        {
            T item = new T();
            P(item);
            YGW key = item is XTW<YGW> keyed && keyed.ROO != null ? keyed.ROO : new YGW(NewItemName);
            JGO(key, item);
            return item;
        }

        /// <summary>
        /// Stores <paramref name="item"/>, adding it under its own key when the database does not hold it yet.
        /// </summary>
        public void WWY(T item)
        {
            if (!table.ContainsValue(item) && item is XTW<YGW> keyed)
            {
                table[keyed.ROO ?? new YGW(keyed.Name)] = item;
            }

            OnChanged();
        }

        /// <summary>
        /// Takes the item named by <paramref name="key"/> out of the database, if it holds one.
        /// </summary>
        public void LGL(YGW key)
        {
            if (table.Remove(key))
            {
                OnChanged();
            }
        }

        public void LGL(T item, bool notify)
        {
            YGW key = table.FirstOrDefault(x => x.Value == item).Key;
            if (key != null && table.Remove(key) && notify)
            {
                OnChanged();
            }
        }

        /// <summary>
        /// Adds a copy of <paramref name="item"/> (made by its type's copy constructor) under
        /// <paramref name="name"/>, made unique among the items, and returns the copy.
        /// </summary>
        public LTW PBW(string name, LTW item)
        {
            T copy = ReadStateLoad.CreateInstance<T>(item.GetType(), new object[] { item });
            JGO(new YGW(name.CU(XCV)), copy);
            return (LTW)copy;
        }

        /// <summary>
        /// Tells the users of the database that <paramref name="item"/> is about to leave it.
        /// </summary>
        public void PWY(LTW item)
        {
            if (item is T)
            {
                OnChanged();
            }
        }
    }
}
