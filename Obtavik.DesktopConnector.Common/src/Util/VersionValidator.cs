namespace Obtavik.DesktopConnector.Common.Util
{
    public static class VersionValidator
    {
        /// <summary>
        /// Compares two dotted versions part by part; a missing or non-numeric part counts as 0.
        /// </summary>
        /// <returns>true when <paramref name="version"/> is at least <paramref name="minVersion"/></returns>
        public static bool ValidateVersion(string version, string minVersion)
        {
            var versionParts = (version ?? string.Empty).Split('.');
            var minVersionParts = (minVersion ?? string.Empty).Split('.');
            var length = System.Math.Max(versionParts.Length, minVersionParts.Length);
            for (var i = 0; i < length; i++)
            {
                var versionPart = 0;
                var minVersionPart = 0;
                if (i < versionParts.Length)
                {
                    int.TryParse(versionParts[i], out versionPart);
                }
                if (i < minVersionParts.Length)
                {
                    int.TryParse(minVersionParts[i], out minVersionPart);
                }

                if (versionPart != minVersionPart)
                {
                    return versionPart > minVersionPart;
                }
            }
            return true;
        }
    }
}
