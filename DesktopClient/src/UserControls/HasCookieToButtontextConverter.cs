/*
 * Picks button text by state. Null or non-boolean values get the prompt that also offers
 * verification.
 */
namespace DesktopClient.UserControls
{
    public class HasCookieToButtontextConverter : BooleanConverter
    {
        protected override object[] Values => new string[] {"Attached", "Click to attach", "Click to attach or verify" };
    }
}
