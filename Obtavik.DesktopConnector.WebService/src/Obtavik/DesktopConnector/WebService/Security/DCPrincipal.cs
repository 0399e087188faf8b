/*
 * Wraps a DCIdentity as a claims principal and exposes its session id and newly issued session
 * token. TryConvert rebuilds one from any principal whose identity carries the DC claims.
 */
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.WebService.Clients;
using System;
using System.Security.Claims;
using System.Security.Principal;

namespace Obtavik.DesktopConnector.WebService.Security
{
    public class DCPrincipal : ClaimsPrincipal
    {
        public DCPrincipal(DCIdentity identity)
            : base(identity)
        {
        }

        public DCPrincipal(DCAuthenticationSchemes authenticationType, ClientType clientType, Guid clientId, Guid browserId, Guid desktopId, Guid sessionId, Boolean isAuthenticated, String newSessionToken)
            : base(new DCIdentity(authenticationType, clientType, clientId, browserId, desktopId, sessionId, isAuthenticated, newSessionToken))
        {
        }

        public DCIdentity DCIdentity { get { return (DCIdentity)Identity; } }

        public Guid SessionId { get { return DCIdentity.SessionId; } }
        public String NewSessionToken { get { return DCIdentity.NewSessionToken; } }

        /// <summary>
        /// Gives a null result and false when the identity cannot be rebuilt as a DCIdentity.
        /// </summary>
        public static Boolean TryConvert(IPrincipal principal, out DCPrincipal dcPrincipal)
        {
            DCIdentity dcIdentity;
            dcPrincipal = DCIdentity.TryConvert(principal.Identity, out dcIdentity) ? new DCPrincipal(dcIdentity) : null;
            return (dcPrincipal != null);
        }

    }
}
