using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Filters;
using Obtavik.DesktopConnector.WebService.Security;
using Obtavik.DesktopConnector.WebUtils.Server;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// Sessions: a desktop proves itself by the DCHandshake on GET; a browser page opens a session by POST
    /// and later sends its token with the session id
    /// </summary>
    public class SessionController : ApiController
    {
        public const string SESSIONTOKENCOOKIENAME = "DCSessionToken";

        public object Get()
        {
            DCIdentity identity;
            DCIdentity.TryConvert(User.Identity, out identity);
            return new { identity.SessionId, identity.ClientId, ClientType = identity.ClientType.ToString() };
        }

        [AuthorizationConfig(Anonymous = true)]
        public HttpResponseMessage Post()
        {
            var session = Session.CreateInstance(Guid.NewGuid());
            var response = Request.CreateResponse(HttpStatusCode.OK, new { session.SessionId });
            var cookie = new CookieHeaderValue(SESSIONTOKENCOOKIENAME, session.SessionToken)
            {
                Path = Request.CreatePublicUrlHelper().PublicApplicationUri().AbsolutePath,
                HttpOnly = true
            };
            response.Headers.AddCookies(new[] { cookie });
            return response;
        }
    }
}
