using System;
using System.IO;
using System.Reflection;

namespace Obtavik.DesktopConnector.Common.Util
{
    /// <summary>
    /// A generic class for handling assemblies
    /// </summary>
    public class AssemblyHelper
    {
        /// <summary>
        /// Gets the Path to the currently executing assembly
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Gets the Path to the calling assembly
        /// </summary>
        public static string EntryAssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetEntryAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
    }
}
