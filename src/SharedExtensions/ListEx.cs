using System;
using System.Collections.Generic;

namespace SharedExtensions
{
    /// <summary>
    /// Serializable list whose string form lists its items, like DictionaryEx.
    /// </summary>
    [Serializable()]
    public class ListEx<T> : List<T>
    {
        public ListEx()
        {
        }

        public ListEx(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// For example, items "a" and "b" give "a, b".
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", this);
        }
    }
}
