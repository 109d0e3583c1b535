#if NETFRAMEWORK
using System.Diagnostics;

namespace Commons
{
    /// <summary>
    /// The .NET Core members these files call, for the net48 build.
    /// </summary>
    internal static class NetFrameworkCompat
    {
        public static bool TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key)) return false;
            dictionary.Add(key, value);
            return true;
        }

        public static bool TryAdd(this Dictionary<short, string> dictionary, short key, string value) => TryAdd<short, string>(dictionary, key, value);

        public static bool StartsWith(this string s, char c) => s.Length > 0 && s[0] == c;

        public static bool EndsWith(this string s, char c) => s.Length > 0 && s[s.Length - 1] == c;

        public static Task WaitForExitAsync(this Process process) => Task.Run(() => process.WaitForExit());

        public static T[] Reverse<T>(this T[] array) => Enumerable.Reverse(array).ToArray();
    }
}
#endif
