using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    // Checks added to the status that objects work out for themselves: each is registered for a
    // type and runs on every object of that type, or of one derived from it, after its own checks.
    public sealed class AddedStatusChecks
    {
        private readonly List<KeyValuePair<Type, Action<object, HAL>>> checks = new List<KeyValuePair<Type, Action<object, HAL>>>();

        public void Add<T>(Action<T, HAL> check) =>
            checks.Add(new KeyValuePair<Type, Action<object, HAL>>(typeof(T), (item, status) => check((T)item, status)));

        // Runs the checks that apply to the object on its status.
        public void ZORT<T>(T item, HAL status)
        {
            foreach (var check in checks)
            {
                if (check.Key.IsInstanceOfType(item))
                    check.Value(item, status);
            }
        }
    }
}
