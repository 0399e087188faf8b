/*
 * Base for converters that map a bool? to one of three subclass values: index 0 for true, 1 for
 * false, 2 for null. Any value that is not a bool also falls to index 2.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DesktopClient.UserControls
{
    /// <summary>
    /// Maps true, false and null to the matching entries of Values
    /// </summary>
    public abstract class BooleanConverter : IValueConverter
    {
        protected abstract object[] Values { get; }

        static BooleanConverter()
        {
            var matches = new bool?[3] { true, false, null };
            match = matches;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed true or false matches index 0 or 1, and null matches index 2.
            var idx = Array.IndexOf(match, value);
            if ( idx < 0)
            {
                return Values[2];
            }
            return Values[idx];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The first matching entry wins, so duplicated values convert back to the earlier
            // index. For example, 0.3 in the opacity converter gives false, never null.
            var idx = Array.IndexOf(Values, value);

            return idx >= 0 ? match[idx] : match[2];
        }

        private static bool?[] match;
     }
}
