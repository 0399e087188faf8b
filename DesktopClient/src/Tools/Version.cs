/*
 * Reads version strings from the executing assembly's file version resource: GetVersion returns
 * FileVersion and GetVersionName returns ProductVersion.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace DesktopClient.Tools
{
    public class Version
    {
        public static string GetVersion()
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            // Each call reads the resource again from the file at Location; nothing is cached.
            FileVersionInfo assemInfo = FileVersionInfo.GetVersionInfo(assem.Location);

            return assemInfo.FileVersion;
        }

        public static string GetVersionName()
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            FileVersionInfo assemInfo = FileVersionInfo.GetVersionInfo(assem.Location);

            return assemInfo.ProductVersion;
        }
    }
}
