using System.Collections.Generic;
using System.Collections;

namespace Selnotec.Activity.Utility
{
    /// <summary>
    /// Keeps insertion order in Keys; the hashing itself is unordered.
    /// </summary>
    public class NoSortHashTable : Hashtable
    {
        /// <summary>
        /// Must stay in step with the base table; Add, the indexer, Clear and Remove update it.
        /// </summary>
        ArrayList list = new ArrayList();
        /// <summary>
        /// 一定要写，为了把key加到list中
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public override void Add(object key, object value)
        {
            base.Add(key, value);
            list.Add(key);
        }
        public override object this[object key]
        {
            get { return base[key]; }
            set
            {
                if (!base.ContainsKey(key)) list.Add(key);
                base[key] = value;
            }
        }
        public override void Clear()
        {
            base.Clear();
            list.Clear();
        }
        public override void Remove(object key)
        {
            base.Remove(key);
            // Removing a key that is not present is a no-op in both collections.
            list.Remove(key);
        }
        public override System.Collections.ICollection Keys
        {
            get
            {
                // Returns the live list, so changes to the table show through it.
                return list;
            }
        }
    }
}
