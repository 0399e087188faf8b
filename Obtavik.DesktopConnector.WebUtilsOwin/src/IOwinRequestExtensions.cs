/*
 * Works out the public address of an OWIN request. It reads the request URI and the Forwarded,
 * X-Forwarded-Host and X-Forwarded-Proto headers and feeds them to a PublicUrlHelper. That helper
 * then rewrites the request URI into the form the client sees.
 */
using System;
using System.Collections.Generic;
using Obtavik.DesktopConnector.WebUtils.Server;
using Microsoft.Owin;

namespace Obtavik.DesktopConnector.WebUtilsOwin.Server
{
    public static class IOwinRequestExtensions
    {
        public static PublicUrlHelper CreatePublicUrlHelper(this IOwinRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // Each header's values are split at commas, so one header line listing several entries
            // yields several values.
            return PublicUrlHelper.CreateInstance(
                PublicUrlHelper.CreateHttpRequestMessage(request.Uri),
                SafeGetHeaderValues(request, "Forwarded"),
                SafeGetHeaderValues(request, "X-Forwarded-Host"),
                SafeGetHeaderValues(request, "X-Forwarded-Proto"));
        }

        public static Uri GetPublicRequestUri(this IOwinRequest request, PublicUrlHelper publicUrlHelper = null)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // Passing in an existing helper avoids re-reading the headers on every call for the
            // same request.
            var helper = publicUrlHelper ?? request.CreatePublicUrlHelper();

            return helper.CreatePublicUri(request.Uri);
        }

        private static IEnumerable<string> SafeGetHeaderValues(IOwinRequest request, string name)
        {
            // An absent header gives null, so an empty array is used instead, and CreateInstance
            // always gets a sequence.
            return request.Headers.GetCommaSeparatedValues(name) ?? new string[0];
        }
    }
}
