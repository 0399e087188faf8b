using Obtavik.DesktopConnector.WebService.Clients;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    /// <summary>
    /// Helper to store session data for each browser/user
    /// </summary>
    public class SessionDictionary : ISessionStore
    {
        ConcurrentDictionary<Guid, Session> _sessions = new ConcurrentDictionary<Guid, Session>();

        /// <summary>
        /// Add a session, replacing the stored session if one with the same SessionId already exists
        /// </summary>
        /// <param name="session"></param>
        /// <returns>Returns the stored session</returns>
        /// <exception cref="ArgumentNullException">Thrown if session is null</exception>
        public Session AddOrUpdate(Session session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (session.SessionId.Equals(Guid.Empty))
                throw new ArgumentException("Empty SessionId is not valid");

            session.LastAccessed = DateTime.Now;
            try
            {
                while (true)
                {
                    Session current;
                    if (_sessions.TryGetValue(session.SessionId, out current))
                    {
                        if (!_sessions.TryUpdate(session.SessionId, session, current))
                            continue; // retry
                    }
                    else
                    {
                        if (!_sessions.TryAdd(session.SessionId, session))
                            continue; // retry
                    }
                    break;
                }
                return session;
            }
            catch (OverflowException)
            {
                throw new ApplicationException("SessionDictionary is full, cannot add session");
            }
        }

        /// <summary>
        /// Try to get a session with the given sessionId, if there is no session with that ID the method will return false
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public bool TryGetSession(Guid sessionId, out Session session)
        {
            return _sessions.TryGetValue(sessionId, out session);
        }

        /// <summary>
        /// Remove out of date sessions (sessions that have not had their date updated)
        /// </summary>
        public void Cleanup()
        {
            // clean up old sessions that have not been accessed in a while
            var cutoff = DateTime.Now.AddDays(-1);
            Session removed = null;
            var oldSessions = _sessions.Values.Where(x => x.LastAccessed < cutoff).Select(x => x.SessionId);

            foreach (var sessionId in oldSessions)
                _sessions.TryRemove(sessionId, out removed);
        }
    }
}
