/*
 * Base for one-way converters that look up the bound value's ToString text in a subclass's map.
 * Null values and unknown keys fall back to DefaultValue, which is null unless overridden.
 * ConvertBack always throws, so these converters suit only bindings that never write back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DesktopClient.UserControls
{
    public abstract class StringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object oConvertedValue;

            // An enum value matches by its name, and lookup uses the map's comparer, which is
            // case-sensitive for the maps defined here.
            var str = value == null ? null : value.ToString();
            if (str == null || !ConversionMap.TryGetValue(str, out oConvertedValue))
            {
                oConvertedValue = DefaultValue;
            }
            return oConvertedValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected virtual object DefaultValue
        {
            get { return null; }
        }

        protected abstract Dictionary<string, object> ConversionMap
        {
            get;
        }
    }
}
