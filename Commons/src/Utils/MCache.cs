using Microsoft.Extensions.Caching.Memory;

namespace Commons.Utils
{
    /// <summary>
    /// 内存缓存
    /// </summary>
    public class MCache
    {
        /// <summary>
        /// Lazily created and shared. If two threads create an instance on first use, only the
        /// first one stored is kept.
        /// </summary>
        private static MemoryCache _cache;

        /// <summary>
        /// 停止按钮点击是否激活
        /// </summary>
        public const string StopClick_KEY = "StopClick";

        /// <summary>
        /// 内存缓存静态实例（不支持更换过期方式）
        /// </summary>
        private static MemoryCache Cache
        {
            get
            {
                if (_cache == null)
                {
                    Interlocked.CompareExchange(ref _cache, new MemoryCache(new MemoryCacheOptions()), null);
                }
                return _cache;
            }
        }

        /// <summary>
        /// 设置缓存（过期方式为绝对过期）
        /// </summary>
        public static void AddCache<T>(string key, T value, long absoluteExpirationMilliseconds = 500)
        {
            // Absolute expiry, 500 ms by default, so an entry is a short-lived flag and not a
            // long-term store. Setting the same key again replaces it and restarts the timer.
            Cache.Set(key, value, TimeSpan.FromMilliseconds(absoluteExpirationMilliseconds));
        }

        /// <summary>
        /// 查缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T GetCache<T>(string key)
        {
            // A missing or expired key, or a stored value of another type, gives default(T).
            Cache.TryGetValue(key, out T values);
            return values;
        }

        /// <summary>
        /// 是否包含指定键的缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsContainKey(string key)
        {
            return Cache.TryGetValue(key, out _);
        }
    }
}
