/*
 * Reads the "PublicUrlHelper" section from the application configuration and turns it into a
 * PublicUrlHelperConfiguration for callers. The static Settings getter loads the section, makes
 * sure the public base URI ends with a slash, and copies the header flags, path regex and
 * replacement across. When the section is missing, or reading or converting any value throws, it
 * logs through Trace and returns a default-constructed configuration instead of failing. The
 * instance properties map XML attributes, and the string attributes are turned into Uri and Regex
 * objects only when read, so malformed values throw inside Settings and are caught there.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Text.RegularExpressions;



namespace Obtavik.DesktopConnector.WebUtils.Server
{
	// to use PublicUrlHelper, supply a Trace listener in that will listen for Info, Error, and Debug messages
	public class PublicUrlHelperConfigSection : ConfigurationSection
	{
		public const string NAME = "PublicUrlHelper";

		public static PublicUrlHelperConfiguration Settings
		{
			get
			{
			    try
			    {
			        var config = ConfigurationManager.GetSection(NAME) as PublicUrlHelperConfigSection;
			        if (config == null)
			        {
			            // A missing section is not an error: it is logged under the DEBUG category
			            // and the defaults are used.
			            Trace.WriteLine("No PublicUrlHelper configuration section found, using defaults", "DEBUG");
			            return new PublicUrlHelperConfiguration();
			        }

			        Uri publicBaseUri = config.PublicBaseUri;
			        if ( publicBaseUri != null && !publicBaseUri.LocalPath.EndsWith("/") )
			        {
			            var builder = new UriBuilder(publicBaseUri);
			            builder.Path += "/";
			            publicBaseUri = builder.Uri;
			        }

			        return new PublicUrlHelperConfiguration
			        {
			            UseForwardedHeaders = config.UseForwardedHeaders,
			            UseXForwardedHeaders = config.UseXForwardedHeaders,
			            PublicBaseUri = publicBaseUri,
			            PathRegex = config.PathRegex,
			            PathReplacement = config.PathReplacement
			        };
			    }
			    catch (Exception e)
			    {
			        // Only the message is logged and the exception is swallowed, so a bad URI or
			        // regex pattern quietly falls back to the defaults.
			        Trace.WriteLine("Exception when reading the PublicUrlHelper configuration section: " + e.Message, "ERROR");
			        return new PublicUrlHelperConfiguration();
			    }
			}
		}

	    /// <summary>
	    /// Both header flags default to false, so forwarded headers are ignored unless the
	    /// attribute is set.
	    /// </summary>
	    [ConfigurationProperty("UseForwardedHeaders", DefaultValue = false, IsRequired = false)]
        public bool UseForwardedHeaders
        {
            get 
            {
                return (bool)this["UseForwardedHeaders"]; 
            }
        }

        [ConfigurationProperty("UseXForwardedHeaders", DefaultValue = false, IsRequired = false)]
        public bool UseXForwardedHeaders
        {
            get 
            {
                return (bool)this["UseXForwardedHeaders"]; 
            }
        }

        [ConfigurationProperty("PublicBaseUri", DefaultValue = "", IsRequired = false)]
        public string PublicBaseUriString
        {
            get { return this["PublicBaseUri"] as string; }
        }

        /// <summary>
        /// Empty or missing values give null; a relative value such as "/app" makes the Absolute
        /// constructor throw UriFormatException.
        /// </summary>
        public Uri PublicBaseUri
        {
            get 
            {
                return string.IsNullOrEmpty(this.PublicBaseUriString) 
                    ? null 
                    : new Uri(PublicBaseUriString, UriKind.Absolute); 
            }
        }

		[ConfigurationProperty("PathRegex", DefaultValue = "", IsRequired = false)]
		public string PathRegexString
		{
			get { return this["PathRegex"] as string; }
		}

		/// <summary>
		/// A new Regex is built on every read; an invalid pattern throws ArgumentException here.
		/// </summary>
		public Regex PathRegex
		{
			get
			{
				string pathRegexString = PathRegexString;
				return string.IsNullOrEmpty(pathRegexString)
					? null
					: new Regex(pathRegexString);
			}
		}

		[ConfigurationProperty("PathReplacement", DefaultValue = "", IsRequired = false)]
		public string PathReplacement
		{
			get { return this["PathReplacement"] as string; }
		}
	}
}
