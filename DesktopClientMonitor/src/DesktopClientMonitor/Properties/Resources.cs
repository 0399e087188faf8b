using System.Drawing;

namespace DesktopClientMonitor.Properties
{
    /// <summary>
    /// The monitor's resources, embedded in its assembly
    /// </summary>
    internal static class Resources
    {
        private static Icon _app;

        /// <summary>
        /// The tray icon (App.ico, a blank placeholder)
        /// </summary>
        internal static Icon App
        {
            get
            {
                if (_app == null)
                {
                    using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("DesktopClientMonitor.Properties.App.ico"))
                    {
                        _app = new Icon(stream);
                    }
                }
                return _app;
            }
        }
    }
}
