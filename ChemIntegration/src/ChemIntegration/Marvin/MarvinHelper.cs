using System.Collections.Generic;
using System.Diagnostics;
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

        /// <summary>
        /// The program registered for .mrv files, null when there is none
        /// </summary>
        public static string GetMarvinExePath()
        {
            return FileAssociationHelper.GetAssociatedProgramPath(MARVINFILEEXTENSION);
        }
    }
}
