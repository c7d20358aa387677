using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// A dictionary that builds a missing value with OnMissing the first time its key is read.
    /// </summary>
    public class LazyDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public Func<TKey, TValue> OnMissing { get; set; }

        public void Add(TKey key, TValue value)
        {
            items.Add(key, value);
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (items)
                {
                    TValue value;
                    if (!items.TryGetValue(key, out value))
                    {
                        value = OnMissing(key);
                        items[key] = value;
                    }

                    return value;
                }
            }
        }
    }
}
