using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Microsoft.Owin;
using Obtavik.DesktopConnector.WebUtils.Server;
using Obtavik.DesktopConnector.WebUtilsOwin.Server;
using Xunit;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// PublicUrlHelper's configuration is static: its tests stay in this one class, which xunit runs in sequence.
    /// </summary>
    public class PublicUrlHelperTests
    {
        private const string InternalUrl = "http://internal-host:8080/dc/api/v1/config?x=1";

        private static Uri PublicRequestUri(PublicUrlHelperConfiguration configuration, params string[] headerNamesAndValues)
        {
            PublicUrlHelper.Configuration = configuration;
            var request = new HttpRequestMessage(HttpMethod.Get, InternalUrl);
            for (var i = 0; i < headerNamesAndValues.Length; i += 2)
            {
                request.Headers.Add(headerNamesAndValues[i], headerNamesAndValues[i + 1]);
            }
            return request.GetPublicRequestUri();
        }

        [Fact]
        public void ProxyHeadersGiveThePublicUrlOfTheRequest()
        {
            var both = new PublicUrlHelperConfiguration { UseForwardedHeaders = true, UseXForwardedHeaders = true };

            Assert.Equal("https://dc.example.org/dc/api/v1/config?x=1",
                PublicRequestUri(both, "X-Forwarded-Host", "dc.example.org", "X-Forwarded-Proto", "https").AbsoluteUri);
            Assert.Equal("https://pub.example.org:8443/dc/api/v1/config?x=1",
                PublicRequestUri(both, "Forwarded", "for=192.0.2.60;host=pub.example.org:8443;proto=https", "X-Forwarded-Host", "other.example.org").AbsoluteUri);
            // the first proxy of a chain is the public one
            Assert.Equal("https://first.example.org/dc/api/v1/config?x=1",
                PublicRequestUri(both, "X-Forwarded-Host", "first.example.org, second.example.org", "X-Forwarded-Proto", "https, http").AbsoluteUri);

            var none = new PublicUrlHelperConfiguration();
            Assert.Equal(InternalUrl, PublicRequestUri(none, "X-Forwarded-Host", "dc.example.org", "Forwarded", "host=pub.example.org").AbsoluteUri);
        }

        [Fact]
        public void ThePublicBaseUriAndThePathRewriteReplaceTheInternalOnes()
        {
            PublicUrlHelper.Configure("/dc", "api", null, null);

            var baseUri = new PublicUrlHelperConfiguration { PublicBaseUri = new Uri("https://portal.example.org/connector/") };
            Assert.Equal("https://portal.example.org/connector/v1/config?x=1", PublicRequestUri(baseUri).AbsoluteUri);

            var rewrite = new PublicUrlHelperConfiguration { PathRegex = new Regex("^/dc/"), PathReplacement = "/desktop/" };
            Assert.Equal("http://internal-host:8080/desktop/api/v1/config?x=1", PublicRequestUri(rewrite).AbsoluteUri);
        }

        [Fact]
        public void OwinRequestsGetThePublicUrlAndCookieOptions()
        {
            PublicUrlHelper.Configure("/dc", "api", null, null);
            PublicUrlHelper.Configuration = new PublicUrlHelperConfiguration { UseXForwardedHeaders = true };
            var request = new OwinRequest(new Dictionary<string, object>
            {
                { "owin.RequestScheme", "http" },
                { "owin.RequestPathBase", "/dc" },
                { "owin.RequestPath", "/api/v1/session" },
                { "owin.RequestQueryString", "" },
                { "owin.RequestHeaders", new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
                    {
                        { "Host", new[] { "internal-host:8080" } },
                        { "X-Forwarded-Host", new[] { "dc.example.org" } },
                        { "X-Forwarded-Proto", new[] { "https" } },
                    }
                },
            });

            Assert.Equal("https://dc.example.org/dc/api/v1/session", request.GetPublicRequestUri().AbsoluteUri);

            var cookieOptions = request.CreatePublicUrlHelper().CreatePublicApplicationCookieOptions(TimeSpan.FromDays(1));
            Assert.Equal("/dc", cookieOptions.Path);
            Assert.True(cookieOptions.Secure);
            Assert.True(cookieOptions.HttpOnly);
            Assert.True(cookieOptions.Expires > DateTime.Now);
        }
    }
}
