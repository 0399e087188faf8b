/*
 * Contract for a session store keyed by Guid, with add-or-update, try-get through an out
 * parameter, and cleanup.
 */
using System;
using System.Collections.Concurrent;

using Obtavik.DesktopConnector.WebService.Clients;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    public interface ISessionStore
    {
        Session AddOrUpdate(Session session);
        bool TryGetSession(Guid sessionId, out Session session);
        void Cleanup();
    }
}
