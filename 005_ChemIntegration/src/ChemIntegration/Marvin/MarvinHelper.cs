using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Brilalia.ElectronicLabBook.Common.Utils;

namespace ChemIntegration.Marvin
{
    /// <summary>
    /// The installed Marvin (MarvinSketch): the program that opens Marvin documents (.mrv)
    /// </summary>
    public static class MarvinHelper
    {
        public const string MARVINFILEEXTENSION = ".mrv";

        /// <summary>
        /// The major version of the program registered for .mrv files, -1 when there is none
        /// </summary>
        public static int GetMarvinMajorVersion()
        {
            var exePath = GetMarvinExePath();
            return exePath == null ? -1 : FileVersionInfo.GetVersionInfo(exePath).FileMajorPart;
        }

        public static IDictionary<string, object> GetFeatures()
        {
            return new Dictionary<string, object>
            {
                { "available", GetMarvinExePath() != null }
            };
        }

        private static string GetMarvinExePath()
        {
            // the open command: the quoted program, then its arguments
            var path = (FileAssociationHelper.GetAssociationExePath(MARVINFILEEXTENSION) ?? string.Empty).Trim().TrimStart('"');
            var end = path.IndexOf(".exe", System.StringComparison.OrdinalIgnoreCase);
            if (end > 0)
            {
                path = path.Substring(0, end + 4);
            }
            return path.Length == 0 || !File.Exists(path) ? null : path;
        }
    }
}
