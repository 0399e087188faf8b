/*
 * Turns a selection flag into a border brush for WPF binding: blue when selected, light gray
 * otherwise. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LordaTix.UserControls
{
    public class ImageSelectedToBorderBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything but a boxed true, including null, counts as unselected.
            if (!true.Equals(value))
            {
                return Brushes.LightGray;
            }

            return Brushes.Blue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
