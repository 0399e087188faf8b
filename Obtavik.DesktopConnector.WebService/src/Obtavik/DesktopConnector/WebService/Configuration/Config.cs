using System.Configuration;

namespace Obtavik.DesktopConnector.WebService.Configuration
{
    /// <summary>
    /// Settings of the web service, read from the appSettings of its settings file (Web.config)
    /// </summary>
    public static class Config
    {
        static Config()
        {
            var reader = new AppSettingsReader();
            UseDatabase = reader.GetValue("UseDatabase", false);
            UseDatabaseNotification = reader.GetValue("UseDatabaseNotification", false);
            DatabaseNotificationPort = reader.GetValue("DatabaseNotificationPort", -1);
            DesktopIdCookieName = reader.GetValue("DesktopIdCookieName", "DCDesktopId");
            DesktopIdCookieMaxAgeSeconds = reader.GetValue("DesktopIdCookieMaxAgeSeconds", 100 * 24 * 60 * 60);
            SingleConnectionPerBrowser = reader.GetValue("SingleConnectionPerBrowser", false);
        }

        /// <summary>
        /// Messages are stored in the database instead of memory
        /// </summary>
        public static bool UseDatabase { get; private set; }

        /// <summary>
        /// Clients are shared through the database and message changes are pushed by it (Oracle only)
        /// </summary>
        public static bool UseDatabaseNotification { get; private set; }

        /// <summary>
        /// Port on which the database notifications are received, -1 when not set
        /// </summary>
        public static int DatabaseNotificationPort { get; private set; }

        /// <summary>
        /// Name of the cookie that holds the desktop id of the browser's paired desktop
        /// </summary>
        public static string DesktopIdCookieName { get; private set; }

        public static int DesktopIdCookieMaxAgeSeconds { get; private set; }

        /// <summary>
        /// Only one tab of a browser session keeps its notification connection
        /// </summary>
        public static bool SingleConnectionPerBrowser { get; private set; }
    }
}
