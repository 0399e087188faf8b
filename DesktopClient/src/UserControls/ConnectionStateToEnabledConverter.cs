/*
 * Maps connection state text to an enabled flag through StringConverter's exact, case-sensitive
 * lookup. Only "Connected" enables. "Connecting", "Disconnected", any unlisted text and null all
 * give false, the last two through DefaultValue.
 */
using System.Collections.Generic;

namespace DesktopClient.UserControls
{
    /// <summary>
    /// Converter between Connected, Connecting, and Disconnected and an IsEnabled property
    /// </summary>
    public class ConnectionStateToEnabledConverter : StringConverter
    {
        protected override object DefaultValue
        {
            get { return false; }
        }
        protected override Dictionary<string, object> ConversionMap
        {
            get { return _conversionMap; }
        }
        #region "Private"
        static Dictionary<string, object> _conversionMap = new Dictionary<string, object>
        {
            { "Connected",  true},
            { "Connecting",  false},
            { "Disconnected",  false},
        };
        #endregion
    }
}
