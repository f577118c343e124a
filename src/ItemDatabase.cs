/*
 * Keeps items as key and item pairs in one list, so lookups by key or name scan the list and give
 * the first match or null. FGO, Add and Remove change the list and call OnChanged; LoadFromXml
 * appends to it directly without that call. ZHV writes Item elements, which LoadFromXml reads back
 * through the subclass's CreateItem, and Dispose disposes the disposable items before emptying the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// A database of items that a design owns, each kept under its key, in the order added.
    /// </summary>
    public abstract class ItemDatabase<T> : Database, IEnumerable<T>, IDisposable where T : class
    {
        private const string ItemTag = "Item";

        private const string NameTag = "Name";

        private const string ContentTag = "FEModel";

        private readonly List<KeyValuePair<YGW, T>> items = new List<KeyValuePair<YGW, T>>();

        public abstract T NewItem { get; }

        public virtual string DefaultItemName => "Default";

        public virtual string NewItemName => "New Item";

        public virtual EditorDescriptor Editor => null;

        public virtual bool CanMakeNew => true;

        public virtual bool AllowLink => false;

        public IEnumerable<T> AllItems => items.Select(x => x.Value);

        public abstract T CreateItem(YGW key);

        public abstract T CreateItem(XmlElement element, TaskProgress progress);

        public T this[string name] => this[new YGW(name)];

        /// <summary>
        /// A missing key yields the default pair, whose Value is null, so the lookup returns null
        /// rather than throwing.
        /// </summary>
        public T this[YGW key] => items.FirstOrDefault(x => x.Key.Equals(key)).Value;

        protected override object ItemNamed(string name) => this[name];

        /// <summary>
        /// Matches by reference, so an equal but distinct item counts as absent.
        /// </summary>
        public bool MAV(object item) => items.Any(x => ReferenceEquals(x.Value, item));

        // Adds an item under its own name, made unique within the database.
        public void FGO(object item)
        {
            // The item must be a T; anything else makes the cast throw before the list changes.
            T value = (T)item;
            string name = (value as CALLEMEXObjectBase)?.Name ?? NewItemName;
            string unique = name;
            // If Gear and Gear (2) are taken, the key becomes Gear (3); the loop relies on a free
            // key reading back null.
            for (int i = 2; this[unique] != null; i++)
            {
                unique = name + " (" + i + ")";
            }
            Add(new YGW(unique), value);
        }

        public void Add(YGW key, T item)
        {
            // An existing key keeps its place and takes the new item, so keys stay unique and the
            // order follows first insertion.
            int index = items.FindIndex(x => x.Key.Equals(key));
            if (index >= 0)
            {
                items[index] = new KeyValuePair<YGW, T>(key, item);
            }
            else
            {
                items.Add(new KeyValuePair<YGW, T>(key, item));
            }
            OnChanged();
        }

        public bool Remove(YGW key)
        {
            bool removed = items.RemoveAll(x => x.Key.Equals(key)) > 0;
            if (removed)
            {
                OnChanged();
            }
            return removed;
        }

        // Writes each item as an Item element holding its name and its content.
        public void ZHV(XmlElement element, bool forComparison)
        {
            foreach (KeyValuePair<YGW, T> item in items)
            {
                // Items that are not YRG get no content, because the null-conditional call below
                // also skips evaluating its arguments, including the HRV.WT in them.
                XmlElement itemElement = HRV.WT(element, ItemTag);
                HRV.NT(itemElement, NameTag, item.Key.Name);
                (item.Value as YRG)?.AddExtraXmlTo(HRV.WT(itemElement, ContentTag), TaskProgress.NullTaskProgress, forComparison);
            }
        }

        protected void LoadFromXml(XmlElement element, TaskProgress progress)
        {
            foreach (XmlElement itemElement in element.ChildNodes.OfType<XmlElement>().Where(x => x.Name == ItemTag))
            {
                // When HRV.VT returns false, loading stops with XmlReadException and keeps the
                // items already read.
                if (!HRV.VT(itemElement, NameTag, out string name))
                {
                    throw new XmlReadException("A database item has no name.");
                }
                // A null item is skipped; pairs go in without Add's check, so a repeated stored
                // name gives two pairs and lookups find the first.
                T item = CreateItem(itemElement, progress);
                if (item != null)
                {
                    items.Add(new KeyValuePair<YGW, T>(new YGW(name), item));
                }
            }
        }

        // The item takes the name that it was stored under.
        protected void ReadItemState(T item, XmlElement element)
        {
            if (item is CALLEMEXObjectBase named && HRV.VT(element, NameTag, out string name))
            {
                named.Name = name;
            }
        }

        public IEnumerator<T> GetEnumerator() => AllItems.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public virtual void Dispose()
        {
            foreach (IDisposable item in AllItems.OfType<IDisposable>())
            {
                item.Dispose();
            }
            items.Clear();
        }
    }
}
