/*
 * Shows the element only for true. False and null hide it but keep its layout space.
 */
using System.Windows;

namespace DesktopClient.UserControls
{
    public class BooleanToVisibleHiddenConverter : BooleanConverter
    {
        protected override object[] Values => 
        new object[]{
            Visibility.Visible,
            Visibility.Hidden,
            Visibility.Hidden
        };
    }
}
