using System;
using System.Collections.Generic;

namespace Obtavik.DesktopConnector.Common.Models
{
    public class FullVersionInfo
    {
        #region Properties ==========================================

        public string ProductVersion { get; set; }

        public string FileVersion { get; set; }

        public string FileDateShort { get; set; }

        public string FileDateLong { get; set; }

        public List<VersionInfo> ReleaseNotes { get; set; }

        #endregion

        public void SetReleaseNotes(string installedVersion, List<VersionInfo> versions)
        {
            if (!string.IsNullOrEmpty(installedVersion) && versions != null)
            {
                this.ReleaseNotes = new List<VersionInfo>();
                foreach (var v in versions)
                {
                    if (IncludeReleaseNote(installedVersion, v.Version))
                    {
                        this.ReleaseNotes.Add(v);
                    }
                }
            }
        }

        /// <summary>
        /// Compares the installedVersion to the releaseNoteVersion to determine if the release note should be included
        /// </summary>
        private static bool IncludeReleaseNote(string installedVersion, string releaseNoteVersion)
        {
            // break up the versions into parts
            var installedVersionParts = installedVersion.Split('.');
            var releaseNoteParts = releaseNoteVersion.Split('.');
            for (var i = 0; i < releaseNoteParts.Length; i++)
            {
                var installedVersionPart = 0;
                var releaseNotePart = 0;

                if (i < installedVersionParts.Length)
                {
                    int.TryParse(installedVersionParts[i], out installedVersionPart);
                }
                int.TryParse(releaseNoteParts[i], out releaseNotePart);

                // as soon as we find a released notes version less than the installed version, stop to exclude it
                if (installedVersionPart > releaseNotePart)
                {
                    break;
                }

                // as soon as we find a released notes version greater than the installed version, return true to include it
                if (installedVersionPart < releaseNotePart)
                {
                    return true;
                }
            }

            // if we didn't find a released notes version greater than the installed version, return false
            return false;
        }

        #region NestedClasses ============================================
        public class VersionInfo
        {
            public VersionInfo()
            {
                this.ReleaseNotes = new List<string>();
            }

            public string Version { get; set; }

            public List<string> ReleaseNotes { get; set; }
        }

        #endregion
    }
}
