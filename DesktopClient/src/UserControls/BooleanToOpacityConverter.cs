/*
 * True gives full opacity 1.0; false, null and other values dim to 0.3.
 */
namespace DesktopClient.UserControls
{
    public class BooleanToOpacityConverter : BooleanConverter
    {
        protected override object[] Values => new object []{1.0d, 0.3d, 0.3d};
    }

}
