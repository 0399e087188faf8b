/*
 * Authenticates each Web API or OWIN request as a browser or desktop client and returns a
 * DCPrincipal describing the outcome. The request's ids, session token and user agent are gathered
 * into an AuthenticationData. A DCHandshake Authorization header, if present, then overrides the
 * user agent, client id and session id. GetPrincipal picks the scheme. A handshake is checked by
 * verifying a signature over a server-issued nonce; that nonce is then consumed once, and the
 * handshake opens or reuses a session whose token is handed back. Otherwise a session token is
 * checked against SessionCache and ClientStore. Consumed nonces live in a process-wide set guarded
 * by a lock.
 */
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.HttpExtensions;
using Obtavik.DesktopConnector.WebService.Storage;
using Obtavik.DesktopConnector.Common.Util;
using Microsoft.Owin;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Text;

namespace Obtavik.DesktopConnector.WebService.Security
{
    public static class AuthenticationExtensions
    {
        /// <summary>
        /// Holds nonces already accepted by a handshake; it is shared by all requests, so every
        /// access goes through UsedNoncesLock.
        /// </summary>
        private static readonly HashSet<String> UsedNonces = new HashSet<String>();
        private static readonly Object UsedNoncesLock = new Object();

        /// <summary>
        /// Returns true only the first time a nonce that NonceCache still holds is consumed.
        /// Entries NonceCache no longer holds are pruned first, so the set tracks only live nonces.
        /// HashSet.Add returns false for a repeat, so a second handshake that replays the same
        /// signed nonce fails.
        /// </summary>
        private static Boolean TryConsumeNonce(String nonce)
        {
            lock (UsedNoncesLock)
            {
                UsedNonces.RemoveWhere(n => !NonceCache.Contains(n));
                return NonceCache.Contains(nonce) && UsedNonces.Add(nonce);
            }
        }

        #region Helper classes

        /// <summary>
        /// Client identity taken from the first space-separated product token of a user agent
        /// string.
        /// </summary>
        private class UserAgent
        {
            private UserAgent() 
            {
                Name = String.Empty;
                Version = String.Empty;
                Client_Type = ClientType.None;
            }

            public String Name { get; private set; }
            public String Version { get; private set; }
            public ClientType Client_Type { get; private set; }

            /// <summary>
            /// Example: "OBTAVIK_DC_Desktop_Client/2.1 win" gives Name "OBTAVIK_DC_Desktop_Client",
            /// Version "2.1" and type Desktop. "Agent/5.0 (x)" gives type Browser with Version
            /// "5.0". A token with no slash gives an empty Version. Null or empty input leaves Name
            /// and Version empty and the type None, which later makes ClientId Guid.Empty.
            /// </summary>
            public static UserAgent ParseUserAgentString(String value)
            {
                UserAgent result = new UserAgent();
                if (!String.IsNullOrEmpty(value))
                {
                    String[] products = value.Split(new Char[] { ' ' });
                    String[] components = products[0].Split(new Char[] { '/' });
                    result.Name = components[0];
                    result.Version = (components.Length > 1) ? components[1] : String.Empty;
                    result.Client_Type = (result.Name.Equals("OBTAVIK_DC_Desktop_Client")) ? ClientType.Desktop : ClientType.Browser;
                }
                return result;
            }
        }

        /// <summary>
        /// Fields of an Authorization header in the DCHandshake scheme, sent by a client answering
        /// the nonce challenge.
        /// </summary>
        private class DCHandshakeHeader
        {
            private DCHandshakeHeader() {}

            public String RawValue { get; private set; }
            public Guid ClientId { get; private set; }
            public Guid SessionId { get; private set; }
            public String NOnce { get; private set; }
            public String Response { get; private set; }

            // only expected when used by desktop client
            public String UserAgent { get; private set; }

            /// <summary>
            /// Accepts only values that start with "DCHandshake " in any case. It then reads the
            /// space-separated key=value tokens after the scheme, matches keys case-insensitively,
            /// strips surrounding double quotes and ignores unknown keys. Splitting on the first
            /// '=' only keeps Base64 padding intact, so response="YWJj==" yields "YWJj==". Values
            /// cannot contain spaces, since spaces separate tokens.
            /// </summary>
            public static Boolean TryParseAuthorizationHeader(String rawValue, out DCHandshakeHeader header)
            {
                header = null;
                String scheme = DCAuthenticationSchemes.DCHandshake.ToString() + " ";
                if (String.IsNullOrEmpty(rawValue) || !rawValue.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                header = new DCHandshakeHeader();
                header.RawValue = rawValue;
                try
                {
                    String[] keyValuePairs = header.RawValue.Split(new Char[] { ' ' });
                    for (Int32 index = 1; index < keyValuePairs.Length; index++)
                    {
                        String[] keyValuePair =  keyValuePairs[index].Split(new Char[] { '=' }, 2);
                        String value = (keyValuePair.Length > 1) ? keyValuePair[1].Trim(new Char[] { '\"' }) : String.Empty;
                        switch (keyValuePair[0].ToLower())
                        {
                            case "clientid":
                                Guid clientId = Guid.Empty;
                                // A missing or unparseable client id stays Guid.Empty, which later
                                // fails validation.
                                header.ClientId = Guid.TryParse(value, out clientId) ? clientId : Guid.Empty;
                                break;
                            case "sessionid":
                                Guid sessionId = Guid.NewGuid();
                                // An unparseable session id is replaced by a fresh random Guid.
                                header.SessionId = Guid.TryParse(value, out sessionId) ? sessionId : Guid.NewGuid();
                                break;
                            case "nonce":
                                header.NOnce = value;
                                break;
                            case "response":
                                header.Response = value;
                                break;
                            case "useragent":
                                header.UserAgent = value;
                                break;
                        }
                    }
                    // With no sessionid key the property is still Guid.Empty, so a fresh Guid is
                    // assigned here too; after a successful parse SessionId is therefore never
                    // empty.
                    if (header.SessionId.Equals(Guid.Empty))
                    {
                        header.SessionId = Guid.NewGuid();
                    }
                    return true;
                }
                catch (Exception)
                {
                    Trace.WriteLine("DCHandshakeHeader: Invalid Authorization header", "DEBUG");
                    return false;
                }
            }
        }

        /// <summary>
        /// Everything the validators need for one request; each request builds its own instance.
        /// </summary>
        private class AuthenticationData
        {
            public DCHandshakeHeader DCHandshakeHeader { get; set; }
            public String SessionToken { get; set; }
            public UserAgent UserAgent { get; set; }
            public Guid BrowserId { get; set; }
            public Guid DesktopId { get; set; }
            public Guid SessionId { get; set; }
            public String NewSessionToken { get; set; }

            /// <summary>
            /// Picks the id slot that matches the client type; a None type yields Guid.Empty, which
            /// both validators reject.
            /// </summary>
            public Guid ClientId
            {
                get
                {
                    if (UserAgent.Client_Type.Equals(ClientType.Browser))
                    {
                        return BrowserId;
                    }
                    else if (UserAgent.Client_Type.Equals(ClientType.Desktop))
                    {
                        return DesktopId;
                    }
                    return Guid.Empty;
                }
            }

            /// <summary>
            /// A parsed handshake header takes precedence over a session token when a request
            /// carries both.
            /// </summary>
            public DCAuthenticationSchemes AuthenticationScheme
            {
                get
                {
                    if (DCHandshakeHeader != null)
                    {
                        return DCAuthenticationSchemes.DCHandshake;
                    }
                    else if(!String.IsNullOrEmpty(SessionToken))
                    {
                        return DCAuthenticationSchemes.DCSessionToken;
                    }

                    return DCAuthenticationSchemes.None;
                }
            }

            /// <summary>
            /// Registers a new client in ClientStore bound to the given session and records that
            /// session's id on this data.
            /// </summary>
            public Client CreateNewClient(Session session)
            {
                if (session == null)
                {
                    throw new ArgumentNullException("session");
                }

                SessionId = session.SessionId;
                Client client = Client.CreateInstance(UserAgent.Client_Type, UserAgent.Version, DesktopId, BrowserId, SessionId);
                Trace.WriteLine("Added client: " + client.ClientId, "DEBUG");
                Trace.WriteLine("SessionId: " + client.SessionId, "DEBUG");
                ClientStore.Instance.AddOrUpdate(client, false);

                return client;
            }

            /// <summary>
            /// Called after a successful handshake. It reuses the stored client with this id or
            /// creates one, reuses the cached session or creates one for SessionId, and binds the
            /// two. NewSessionToken is taken from the session so the response can hand the token
            /// back. The client is written to ClientStore only at the end, after its SessionId is
            /// set.
            /// </summary>
            public void SetClientSession()
            {
                Client client;
                if (!ClientStore.Instance.TryGetClient(ClientType.None, ClientId, out client))
                {
                    client = Client.CreateInstance(UserAgent.Client_Type, UserAgent.Version, DesktopId, BrowserId, SessionId);
                }

                Session session = SessionCache.Get(SessionId);
                if (session == null)
                {
                    session = Session.CreateInstance(SessionId);
                }

                // SessionId is taken from the session object so the data, the client and the token
                // all refer to the same session.
                SessionId = session.SessionId;
                client.SessionId = session.SessionId;
                Trace.WriteLine("Client: " + client.ClientId, "DEBUG");
                Trace.WriteLine("Session: " + client.SessionId, "DEBUG");
                NewSessionToken = session.SessionToken;
                ClientStore.Instance.AddOrUpdate(client, false);
            }
        }

        #endregion

        /// <summary>
        /// Always returns a principal; failed or absent credentials produce an unauthenticated one,
        /// so callers must check Identity.IsAuthenticated.
        /// </summary>
        public static DCPrincipal Authenticate(this HttpActionContext actionContext)
        {
            AuthenticationData authData = actionContext.GetAuthData();
            return authData.GetPrincipal();
        }

        /// <summary>
        /// Starts from the ids, token and user agent the request carries, then lets a handshake
        /// Authorization header override them.
        /// </summary>
        private static AuthenticationData GetAuthData(this HttpActionContext actionContext)
        {
            AuthenticationData authData = new AuthenticationData();
            authData.BrowserId = actionContext.GetBrowserId();
            authData.DesktopId = actionContext.GetDesktopId();
            authData.SessionId = actionContext.GetSessionId();
            authData.SessionToken = actionContext.GetSessionToken();
            authData.UserAgent = UserAgent.ParseUserAgentString(actionContext.GetUseragent());

            // server from Client handshake header
            String authHeader = actionContext.GetHeaderValue("Authorization");
            ReadAuthorizationHeader(authData, authHeader);
            return authData;
        }

        /// <summary>
        /// OWIN counterpart of the Web API overload, with the same result rules.
        /// </summary>
        public static DCPrincipal Authenticate(this IOwinRequest request)
        {
            AuthenticationData authData = request.GetAuthData();
            return authData.GetPrincipal();
        }

        private static AuthenticationData GetAuthData(this IOwinRequest request)
        {
            AuthenticationData authData = new AuthenticationData();
            authData.BrowserId = request.GetBrowserId();
            authData.DesktopId = request.GetDesktopId();
            authData.SessionId = request.GetSessionId();
            authData.SessionToken = request.GetSessionToken();
            authData.UserAgent = UserAgent.ParseUserAgentString(request.GetUseragent());

            // server from Client handshake header
            String authHeader = request.GetHeaderValue("Authorization");
            ReadAuthorizationHeader(authData, authHeader);
            return authData;
        }

        /// <summary>
        /// The header's user agent, if present, is parsed first so that the header's client id
        /// lands in the BrowserId or DesktopId slot of the resulting type. With a None type the
        /// client id is dropped. An unparseable header changes nothing.
        /// </summary>
        private static void ReadAuthorizationHeader(this AuthenticationData authData, String authHeaderValue)
        {
            DCHandshakeHeader handshakeHeader;
            if (DCHandshakeHeader.TryParseAuthorizationHeader(authHeaderValue, out handshakeHeader))
            {
                authData.DCHandshakeHeader = handshakeHeader;
                if (!String.IsNullOrEmpty(handshakeHeader.UserAgent))
                {
                    authData.UserAgent = UserAgent.ParseUserAgentString(handshakeHeader.UserAgent);
                }
                if (!handshakeHeader.ClientId.Equals(Guid.Empty))
                {
                    if (authData.UserAgent.Client_Type.Equals(ClientType.Browser))
                    {
                        authData.BrowserId = handshakeHeader.ClientId;
                    }
                    else if (authData.UserAgent.Client_Type.Equals(ClientType.Desktop))
                    {
                        authData.DesktopId = handshakeHeader.ClientId;
                    }
                }
                // Always true after a successful parse, so the header's session id, possibly a
                // freshly generated one, replaces the request's.
                if (!handshakeHeader.SessionId.Equals(Guid.Empty))
                {
                    authData.SessionId = handshakeHeader.SessionId;
                }
            }
        }

        /// <summary>
        /// Only the chosen scheme is validated; with no credentials the scheme is None and
        /// isAuthenticated stays false. The principal is built after validation because the
        /// handshake path sets SessionId and NewSessionToken.
        /// </summary>
        private static DCPrincipal GetPrincipal(this AuthenticationData authData)
        {
            Boolean isAuthenticated = false;
            switch (authData.AuthenticationScheme)
            {
                case DCAuthenticationSchemes.DCHandshake:
                    isAuthenticated = authData.ValidateDCHandshake();
                    break;

                case DCAuthenticationSchemes.DCSessionToken:
                    isAuthenticated = authData.ValidateSessionToken();
                    break;
            }

            return new DCPrincipal(authData.AuthenticationScheme, authData.UserAgent.Client_Type, authData.ClientId, authData.BrowserId, authData.DesktopId, authData.SessionId, isAuthenticated, authData.NewSessionToken);
        }

        /// <summary>
        /// Checks, in this order, that the session and client ids are set, the session exists in
        /// SessionCache, the token matches it, the client is known and the session contains that
        /// client. The first failure writes a trace line and returns false.
        /// </summary>
        private static Boolean ValidateSessionToken(this AuthenticationData authData)
        {
            if (authData == null || !authData.AuthenticationScheme.Equals(DCAuthenticationSchemes.DCSessionToken))
            {
                return false;
            }

            if (authData.SessionId.Equals(Guid.Empty))
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", session Id is not defined", "DEBUG");
                return false;
            }

            if (authData.ClientId.Equals(Guid.Empty))
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", client Id is not defined", "DEBUG");
                return false;
            }

            Session session = SessionCache.Get(authData.SessionId);
            if (session == null)
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", invalid session", "DEBUG");
                return false;
            }

            if (!session.ValidateToken(authData.SessionToken))
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", invalid token", "DEBUG");
                return false;
            }

            Client client;
            // A browser unknown to ClientStore but holding a valid session token is registered on
            // the spot. A desktop client is not created here and fails at the null check below.
            if (!ClientStore.Instance.TryGetClient(ClientType.None, authData.ClientId, out client) && authData.UserAgent.Client_Type.Equals(ClientType.Browser))
            {
                if (!authData.SessionId.Equals(Guid.Empty))
                {
                    Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " not found in store, adding", "DEBUG");
                    client = authData.CreateNewClient(session);
                }
            }

            if (client == null)
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", client not found in store", "DEBUG");
                Trace.WriteLine("\r\n" + ClientStore.Instance.DumpContents(), "DEBUG");
                return false;
            }

            if (!session.HasClient(client))
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + client.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", client Id mismatch", "DEBUG");
                return false;
            }

            // Keeps the stored client's DesktopId in step with the id the request carries.
            if (!authData.DesktopId.Equals(client.DesktopId))
            {
                client.DesktopId = authData.DesktopId;
                ClientStore.Instance.AddOrUpdate(client, false);
            }

            Trace.WriteLine(authData.UserAgent.Client_Type + " " + client.ClientId + " authenticated using " + authData.AuthenticationScheme, "DEBUG");

            return true;
        }

        /// <summary>
        /// The nonce must be one NonceCache currently holds, and the response must be a Base64
        /// signature that DigitalSignatureHelper accepts for the ASCII bytes of that nonce.
        /// </summary>
        private static Boolean ValidateDCHandshake(this AuthenticationData authData)
        {
            if (authData == null || !authData.AuthenticationScheme.Equals(DCAuthenticationSchemes.DCHandshake))
            {
                return false;
            }

            if (authData.ClientId.Equals(Guid.Empty))
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " failed authentication using " + authData.AuthenticationScheme + ", missing client Id", "DEBUG");
                return false;
            }

            if (!NonceCache.Contains(authData.DCHandshakeHeader.NOnce))
            {
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", invalid nonce value", "DEBUG");
                return false;
            }

            Boolean isValidResponse = false;
            if (!String.IsNullOrEmpty(authData.DCHandshakeHeader.NOnce) && !String.IsNullOrEmpty(authData.DCHandshakeHeader.Response))
            {
                try
                {
                    // VerifySignedHash hashes the nonce and compares against the response
                    Byte[] messageBytes = Encoding.ASCII.GetBytes(authData.DCHandshakeHeader.NOnce);
                    Byte[] signedMessage = Convert.FromBase64String(authData.DCHandshakeHeader.Response);
                    isValidResponse = DigitalSignatureHelper.VerifySignedHash(messageBytes, signedMessage, null);
                }
                catch (Exception)
                {
                    // A malformed Base64 response or a throwing verification counts as an invalid
                    // response rather than an error.
                    isValidResponse = false;
                }
            }

            if (isValidResponse)
            {
                // The nonce is consumed only after the signature checks out, so a bad response
                // does not use it up; a second use of the same nonce fails here.
                if (!TryConsumeNonce(authData.DCHandshakeHeader.NOnce))
                {
                    Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", invalid nonce value", "DEBUG");
                    return false;
                }
                Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " authenticated using " + authData.AuthenticationScheme, "DEBUG");
                // Opens or resumes the session and sets NewSessionToken, which GetPrincipal puts
                // into the principal.
                authData.SetClientSession();
                return true;
            }
            
            Trace.WriteLine(authData.UserAgent.Client_Type + " " + authData.ClientId + " failed authentication using " + authData.AuthenticationScheme + ", invalid response", "DEBUG");
            return false;
        }
    }
}
