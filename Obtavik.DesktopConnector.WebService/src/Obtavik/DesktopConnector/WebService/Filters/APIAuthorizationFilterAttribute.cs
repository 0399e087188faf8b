/*
 * Web API authorization filter that rejects unauthenticated calls to ApiController actions unless
 * the action or its controller carries an AuthorizationConfigAttribute with Anonymous set.
 * OnAuthorization first asks GetConfig for that attribute, looking at the action, then the
 * controller, then falling back to a default instance, and only then checks the request principal.
 * A rejection is made by assigning an HTTP 401 response from GetUnauthenticatedMessage to the
 * action context, which stops the request before the action runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Obtavik.DesktopConnector.WebService.Filters
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class APIAuthorizationFilterAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            // bypass filtering for methods not inheriting from ApiController
            if (!(actionContext.ControllerContext.Controller is ApiController))
            {
                return;
            }

            // get the configuration for the method being called
            // using the defaults if the attribute is not set
            AuthorizationConfigAttribute config = GetConfig(actionContext);

            // succeed request if the method is anonymous
            if (config.Anonymous)
            {
                return;
            }

            // fail if the user is not authenticated
            if (!actionContext.RequestContext.Principal.Identity.IsAuthenticated)
            {
                // Assigning Response is what rejects the call; leaving it null lets the request
                // continue to the action.
                actionContext.Response = APIAuthorizationFilterAttribute.GetUnauthenticatedMessage();
            }
        }

        /// <summary>
        /// Action-level settings override controller-level ones; with neither present, the default
        /// attribute makes the call require authentication.
        /// </summary>
        private static AuthorizationConfigAttribute GetConfig(HttpActionContext actionContext)
        {
            Collection<AuthorizationConfigAttribute> attributes = actionContext.ActionDescriptor.GetCustomAttributes<AuthorizationConfigAttribute>();

            if (attributes.Count > 0)
            {
                return attributes[0];
            }

            attributes = actionContext.ControllerContext.ControllerDescriptor.GetCustomAttributes<AuthorizationConfigAttribute>();

            if (attributes.Count > 0)
            {
                return attributes[0];
            }

            return new AuthorizationConfigAttribute();
        }

        /// <summary>
        /// Without a reason, the standard phrase is extended, so the result reads "Unauthorized :
        /// Not authenticated"; a given reason replaces the phrase entirely.
        /// </summary>
        public static HttpResponseMessage GetUnauthenticatedMessage(string reason = null)
        {
            HttpResponseMessage request = new HttpResponseMessage(HttpStatusCode.Unauthorized);

            if (string.IsNullOrEmpty(reason))
            {
                request.ReasonPhrase += " : Not authenticated";
            }
            else
            {
                request.ReasonPhrase = reason;
            }

            return request;
        }
    }
}
