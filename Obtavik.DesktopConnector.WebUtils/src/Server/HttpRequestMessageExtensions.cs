using System;
using System.Net.Http;

namespace Obtavik.DesktopConnector.WebUtils.Server
{
    /// <summary>
    /// Contains extension methods for using PublicUrlHelper.
    /// </summary>
    [CLSCompliant(false)]
    public static class HttpRequestMessageExtensions
    {
        /// <summary>
        /// Creates a PublicUrlHelper needed for determining the public facing URL using headers available in the HTTP request.
        /// </summary>
        /// <param name="request">The HTTP request message.</param>
        /// <returns>A PublicUrlHelper populated using the available request headers.</returns>
        public static PublicUrlHelper CreatePublicUrlHelper(this HttpRequestMessage request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            return PublicUrlHelper.CreateInstance(
                PublicUrlHelper.CreateHttpRequestMessage(request.RequestUri),
                SafeGetHeaderValues(request, "Forwarded"),
                SafeGetHeaderValues(request, "X-Forwarded-Host"),
                SafeGetHeaderValues(request, "X-Forwarded-Proto"));
        }

        /// <summary>
        /// Gets the URI coming from a public facing HTTP load balancer or reverse proxy that this HTTP request
        /// is servicing, using the values from standard de facto request headers.
        /// </summary>
        /// <param name="request">The HTTP request message.</param>
        /// <param name="publicUrlHelper">The <see cref="PublicUrlHelper"/> to use to determine the public requset URI.</param>
        /// <returns>The public request URI.</returns>
        public static Uri GetPublicRequestUri(this HttpRequestMessage request, PublicUrlHelper publicUrlHelper = null)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            PublicUrlHelper helper = publicUrlHelper ?? CreatePublicUrlHelper(request);
            return helper.CreatePublicUri(request.RequestUri);
        }

        private static System.Collections.Generic.IEnumerable<string> SafeGetHeaderValues(HttpRequestMessage request, string name)
        {
            System.Collections.Generic.IEnumerable<string> values;
            if (!request.Headers.TryGetValues(name, out values))
            {
                values = new string[] { };
            }

            return values;
        }
    }
}
