namespace Obtavik.DesktopConnector.WebService.Security
{
    using System;
    using System.Runtime.Caching;

    /// <summary>
    /// Simulated Nonce cache . To simplify - it uses MemoryCache and keeps nonce in memory..
    /// </summary>
    public static class NonceCache
    {
        /// <summary>
        /// Name of the memory cache
        /// </summary>
        private const string CACHENAME = "NonceCache";

        /// <summary>
        /// Simulated Nonce cache . To simplify - it uses MemoryCache and keeps nonce in memory..
        /// </summary>
        private static ObjectCache cache = new MemoryCache(CACHENAME);

        /// <summary>
        /// Expiration time in seconds after creation
        /// </summary>
        public const int ABSOLUTEEXPIRATIONSECONDS = 10;

        /// <summary>
        /// Add new nonce value to cache
        /// </summary>
        /// <param name="key">cache key</param>
        public static void Add(string key)
        {
            DateTimeOffset absoluteExpiration = DateTimeOffset.Now.AddSeconds(NonceCache.ABSOLUTEEXPIRATIONSECONDS);

            cache.Set(key, absoluteExpiration, absoluteExpiration);
        }

        /// <summary>
        /// Check for the contained value
        /// </summary>
        /// <param name="value">value to be checked</param>
        /// <returns>Yes/No</returns>
        public static bool Contains(string value)
        {
            return cache.Contains(value);
        }

        /// <summary>
        /// Create and add new value
        /// </summary>
        /// <returns>new value</returns>
        public static string CreateNewValue()
        {
            string key = Guid.NewGuid().ToString();

            Add(key);

            return key;
        }
    }
}
