using System;
using System.Text.RegularExpressions;

namespace Obtavik.DesktopConnector.WebUtils.Server
{
    public class PublicUrlHelperConfiguration
    {
        public bool UseForwardedHeaders { get; set; }

        public bool UseXForwardedHeaders { get; set; }

        public Uri PublicBaseUri { get; set; }

        /// <summary>
        /// CAUTION: This regular expression will convert internal URLs to public URLs.
        /// You must ensure that there are no name conflicts in your application, or these conflicts will cause bad URLs and resources.
        /// </summary>
        public Regex PathRegex { get; set; }

        /// <summary>
        /// CAUTION: This string, possibly including special tokens, will be used on all public URLs matching the PathRegex. Be careful with special replacement tokens.
        /// </summary>
        public string PathReplacement { get; set; }
    }
}
