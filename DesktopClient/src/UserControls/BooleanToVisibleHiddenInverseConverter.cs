/*
 * Hides the element for true, keeping its space. False, null and non-boolean values show it.
 */
using System.Windows;

namespace DesktopClient.UserControls
{
    public class BooleanToVisibleHiddenInverseConverter : BooleanConverter
    {
        protected override object[] Values => 
        new object[]{
            Visibility.Hidden,
            Visibility.Visible,
            Visibility.Visible
        };
    }
}
