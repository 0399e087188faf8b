namespace Obtavik.DesktopConnector.WebService.Security
{
    using Obtavik.DesktopConnector.WebService.Clients;
    using Obtavik.DesktopConnector.WebService.Storage;
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Runtime.Caching;

    public static class SessionCache
    {
        /// <summary>
        /// Name of the memory cache
        /// </summary>
        private const string CACHENAME = "SessionCache";

        /// <summary>
        /// Simulated Session cache . To simplify - it uses MemoryCache and stores sessions in memory.
        /// </summary>
        private static ObjectCache cache = new MemoryCache(CACHENAME);

        /// <summary>
        /// Expiration time in seconds after creation
        /// </summary>
        public const int ABSOLUTEEXPIRATIONSECONDS = 2 * 60; // 2 min

        /// <summary>
        /// Add new session to cache
        /// </summary>
        /// <param name="session">cache key</param>
        public static void Add(Session session)
        {
            AddOrReplace(session);
        }

        /// <summary>
        /// Get session from cache by sessionId
        /// </summary>
        /// <param name="sessionId">sessionId</param>
        /// <returns>Session object</returns>
        public static Session Get(Guid sessionId)
        {
            return GetSessionFromCacheOrStore(sessionId);
        }

        /// <summary>
        /// Clears the cache
        /// </summary>
        public static void Clear()
        {
            string[] keys = cache.Select(x => x.Key).ToArray();
            foreach (string key in keys)
            {
                cache.Remove(key);
            }
        }

        /// <summary>
        /// Gets a session from the session cache if it exists, otherwise the session store is checked and,
        /// if found, the session is added to the cache.
        /// </summary>
        /// <param name="sessionId">The session Id</param>
        /// <returns>The session from the cache or the session store, or null if not found in either</returns>
        private static Session GetSessionFromCacheOrStore(Guid sessionId) {
            if (sessionId.Equals(Guid.Empty))
            {
                return null;
            }

            Session session = cache.Get(sessionId.ToString()) as Session;

            // If session isn't in the cache, attempt to get it from the session store
            if ((session == null) && TryGetSessionFromStore(sessionId, out session))
            {
                AddOrReplace(session);
            }

            return session;
        }

        /// <summary>
        /// Attempts to get the session with specified session Id from the session store.
        /// </summary>
        /// <param name="sessionId">The session Id</param>
        /// <param name="session">The session</param>
        /// <returns>True if found</returns>
        private static bool TryGetSessionFromStore(Guid sessionId, out Session session)
        {
            return SessionStore.Instance.TryGetSession(sessionId, out session);
        }

        /// <summary>
        /// Adds the session to the cache if it doesn't exist or updates it if it does
        /// </summary>
        /// <param name="session">The session</param>
        private static void AddOrReplace(Session session)
        {
            if ((session == null) || session.SessionId.Equals(Guid.Empty))
            {
                return;
            }

            var policy = new CacheItemPolicy
            {
                AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(ABSOLUTEEXPIRATIONSECONDS),
                RemovedCallback = SessionRemovedCallback
            };

            cache.Set(session.SessionId.ToString(), session, policy);
        }

        /// <summary>
        /// Callback handler that will get called when an item is evicted from the cache
        /// </summary>
        /// <param name="arguments">Event data</param>
        private static void SessionRemovedCallback(CacheEntryRemovedArguments arguments)
        {
            _ = arguments.CacheItem.Value;
        }
    }
}
