/*
 * Maps true, false and null or non-boolean values to three ARGB colour strings.
 */
namespace DesktopClient.UserControls
{
    public class HasCookieToARGBConverter : BooleanConverter
    {
        protected override object[] Values => new string[] {"#FF00F000", "#FFFFFFFF", "#FFFFFF00"};
    }
}
