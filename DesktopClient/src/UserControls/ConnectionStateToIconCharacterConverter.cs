/*
 * Maps connection state text to a one-character icon string through StringConverter's exact,
 * case-sensitive lookup. It covers five states, adding Unknown and Unavailable to the usual three.
 * A null or unlisted state yields DefaultValue, which here is the bool false rather than a
 * character.
 */
using System.Collections.Generic;

namespace DesktopClient.UserControls
{

    /// <summary>
    /// Converter between the connection state and an icon character
    /// </summary>
    public class ConnectionStateToIconCharacterConverter : StringConverter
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
            { "Unknown",  "\xf216"}, //Question
            { "Unavailable",  "\xf19b"}, //Plug-off
            { "Connected",  "\xf00c"}, //Check
            { "Connecting",  "\xe006"}, //Running
            { "Disconnected",  "\xe001"}, //Stop
        };
        #endregion
    }
}
