using System.Collections.Generic;

namespace ChemIntegration.ChemDraw
{
    /// <summary>
    /// The installed ChemDraw, found by ChemDrawFinder, and the plug-in for its control's version
    /// </summary>
    public static class ChemDrawHelper
    {
        /// <summary>
        /// The major version of the installed ChemDraw, -1 when there is none
        /// </summary>
        public static int GetChemDrawMajorVersion()
        {
            var info = ChemDrawFinder.FindChemDraw();
            return info.AppAvailable ? info.AppMajorVersion : -1;
        }

        /// <summary>
        /// What the client can do with the installed ChemDraw
        /// </summary>
        public static IDictionary<string, object> GetFeatures()
        {
            var version = GetChemDrawMajorVersion();
            using (var plugin = CreatePlugin(version))
            {
                return new Dictionary<string, object>
                {
                    { "available", version >= 0 },
                    { "removeNestedGroups", version >= ChemdrawNestedGroupsHelper.MINCHEMDRAWVERSION },
                    { "plugin", plugin != null }
                };
            }
        }

        /// <summary>
        /// The plug-in for the control of that ChemDraw version, or null when there is none for it
        /// </summary>
        public static IChemDrawPlugin CreatePlugin(int chemDrawMajorVersion)
        {
            if (chemDrawMajorVersion >= 15)
            {
                return new ChemDrawPlugin15();
            }
            if (chemDrawMajorVersion >= 13)
            {
                return new ChemDrawPlugin13();
            }
            if (chemDrawMajorVersion == 12)
            {
                return new ChemDrawPlugin12();
            }
            return null;
        }
    }
}
