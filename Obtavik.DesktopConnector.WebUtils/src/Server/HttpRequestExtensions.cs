using System;
using System.Web;

namespace Obtavik.DesktopConnector.WebUtils.Server
{
    /// <summary>
    /// Contains extension methods for using PublicUrlHelper.
    /// </summary>
    [CLSCompliant(false)]
    public static class HttpRequestExtensions
    {
        /// <summary>
        /// Creates a PublicUrlHelper needed for determining the public facing URL using headers available in the HTTP request.
        /// </summary>
        /// <param name="request">The HTTP request.</param>
        /// <returns>A PublicUrlHelper populated using the available request headers.</returns>
        public static PublicUrlHelper CreatePublicUrlHelper(this HttpRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            return PublicUrlHelper.CreateInstance(
                PublicUrlHelper.CreateHttpRequestMessage(request.Url),
                SafeGetHeaderValues(request, "Forwarded"),
                SafeGetHeaderValues(request, "X-Forwarded-Host"),
                SafeGetHeaderValues(request, "X-Forwarded-Proto"));
        }

        /// <summary>
        /// Gets the URI coming from a public facing HTTP load balancer or reverse proxy that this HTTP request
        /// is servicing, using the values from standard de facto request headers.
        /// </summary>
        /// <param name="request">The HTTP request.</param>
        /// <param name="publicUrlHelper">The <see cref="PublicUrlHelper"/> to use to determine the public requset URI.</param>
        /// <returns>The public request URI.</returns>
        public static Uri GetPublicRequestUri(this HttpRequest request, PublicUrlHelper publicUrlHelper = null)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            PublicUrlHelper helper = publicUrlHelper ?? CreatePublicUrlHelper(request);
            return helper.CreatePublicUri(request.Url);
        }

        private static System.Collections.Generic.IEnumerable<string> SafeGetHeaderValues(HttpRequest request, string name)
        {
            return request.Headers.GetValues(name) ?? new string[] { };
        }
    }
}
