using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Principal;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Util;

namespace Obtavik.DesktopConnector.Common.Configuration
{
    /// <summary>
    /// This class holds many of the global Desktop Connector settings
    /// </summary>
    public static class Config
    {
        #region Shared Configuration ==================================

        public static string MINBROWSERVERSION = "0";
        public static string MINDESKTOPVERSION = "0";
        public static string MINAPIVERSION = "0";

        public const bool USEHTTPONLYCOOKIES = true;

        /// <summary>
        /// These handle header values and cookies coming in from the browser
        /// </summary>
        public const string DCSESSION_COOKIE_NAME = "DCSessionToken";
        public const string DCSESSION_HEADER_NAME = "X-DCSession-Token";

        public const string SESSIONID_HEADER_NAME = "X-SessionId";
        public const string SESSIONID_PARAMETER_NAME = "sessionid";

        public const string BROWSERID_HEADER_NAME = "X-BrowserId";
        public const string BROWSERID_PARAMETER_NAME = "browserid";

        public const string BROWSERVERSION_PARAMETER_NAME = "browser_version";

        public const string DESKTOPID_HEADER_NAME = "X-DesktopId";
        public const string DESKTOPID_PARAMETER_NAME = "desktopid";

        public const string DESKTOPID_EXPIRES_PARAMETER_NAME = "expires";
        public const int DESKTOPID_EXPIRES_DEFAULT = 8640000;

        public const string DESKTOPVERSION_PARAMETER_NAME = "desktop_version";

        public const string CLIENTID_PARAMETER_NAME = "clientid";

        public const string USERAGENT_PARAMETER_NAME = "useragent";
        public const string DESKTOPCLIENT_USERAGENT = "OBTAVIK_DC_Desktop_Client";

        /// <summary>
        /// These are the default paths for the vault services
        /// </summary>
        public const string DEFAULTSERVICECONFIGPATH = "api/v1/config";

        /// <summary>
        /// Configuration Overrides:
        /// ServiceConfigPath : media services configuration path
        /// </summary>
        public static string ServiceConfigPath { get; private set; }

        #endregion

        #region Monitor/Client IPC ====================================

        // starting with Windows 8, kernel named objects require "{security-identifier-of-owner}" as a name prefix
        // both the monitor and client must have matching names
        private const string DESKTOPCLIENTMONITORMUTEXNAMESTUB = @"{39D25C67-514C-4EC4-9C79-BDA83FDD85A1}";
        private const string DESKTOPCLIENTMUTEXNAMESTUB = @"{AF4E966F-51B2-47CA-9621-0D9DA30796BB}";

        private const string DESKTOPCLIENTMESSAGEPIPENAMESTUB = "DesktopClientIPCPipe";
        private const string DESKTOPMONITORMESSAGEPIPENAMESTUB = "DesktopMonitorIPCPipe";

        public const int EXITCODE_ALREADYRUNNING = 9999;
        public const int EXITCODE_CLOSEREQUESTED = 9998;

        public static readonly string DESKTOPCLIENTMONITORMUTEXNAME;
        public static readonly string DESKTOPCLIENTMUTEXNAME;
        public static readonly string DESKTOPCLIENTMESSAGEPIPENAME;
        public static readonly string DESKTOPMONITORMESSAGEPIPENAME;

        /// <summary>
        /// the byte mode of the pipe (is reassigned when the mode becomes available)
        /// </summary>
        public static PipeMessageMode PIPEMESSAGEMODE = PipeMessageMode.StreamString;

        #endregion

        #region Constants

        /// <summary>
        /// Common folder name, both data and code
        /// </summary>
        public const string COMMONFOLDERNAME = @"OBTAVIK";

        /// <summary>
        /// Data folder name, user specific
        /// </summary>
        public const string DATAFOLDERNAME = @"OBTAVIK Desktop Connector";

        #endregion Constants

        #region Static Properties =====================================

        /// <summary>
        /// The name of the default plugin executable
        /// </summary>
        public static readonly string DEFAULTPRODUCTPLUGINNAME = "LordaTix";

        /// <summary>
        /// The version of the default plugin executable
        /// </summary>
        public static readonly string DEFAULTPRODUCTPLUGINVERSION = "6.2.0.0";

        public static readonly IReadOnlyDictionary<string, string> MSOFFICEVERSIONMAP = new Dictionary<string, string>
        {
            { "7", "95" },
            { "8", "97" },
            { "9", "2000" },
            { "10", "2002" },
            { "11", "2003" },
            { "12", "2007" },
            { "14", "2010" },
            { "15", "2013" },
            { "16", "2016/2019" },
        };

        public static readonly IReadOnlyDictionary<string, string> BIOVIADRAWVERSIONMAP = new Dictionary<string, string>
        {
            { "4", "4" },
            { "4.1", "4.1" },
            { "4.2", "4.2" },
            { "16.1", "2016" },
            { "17.1", "2017" },
            { "17.2", "2017 R2" },
            { "18.1", "2018" },
            { "19.1", "2019" },
            { "20.1", "2020" },
        };

        public static readonly IReadOnlyDictionary<string, string> APPLICATIONNAMEMAP = new Dictionary<string, string>
        {
            { "msword", "Microsoft Word" },
            { "msexcel", "Microsoft Excel" },
            { "seltezodraw", "OBTAVIK Draw" },
            { "chemdraw", "ChemDraw" },
            { "marvin", "Marvin" },
        };

        #endregion

        #region Public Methods ========================================

        /// <summary>
        /// The concatenated folder path for the local user - the <paramref name="subPathSegments"/> parameters should appear in the order that the folders should appear in the path.
        /// For example, if the <paramref name="subPathSegments"/> are "subfolder1", "subfolder2", and "subfolder3", the resulting path would follow this pattern:
        /// C:\Users\{username}\AppData\Local\OBTAVIK\OBTAVIK Desktop Connector\subfolder1\subfolder2\subfolder3\
        /// </summary>
        /// <remarks>
        /// This path isn't guaranteed to exist.
        /// </remarks>
        /// <param name="subPathSegments"></param>
        /// <returns></returns>
        public static string GetUserAppFolderPath(params string[] subPathSegments)
        {
            var path = string.Empty;
            var appdataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = Path.Combine(appdataPath, Config.COMMONFOLDERNAME, Config.DATAFOLDERNAME);
            foreach (var subPathSegment in subPathSegments)
            {
                path = Path.Combine(path, subPathSegment);
            }
            return path;
        }

        /// <summary>
        /// Checks the version passed against the required minimum to see if the plugin is valid or not.
        /// </summary>
        /// <param name="version"></param>
        public static bool ValidateBrowserVersion(string version)
        {
            return VersionValidator.ValidateVersion(version, MINBROWSERVERSION);
        }

        public static bool ValidateDesktopVersion(string version)
        {
            return VersionValidator.ValidateVersion(version, MINDESKTOPVERSION);
        }

        public static bool ValidateApiVersion(string version)
        {
            return VersionValidator.ValidateVersion(version, MINAPIVERSION);
        }

        #endregion

        #region Static Constructor =====================================

        static Config()
        {
            // ensure that settings that might be used by another settings below are set before them

            var reader = new AppSettingsReader();
            ServiceConfigPath = reader.GetValue("ServiceConfigPath", DEFAULTSERVICECONFIGPATH, path => FixLocalPath(path));

            var sid = "_" + GetUserSid();

            Config.DESKTOPCLIENTMONITORMUTEXNAME = Config.DESKTOPCLIENTMONITORMUTEXNAMESTUB + sid;
            Config.DESKTOPCLIENTMUTEXNAME = Config.DESKTOPCLIENTMUTEXNAMESTUB + sid;
            Config.DESKTOPCLIENTMESSAGEPIPENAME = Config.DESKTOPCLIENTMESSAGEPIPENAMESTUB + sid;
            Config.DESKTOPMONITORMESSAGEPIPENAME = Config.DESKTOPMONITORMESSAGEPIPENAMESTUB + sid;
        }

        /// <summary>
        /// The security identifier of the current user; Mono has none and gives the user name instead
        /// </summary>
        private static string GetUserSid()
        {
            try
            {
                return WindowsIdentity.GetCurrent().User.Value;
            }
            catch (NotImplementedException)
            {
                return WindowsIdentity.GetCurrent().Name;
            }
        }

        /// <summary>
        /// Prefix as local path
        /// </summary>
        /// <param name="value">An relative or absolute path</param>
        /// <returns>Relative or absolute path guaranteed to begin with a separator (e.g. \ or /)</returns>
        private static string FixLocalPath(string value)
        {
            var uri = new Uri(new Uri("http://dummy"), value);
            return uri.LocalPath;
        }

        #endregion
    }
}
