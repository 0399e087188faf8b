/*
 * Holds what is known about a ChemDraw install: setting AppPath reads the executable's version
 * info from disk, and AppAvailable, AppVersion and AppMajorVersion are all derived from it. The
 * plugin version is kept separately.
 */
using System.Diagnostics;
using System.IO;

namespace ChemIntegration.ChemDraw
{
    public class ChemDrawInfo
    {
        public ChemDrawInfo()
        {
            // -1 means no plugin, so PluginAvailable stays false until a version of 0 or more is
            // stored.
            PluginVersion = -1;
        }

        public bool PluginAvailable
        {
            get { return PluginVersion > -1; }
        }

        public int PluginVersion { get; set; }

        public System.Exception PluginException { get; set; }

        public FileVersionInfo AppInfo { get; private set; }

        public bool AppAvailable
        {
            get { return !string.IsNullOrEmpty(AppPath); }
        }

        public string AppVersion
        {
            get
            {
                if (AppInfo == null) return string.Empty;
                return AppInfo.FileVersion;
            }
        }

        public int AppMajorVersion
        {
            get
            {
                if (AppInfo == null) return -1;
                return AppInfo.FileMajorPart;
            }
        }

        // path to the actual ChemDraw Application
        public string AppPath
        {
            get
            {
                if (AppInfo == null) return string.Empty;
                return AppInfo.FileName;
            }
            set
            {
                // An empty or missing path clears AppInfo, so AppPath then reads back as empty and
                // AppMajorVersion as -1.
                if (!string.IsNullOrEmpty(value) && File.Exists(value))
                {
                    AppInfo = FileVersionInfo.GetVersionInfo(value);
                }
                else
                {
                    AppInfo = null;
                }
            }
        }
    }
}
