// Stand-in for the Dm.util string and collection helpers of the DM.DmProvider package (not obtainable):
// only the members this repository calls, written from those calls.
using System;
using System.Collections.Generic;

namespace Dm.util
{
    public static class ExtensionUtil
    {
        public static string substring(string s, int beginIndex) => s.Substring(beginIndex);

        public static bool startsWith(this string s, string prefix) => s.StartsWith(prefix, StringComparison.Ordinal);

        public static string replace(this string s, string target, string replacement) => s.Replace(target, replacement);

        public static bool add<T>(this ICollection<T> collection, T item)
        {
            collection.Add(item);
            return true;
        }

        /// <summary>A character sequence gives its characters; anything else its ToString().</summary>
        public static string toString(this object o) => o is IEnumerable<char> chars ? string.Concat(chars) : o.ToString();
    }
}
