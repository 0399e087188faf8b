/*
 * Shows the element for true and null. Collapses it for false, so it takes no layout space.
 */
using System.Windows;

namespace DesktopClient.UserControls
{
    public class BooleanToVisibleCollapsedConverter : BooleanConverter
    {
        protected override object[] Values => new object[]
        {
            Visibility.Visible,
            Visibility.Collapsed,
            Visibility.Visible,
        };
    }
}
