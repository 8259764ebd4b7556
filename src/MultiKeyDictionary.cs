/*
 * Two-level dictionary: the indexer creates an empty inner dictionary for any missing outer key,
 * so reads never fail but can add entries, while ContainsKey(key1, key2) checks both levels
 * without adding anything.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{

    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!base.ContainsKey(key))
            {
                base.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> d;
            base.TryGetValue(key, out d);
            return d;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> d;
        base.TryGetValue(key1, out d);
        if (d == null)
            return false;
        else
            return d.ContainsKey(key2);
    }
}
