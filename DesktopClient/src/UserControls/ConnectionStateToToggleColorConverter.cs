/*
 * Maps connection state text to an ARGB colour string in #AARRGGBB form, one per listed state. A
 * null or unlisted state falls back to the Disconnected colour.
 */
using System.Collections.Generic;

namespace DesktopClient.UserControls
{
    /// <summary>
    /// Converter between Connected, Connecting, and Disconnected and the Toggle color
    /// </summary>
    public class ConnectionStateToToggleColorConverter : StringConverter
    {
        protected override object DefaultValue
        {
            // Reading the entry from the map keeps the fallback identical to the Disconnected
            // colour if that entry is changed.
            get { return _conversionMap["Disconnected"]; } //Disconnected color
        }

        protected override Dictionary<string, object> ConversionMap
        {
            get { return _conversionMap; }
        }
        
        #region "Private"
        static Dictionary<string, object> _conversionMap = new Dictionary<string, object>
        {
            { "Connected",  "#FF00F000"},
            { "Connecting",  "#FFFFFF00"},
            { "Disconnected",  "#FFD3D3D3"},
        };
        #endregion
    }
}
