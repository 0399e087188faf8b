/*
 * Visible only for null or non-boolean values; true and false both hide the element but keep its
 * space.
 */
using System.Windows;

namespace DesktopClient.UserControls
{
    public class VisibleIfNullConverter : BooleanConverter
    {
        protected override object[] Values => new object[]
        {
            Visibility.Hidden,
            Visibility.Hidden,
            Visibility.Visible,
        };
    }
}
