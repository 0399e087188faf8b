/*
 * Holds a client's authentication result as string claims on a ClaimsIdentity, with ClientId as
 * the name claim and ClientType as the role claim, and reads them back through typed properties.
 * The constructor writes the claims. TryConvert rebuilds an instance from any ClaimsIdentity
 * carrying the same claims, so the result survives being passed along as a plain identity. Missing
 * or unparseable claims read back as None, Guid.Empty or null.
 */
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.WebService.Clients;
using System;
using System.Security.Claims;
using System.Security.Principal;

namespace Obtavik.DesktopConnector.WebService.Security
{
    public class DCIdentity : ClaimsIdentity
    {
        #region Constructors

        /// <summary>
        /// The scheme name becomes AuthenticationType, so ToDCAuthenticationSchemes can parse it
        /// back.
        /// </summary>
        private DCIdentity(DCAuthenticationSchemes authenticationType)
            : base(authenticationType.ToString(), "ClientId", "ClientType")
        {
        }

        public DCIdentity(DCAuthenticationSchemes authenticationType, ClientType clientType, Guid clientId, Guid browserId, Guid desktopId, Guid sessionId, Boolean isAuthenticated, String newSessionToken)
            : this(authenticationType)
        {
            AddClaim(new Claim("ClientType", clientType.ToString()));
            AddClaim(new Claim("ClientId", clientId.ToString()));
            AddClaim(new Claim("BrowserId", browserId.ToString()));
            AddClaim(new Claim("DesktopId", desktopId.ToString()));
            AddClaim(new Claim("SessionId", sessionId.ToString()));
            _isAuthenticated = isAuthenticated; // authentication status for specific scheme
            // NewSessionToken is added only when a token was issued, so its getter returns null
            // otherwise.
            if (!String.IsNullOrEmpty(newSessionToken))
            {
                AddClaim(new Claim("NewSessionToken", newSessionToken));
            }
        }

        #endregion

        /// <summary>
        /// ClaimsIdentity reports authenticated whenever AuthenticationType is non-empty, which
        /// holds even for the None scheme, so the flag from validation is stored and returned
        /// instead.
        /// </summary>
        private readonly Boolean _isAuthenticated;
        public override Boolean IsAuthenticated { get { return _isAuthenticated; } }
        public ClientType ClientType { get { return ToClientType(FindFirst("ClientType")); } }
        public Guid ClientId { get { return ToGuid(FindFirst("ClientId")); } }
        public Guid BrowserId { get { return ToGuid(FindFirst("BrowserId")); } }
        public Guid DesktopId { get { return ToGuid(FindFirst("DesktopId")); } }
        public Guid SessionId { get { return ToGuid(FindFirst("SessionId")); } }
        public String NewSessionToken { get { return ToString(FindFirst("NewSessionToken")); } }

        /// <summary>
        /// Returns false for a non-claims identity or when building throws. Claims absent from the
        /// source fall back to defaults rather than failing, and an unrecognised authentication
        /// type becomes None.
        /// </summary>
        public static Boolean TryConvert(IIdentity identity, out DCIdentity dcIdentity)
        {
            dcIdentity = null;
            ClaimsIdentity claimsIdentity = identity as ClaimsIdentity;
            if (claimsIdentity != null)
            {
                try
                {
                    DCAuthenticationSchemes authenticationScheme = ToDCAuthenticationSchemes(identity.AuthenticationType);
                    ClientType clientType = ToClientType(claimsIdentity.FindFirst("ClientType"));
                    Guid clientId = ToGuid(claimsIdentity.FindFirst("ClientId"));
                    Guid browserId = ToGuid(claimsIdentity.FindFirst("BrowserId"));
                    Guid desktopId = ToGuid(claimsIdentity.FindFirst("DesktopId"));
                    Guid sessionId = ToGuid(claimsIdentity.FindFirst("SessionId"));
                    String newSessionToken = ToString(claimsIdentity.FindFirst("NewSessionToken"));
                    dcIdentity = new DCIdentity(authenticationScheme, clientType, clientId, browserId, desktopId, sessionId, identity.IsAuthenticated, newSessionToken);
                }
                catch (Exception)
                {
                }
            }
            return (dcIdentity != null);
        }

        private static DCAuthenticationSchemes ToDCAuthenticationSchemes(String value)
        {
            DCAuthenticationSchemes scheme;
            if (!Enum.TryParse<DCAuthenticationSchemes>(value, out scheme))
            {
                return DCAuthenticationSchemes.None;
            }
            return scheme;
        }

        private static ClientType ToClientType(Claim claim)
        {
            ClientType type;
            if (claim == null || !Enum.TryParse<ClientType>(claim.Value, out type))
            {
                return ClientType.None;
            }
            return type;
        }

        private static Guid ToGuid(Claim claim)
        {
            Guid value;
            if (claim == null || !Guid.TryParse(claim.Value, out value))
            {
                return Guid.Empty;
            }
            return value;
        }

        private static String ToString(Claim claim)
        {
            if (claim == null)
            {
                return null;
            }
            return claim.Value;
        }
    }
}
