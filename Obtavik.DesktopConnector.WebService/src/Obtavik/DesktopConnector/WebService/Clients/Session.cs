using System;
using System.Security.Cryptography;
using Obtavik.DesktopConnector.WebService.Security;
using Obtavik.DesktopConnector.WebService.Storage;

namespace Obtavik.DesktopConnector.WebService.Clients
{
    /// <summary>
    /// A login session shared by the clients that carry its id, proven by its token
    /// </summary>
    public class Session
    {
        public Guid SessionId { get; private set; }
        public string SessionToken { get; private set; }
        public DateTime LastAccessed { get; set; }

        public bool ValidateToken(string sessionToken)
        {
            return !string.IsNullOrEmpty(sessionToken) && string.Equals(sessionToken, SessionToken, StringComparison.Ordinal);
        }

        public bool HasClient(Client client)
        {
            return client != null && client.SessionId.Equals(SessionId);
        }

        /// <summary>
        /// Creates a session with a new random token and keeps it in the session store and cache
        /// </summary>
        public static Session CreateInstance(Guid sessionId)
        {
            var tokenBytes = new byte[32];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(tokenBytes);
            }

            var session = new Session
            {
                SessionId = sessionId,
                SessionToken = Convert.ToBase64String(tokenBytes).TrimEnd('=').Replace('+', '-').Replace('/', '_')
            };
            SessionStore.Instance.AddOrUpdate(session);
            SessionCache.Add(session);
            return session;
        }
    }
}
