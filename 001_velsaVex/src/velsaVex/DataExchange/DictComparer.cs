/*
 * Provides two case-insensitive equality comparers for string key/value pairs, for use with
 * hash-based collections or LINQ set operators. DictComparer treats pairs as equal only when both
 * key and value match ignoring case. DictComparerKey compares keys alone, so pairs that differ
 * only in value count as duplicates.
 */
using System;
using System.Collections.Generic;

namespace velsaVex.DataExchange
{
    public class DictComparer : IEqualityComparer<KeyValuePair<string, string>>
    {
        public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            if (object.ReferenceEquals(x, y)) return true;

            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null)) return false;

            if (x.Key.Equals(y.Key, StringComparison.OrdinalIgnoreCase))
                return x.Value.Equals(y.Value, StringComparison.OrdinalIgnoreCase);

            return false;
        }

        public int GetHashCode(KeyValuePair<string, string> kvp)
        {
             // Upper-casing key and value before hashing gives "a"/"B" and "A"/"b" the same hash,
             // keeping it consistent with the case-insensitive Equals.
             return (object)kvp == null ? 0 : new KeyValuePair<string, string>(kvp.Key.ToUpper(), kvp.Value.ToUpper()).GetHashCode();
        }
    }

    public class DictComparerKey : IEqualityComparer<KeyValuePair<string, string>>
    {
        public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            if (object.ReferenceEquals(x, y)) return true;

            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null)) return false;

            return x.Key.Equals(y.Key, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(KeyValuePair<string, string> kvp)
        {
            // Only the key is hashed, matching Equals: ("k","1") and ("K","2") hash alike and
            // compare equal.
            return (object)kvp == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(kvp.Key);
        }
    }
}
