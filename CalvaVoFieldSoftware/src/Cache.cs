using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Builds each value once with the given function and keeps it for later calls.
    /// </summary>
    public class Cache<TKey, TValue>
    {
        private readonly Func<TKey, TValue> create;
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public Cache(Func<TKey, TValue> create)
        {
            this.create = create;
        }

        public TValue Get(TKey key)
        {
            lock (items)
            {
                TValue value;
                if (!items.TryGetValue(key, out value))
                {
                    value = create(key);
                    items.Add(key, value);
                }

                return value;
            }
        }
    }
}
