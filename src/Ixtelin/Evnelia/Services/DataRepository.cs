/*
 * Process-wide key-value store backed by a ConcurrentDictionary, so reads and writes from several
 * threads need no lock of their own.
 */
using System.Collections.Concurrent;

namespace Ixtelin.Evnelia.Services
{
    /// <summary>
    /// Objects the app shares by key; a missing key reads null.
    /// </summary>
    public class DataRepository
    {
        private static readonly DataRepository _default = new DataRepository();
        private readonly ConcurrentDictionary<string, object> _items = new ConcurrentDictionary<string, object>();

        public static DataRepository Default
        {
            get { return _default; }
        }

        public object this[string key]
        {
            get
            {
                object value;
                // A missing key and a stored null both read as null.
                return _items.TryGetValue(key, out value) ? value : null;
            }
            // Assigning adds or overwrites; storing null keeps the key with a null value.
            set { _items[key] = value; }
        }
    }
}
