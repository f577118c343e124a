using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// The record of a property that changed from one value to another. Undo sets the old value
    /// back on the object the change was made to, redo the new one; an enum property may be
    /// recorded by the names of its values.
    /// </summary>
    public abstract class EOV<T> : DOV
    {
        private readonly DDL target;

        [BJV("OldValue")]
        private T oldValue;

        [BJV("NewValue")]
        private T newValue;

        protected EOV()
        {
        }

        protected EOV(DDL target, T oldValue)
            : this(target, oldValue, oldValue)
        {
        }

        protected EOV(DDL target, T oldValue, T newValue)
        {
            this.target = target;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public T YVQG => oldValue;

        public T WVQG => newValue;

        public override void VOO(object obj) => SetValue(obj, oldValue);

        public override void LOO(object obj) => SetValue(obj, newValue);

        /// <summary>
        /// The property was set again before the change was recorded: the new value follows it.
        /// </summary>
        public virtual void OHV(ATL sender, object value)
        {
            if (value is T typed)
            {
                newValue = typed;
            }
        }

        protected DDL SVQG(object obj) => target;

        /// <summary>
        /// The object reached from the given one along the path of the change.
        /// </summary>
        protected TT HLQG<TT>(object obj)
        {
            object current = obj;
            foreach (string step in (target?.Path ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current = current.GetType().GetProperty(step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(current, null);
            }
            return (TT)current;
        }

        private void SetValue(object obj, T value)
        {
            PropertyInfo property = target?.Owner?.RNY;
            if (property == null || !property.CanWrite)
            {
                return;
            }
            object owner = HLQG<object>(obj);
            object converted = value;
            if (property.PropertyType.IsEnum && value is string name)
            {
                converted = Enum.GetValues(property.PropertyType).Cast<object>().First(v => v.ToString().Replace('_', ' ') == name
                    || property.PropertyType.GetField(v.ToString()).GetCustomAttribute<DescriptionAttribute>()?.Description == name);
            }
            property.SetValue(owner, converted);
        }
    }
}
