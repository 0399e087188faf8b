/*
 * Maps connection state text to a toggle's checked value. Both "Connected" and "Connecting" give
 * true, so the toggle stays on while a connection is being made. "Disconnected", unlisted text and
 * null give false. Lookup is exact and case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace DesktopClient.UserControls
{
    /// <summary>
    /// Converter between Connected, Connecting, and Disconnected and the Toggle IsChecked property
    /// </summary>
    public class ConnectionStateToToggleCheckedConverter : StringConverter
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
            { "Connecting",  true},
            { "Disconnected",  false},
        };
        #endregion
    }
}
